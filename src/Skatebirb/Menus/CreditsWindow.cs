/*
 * Scrolls the credits by spawning one block at a time from serialized CreditsDef entries. Each
 * block is formatted from its def's type and contents. A block is spawned only once the previous
 * one has drifted above the bottom edge. The window closes when every def has been spawned and the
 * last block is gone. The drift speed is a static field read by the blocks through
 * CreditsDriftUpPerSec: player input can speed it up or slow it down, and it is pulled back up to
 * a default that rises once backer blocks appear. Holding Ollie fills a skip bar that closes the
 * window when full.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

using Skatebirb.Managers;
using Rewired;

namespace Skatebirb.Menus
{
    public class CreditsWindow : BasicWindow
    {
        [Header( "References" )]
        [SerializeField] protected RectTransform creditsParent;
        [SerializeField] protected RectTransform skipDisplay;
        [SerializeField] protected Image skipProgressBar;

        [Header( "Credit Block Prefabs" )]
        [SerializeField] protected DriftUpCanvasThenDestroy localizedCreditPrefab;
        [SerializeField] protected DriftUpCanvasThenDestroy headerCreditPrefab;
        [SerializeField] protected DriftUpCanvasThenDestroy textStackCreditPrefab;
        [SerializeField] protected DriftUpCanvasThenDestroy tripleTextStackCreditPrefab;

        [Header( "Credit Defs" )]
        [SerializeField] protected CreditsDef[] creditsBlocks;
        /// <summary>
        /// Index of the next def to spawn. It is not reset on show, so a second showing continues
        /// past the blocks already used.
        /// </summary>
        private int nextBlockIndex = 0;
        /// <summary>
        /// The most recently spawned block. It reads as null once destroyed, and that triggers both
        /// the next spawn and the final close.
        /// </summary>
        private DriftUpCanvasThenDestroy lastCreatedBlock;
        /// <summary>
        /// Skip bar fill, from 0 to 1.
        /// </summary>
        private float progressToSkip = 0;

        //scrolling speeds
        private const float GapBetweenCredits = 10;
        /// <summary>
        /// Speed change per second at full input. Slowing down uses twice this rate.
        /// </summary>
        private const float CreditsAcceleration = 600;
        private const float CreditsSpeedMax = 1200;
        private const float CreditsSpeedNormal = 28;
        private const float CreditsSpeedForBackers = 120;
        /// <summary>
        /// Seconds of holding Ollie from an empty bar to a skip.
        /// </summary>
        private const float TimeToSkip = 5;
        /// <summary>
        /// The rest speed that input recovers toward: 28 normally, and 120 once a three-column
        /// backer block has been spawned.
        /// </summary>
        private static float CreditsSpeedDefault
        {
            get
            {
                if( creditsHitBackers )
                {
                    return CreditsSpeedForBackers;
                }
                return CreditsSpeedNormal;
            }
        }
        /// <summary>
        /// Static and reset on each show. It is set only when a TripleMixedText block is spawned.
        /// </summary>
        private static bool creditsHitBackers = false;

        //: static to persist between scenes
        private static float creditsDriftUpPerSec = CreditsSpeedNormal;
        public static float CreditsDriftUpPerSec
        {
            get { return creditsDriftUpPerSec; }
        }
        /// <summary>
        /// Current speed as a multiple of the rest speed. For example, 1200 against the normal 28
        /// gives about 42.9, and 28 against the backer rest of 120 gives about 0.23.
        /// </summary>
        public static float CreditsSpeedRatio
        {
            get { return creditsDriftUpPerSec / CreditsSpeedDefault; }
        }

        protected override void ShowingBegun()
        {
            base.ShowingBegun();
            creditsHitBackers = false;
        }

        public override void UpdateWindow( float deltaTime )
        {
            base.UpdateWindow( deltaTime );

            //handle spawning credits as needed
            if( nextBlockIndex < creditsBlocks.Length )
            {
                //once we're decently past the previously spawned credit block, we instantiate the next one!
                if( lastCreatedBlock == null || lastCreatedBlock.IsAboveBottomEdge() )
                {
                    // At most one block is spawned per update, whatever the gap.
                    CreditsDef def = creditsBlocks[nextBlockIndex];
                    DriftUpCanvasThenDestroy creditsBlock = null;
                    switch( def.type )
                    {
                        case CreditsDef.BlockType.Localized:
                        {
                            creditsBlock = Instantiate( localizedCreditPrefab, creditsParent );
                            creditsBlock.gameObject.GetComponent<I2.Loc.Localize>().SetTerm( def.contents );
                            break;
                        }
                        case CreditsDef.BlockType.Header:
                        {
                            creditsBlock = Instantiate( headerCreditPrefab, creditsParent );
                            // Wrapped in lines holding a single space, above and below, so the
                            // header takes extra vertical room.
                            creditsBlock.gameObject.GetComponent<TMP_Text>().text = " \n" + def.contents + "\n \n";
                            break;
                        }
                        case CreditsDef.BlockType.NamesAndTitles:
                        {
                            creditsBlock = Instantiate( textStackCreditPrefab, creditsParent );

                            // Lines are taken in pairs, with the first bolded. For example,
                            // "N1\nT1\nN2\nT2\nX" gives bold N1, T1, blank, bold N2, T2, X, blank.
                            // A lone odd last line is attached to the final pair.
                            string[] contentLines = def.contents.Split( '\n' );
                            int index = 0;
                            string display = null;
                            if( contentLines.Length <= 1 )
                            {
                                display += "<b>" + def.contents + "</b>\n";
                                display += " \n";
                            }
                            else
                            {
                                while( index < contentLines.Length - 1)
                                {
                                    display += "<b>" + contentLines[index] + "</b>\n";
                                    display += contentLines[index + 1]  +  " \n";
                                    // True only when exactly one unpaired line remains after this
                                    // pair, so that line is kept rather than dropped.
                                    if( index + 2 == contentLines.Length - 1 )
                                    {
                                        display += contentLines[index + 2] + "\n";
                                    }
                                    display += " \n";
                                    index += 2;
                                }
                            }

                            creditsBlock.gameObject.GetComponent<TMP_Text>().text = display;
                            break;
                        }
                        case CreditsDef.BlockType.LongGroup:
                        {
                            creditsBlock = Instantiate( textStackCreditPrefab, creditsParent );

                            string display = null;
                            // The first line, with its newline, is bolded and the rest is plain.
                            // With no newline, or one only at the very end, the whole text is
                            // bolded.
                            int firstNewline = def.contents.IndexOf( '\n' );
                            if( firstNewline < 0 || firstNewline == def.contents.Length - 1 )
                            {
                                display = "<b>" + def.contents + "</b>";
                            }
                            else
                            {
                                display = "<b>" + def.contents.Substring( 0, firstNewline + 1 ) + "</b>";
                                display += def.contents.Substring( firstNewline + 1, def.contents.Length - ( firstNewline + 1 ) );
                            }

                            creditsBlock.gameObject.GetComponent<TMP_Text>().text = display;
                            break;
                        }
                        case CreditsDef.BlockType.MixedText:
                        {
                            creditsBlock = Instantiate( textStackCreditPrefab, creditsParent );
                            creditsBlock.gameObject.GetComponent<TMP_Text>().text = def.contents;
                            break;
                        }
                        case CreditsDef.BlockType.TripleMixedText:
                        {
                            creditsBlock = Instantiate( tripleTextStackCreditPrefab, creditsParent );

                            // Raises CreditsSpeedDefault from this block onward.
                            creditsHitBackers = true;

                            // Splits contents into three parts: the first desiredHeight lines, the
                            // next desiredHeight lines, and the rest. For example, "A\nB\nC\nD\nE"
                            // with height 2 gives end indexes 3 and 7, so the parts are "A\nB\n",
                            // "C\nD\n" and "E".
                            int desiredHeight = def.desiredHeight;
                            int endOfSectionOne = 0;
                            int endOfSectionTwo;
                            {
                                // Each pass moves endOfSectionOne to the next newline. The pass
                                // where i equals desiredHeight only breaks, so desiredHeight
                                // newlines are consumed, and at least one even when the height is
                                // 0.
                                for( int i = 0; i <= desiredHeight; ++i )
                                {
                                    int newlineIndex = def.contents.IndexOf( '\n', endOfSectionOne + 1 );
                                    if( i+1 > desiredHeight )
                                    {
                                        if( endOfSectionOne == 0 )
                                        {
                                            endOfSectionOne = newlineIndex;
                                            ++i;
                                        }
                                        break;
                                    }

                                    endOfSectionOne = newlineIndex;
                                }

                                // Searching for the second section starts two past the first end,
                                // and the same consumption rule applies.
                                endOfSectionTwo = endOfSectionOne + 1;
                                for( int i = 0; i <= desiredHeight; ++i )
                                {
                                    int newlineIndex = def.contents.IndexOf( '\n', endOfSectionTwo + 1 );
                                    if( i + 1 > desiredHeight )
                                    {
                                        if( endOfSectionTwo == endOfSectionOne + 1 )
                                        {
                                            endOfSectionTwo = newlineIndex;
                                            ++i;
                                        }
                                        break;
                                    }

                                    endOfSectionTwo = newlineIndex;
                                }
                            }

                            // Both end indexes point at a newline, so sections one and two keep
                            // their trailing newline, and section three runs to the end of
                            // contents.
                            int section1_Start = 0;
                            int section1_Length = endOfSectionOne - ( 0 ) + 1;
                            int section2_Start = endOfSectionOne + 1;
                            int section2_Length = endOfSectionTwo - ( endOfSectionOne + 1 ) + 1;
                            int section3_Start = endOfSectionTwo + 1;
                            int section3_Length = def.contents.Length - ( endOfSectionTwo + 1 );

                            // The root's own TMP_Text takes section three. The first two other
                            // TMP_Texts found in its children take sections one and two, in
                            // hierarchy order.
                            var firstColumn = creditsBlock.gameObject.GetComponent<TMP_Text>();

                            var allChildren = creditsBlock.gameObject.GetComponentsInChildren<TMP_Text>();
                            bool foundFirstText = false;
                            bool foundSecondText = false;
                            for( int i = 0; i < allChildren.Length; ++i )
                            {
                                if( allChildren[i] == firstColumn )
                                {
                                    continue;
                                }

                                if( !foundFirstText )
                                {
                                    allChildren[i].text = def.contents.Substring( section1_Start, section1_Length );
                                    foundFirstText = true;
                                }
                                else if( !foundSecondText )
                                {
                                    allChildren[i].text = def.contents.Substring( section2_Start, section2_Length );
                                    foundSecondText = true;
                                }
                                else
                                {
                                    Debug.Log( "Better look at your fucked up 3-column credits dawg, it has more than 3 columns" );
                                    break;
                                }
                            }
                            firstColumn.text = def.contents.Substring( section3_Start, section3_Length );
                            break;
                        }
                        default:
                        case CreditsDef.BlockType.Empty:
                        {
                            // Unknown types also fall here and produce an empty spacer block of
                            // the text-stack prefab.
                            creditsBlock = Instantiate( textStackCreditPrefab, creditsParent );
                            creditsBlock.gameObject.GetComponent<TMP_Text>().text = null;
                            break;
                        }
                    }

                    // Each block starts at x 0, just below its parent's anchor, and becomes the
                    // block that gates the next spawn.
                    if( creditsBlock != null )
                    {
                        RectTransform creditsTransform = creditsBlock.GetComponent<RectTransform>();
                        Vector2 pos = creditsTransform.anchoredPosition;
                        pos.x = 0;
                        pos.y = -GapBetweenCredits;
                        creditsTransform.anchoredPosition = pos;
                        lastCreatedBlock = creditsBlock;
                    }

                    // Advanced even if no block was created, so a def is never retried.
                    ++nextBlockIndex;
                }
            }

            //close once we've hit the last block, and it's off canvas
            if( nextBlockIndex >= creditsBlocks.Length && lastCreatedBlock == null )
            {
                ShowWindow( false );
                return;
            }
        }

        public override void HandleInput( float deltaTime, Player playerInput )
        {
            base.HandleInput( deltaTime, playerInput );
            if( CurWindowState != WindowState.Shown )
            {
                return;
            }

            // Pushes beyond ±0.5 change the speed, scaled by how far the stick is pushed. At full
            // push and 60 fps, speed rises about 10 per frame, capped at 1200.
            float pushingAxis = playerInput.GetAxis( "Pushing" );
            if( pushingAxis > 0.5f )
            {
                creditsDriftUpPerSec += pushingAxis * deltaTime * CreditsAcceleration;
                if( creditsDriftUpPerSec > CreditsSpeedMax )
                {
                    creditsDriftUpPerSec = CreditsSpeedMax;
                }
            }
            else if( pushingAxis < -0.5f )
            {
                // The axis is negative here, so this subtracts at double rate and stops at 0,
                // which freezes the scroll.
                creditsDriftUpPerSec += pushingAxis * deltaTime * CreditsAcceleration * 2.0f;
                if( creditsDriftUpPerSec < 0 )
                {
                    creditsDriftUpPerSec = 0;
                }
            }
            else if( creditsDriftUpPerSec < CreditsSpeedDefault )
            {
                // With no push, only a speed below the rest speed is raised toward it; a faster
                // speed is kept.
                creditsDriftUpPerSec += deltaTime * CreditsAcceleration;
                if( creditsDriftUpPerSec > CreditsSpeedDefault )
                {
                    creditsDriftUpPerSec = CreditsSpeedDefault;
                }
            }

            // Ollie is checked first, so holding it always fills the bar. Any other key press only
            // jumps the bar to 0.3 to show the prompt.
            if( playerInput.GetButton( "Ollie" ) )
            {
                progressToSkip += deltaTime / TimeToSkip;
            }
            else if( RewiredManager.StupidestAnyKeyDown() )
            {
                progressToSkip = 0.3f;
            }
            else
            {
                progressToSkip -= deltaTime / TimeToSkip;
            }
            // The clamp keeps the bar in 0 to 1, so letting go drains it over at most 5 seconds.
            progressToSkip = Mathf.Clamp( progressToSkip, 0, 1 );

            if( progressToSkip > 0 )
            {
                skipDisplay.gameObject.SetActive( true );
                skipProgressBar.fillAmount = progressToSkip;
                // A full bar hides the window straight away and skips the rest of the input
                // handling.
                if( progressToSkip >= 1.0f )
                {
                    ShowWindow( false );
                    return;
                }
            }
            else
            {
                skipDisplay.gameObject.SetActive( false );
            }
        }
    }
}
