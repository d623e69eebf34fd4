/*
 * Chooses which controller-hint tooltips to show for the player's current situation, and spawns
 * them from a pool. On each update it turns open menus, options and skateboard physics flags into
 * a single HelpStates value. When that value changes, or the big-help option changes, it returns
 * every current tooltip to the pool. It then spawns one pooled prefab for each ContextualTip
 * listed for the new state. ShowingBegun must run before the first rebuild, because it is where
 * the spawn pool is fetched.
 */
using UnityEngine;
using TMPro;
using PathologicalGames;
using Skatebirb.Util;
using Skatebirb.Managers;
using Rewired;

namespace Skatebirb.Menus
{
    public class ContextualHelpWindow : BasicWindow
    {
        [Header( "References" )]
        [SerializeField] protected Transform tooltipParent;
        /// <summary>
        /// Key used with PoolManager.Pools on the first show. It must name a pool that exists,
        /// because every spawn and despawn below goes through it.
        /// </summary>
        protected string contextualHelpPoolName = "Contextual Help Pool";

        [Header( "Contextual Tip Prefabs" )]
        [SerializeField] protected string buttonPrefabName;
        [SerializeField] protected string axisPrefabName;
        [SerializeField] protected string multiButtonPrefabName;
        /// <summary>
        /// Appended to a prefab base name when the big-help option is off, so each tip type needs a
        /// large prefab and a " Small" prefab in the pool.
        /// </summary>
        protected const string smallContextualSuffix = " Small";

        [Header( "Tips For States" )]
        [SerializeField] protected ContextualTip[] pauseMenuTips;
        [SerializeField] protected ContextualTip[] stoppedTips;
        [SerializeField] protected ContextualTip[] rollingTips;
        [SerializeField] protected ContextualTip[] vertTips;
        [SerializeField] protected ContextualTip[] inAirTips;
        [SerializeField] protected ContextualTip[] inAirVertUpTips;
        [SerializeField] protected ContextualTip[] inAirVertDownTips;
        [SerializeField] protected ContextualTip[] bailedTips;
        /// <summary>
        /// Starts at Invalid, so an Invalid result on the first update rebuilds nothing. The field
        /// keeps its value between shows.
        /// </summary>
        protected HelpStates lastSeenState = HelpStates.Invalid;
        /// <summary>
        /// Taken at each show, so UpdateWindow rebuilds only when the size option changes after
        /// that point.
        /// </summary>
        protected bool lastSeenBiggyContext = false;

        protected SpawnPool contextualHelpPool;

        [System.Serializable]
        public class ContextualTip
        {
            public string inputBinding;
            public ContextualTipType inputType;
        }

        public enum ContextualTipType
        {
            Button,
            Axis,
            MultiButton,

            NumTypes,
            Invalid,
        }

        public enum HelpStates
        {
            Pause,
            TwoPagePause,
            Stopped,
            Rolling,
            Vert,
            InAir,
            InAirVertUp,
            InAirVertDown,
            Bailed,

            NumStates,
            Invalid,
        }

        protected override void ShowingBegun()
        {
            base.ShowingBegun();

            // The pool is looked up only once and then cached for later shows.
            if( contextualHelpPool == null )
            {
                contextualHelpPool = PoolManager.Pools[contextualHelpPoolName];
                if( contextualHelpPool == null )
                {
                    Debug.LogError( "You're missing your Contextual Help spawn pool, shit gonna break" );
                }
            }

            lastSeenBiggyContext = OptionsManager.BigContextualHelp;
        }

        public override void UpdateWindow( float deltaTime )
        {
            base.UpdateWindow( deltaTime );

            bool isInAir = ImportantStuff.PlayerSkateboard.IsOnAir;
            bool isInVert = ImportantStuff.PlayerSkateboard.Movement.IsInVert;
            bool isGoingUpInVert = ImportantStuff.PlayerSkateboard.Movement.AverageVelocity.y > 0;
            bool isPotentiallyInVert = ImportantStuff.PlayerSkateboard.Movement.IsPotentiallyInVert;
            bool isBailed = ImportantStuff.PlayerSkateboard.RiderBailed;
            // A trick in progress never counts as slow. Otherwise the rider is slow below 0.5
            // average speed or when tilted back, even at speed.
            bool isSlow = !ImportantStuff.PlayerSkateboard.Trick.IsBusy() && ( ImportantStuff.PlayerSkateboard.Movement.AverageVelocity.magnitude < 0.5f || ImportantStuff.PlayerSkateboard.Movement.IsTiltedBack );

            // The order of this chain is the priority. Missions and disabled button graphics hide
            // the tips first, then open menus, then the rider's physical state.
            HelpStates newHelpState = HelpStates.Invalid;
            if( MissionManager.MissionActive )
            {
                newHelpState = HelpStates.Invalid;
            }
            else if( OptionsManager.DisableButtonGFX )
            {
                newHelpState = HelpStates.Invalid;
            }
            else if( UIManager.IsShowingTwoPagePauseWindow() )
            {
                newHelpState = HelpStates.TwoPagePause;
            }
            else if( UIManager.IsShowingCreateABirb() )
            {
                newHelpState = HelpStates.Pause;
            }
            else if( UIManager.IsShowingTitleWindow() )
            {
                newHelpState = HelpStates.Pause;
            }
            else if( UIManager.IsShowingPauseWindow() )
            {
                newHelpState = HelpStates.Pause;
            }
            else if( UIManager.IsShowingFirstTimeOptionsPopup() )
            {
                newHelpState = HelpStates.Pause;
            }
            else if( isInAir )
            {
                if( isInVert )
                {
                    if( isGoingUpInVert )
                    {
                        newHelpState = HelpStates.InAirVertUp;
                    }
                    else
                    {
                        newHelpState = HelpStates.InAirVertDown;
                    }
                }
                else
                {
                    newHelpState = HelpStates.InAir;
                }
            }
            else if( isPotentiallyInVert )
            {
                newHelpState = HelpStates.Vert;
            }
            else if( isSlow )
            {
                newHelpState = HelpStates.Stopped;
            }
            else if( isBailed )
            {
                newHelpState = HelpStates.Bailed;
            }
            else
            {
                newHelpState = HelpStates.Rolling;
            }

            // These two checks run after the chain and override any state it chose.
            if( OptionsManager.DisableContextualHelp )
            {
                newHelpState = HelpStates.Invalid;
            }
            if( RewiredManager.HasValidControllerType() == false )
            {
                newHelpState = HelpStates.Invalid;
            }

            // The rebuild runs only on a change, so the same tips stay spawned frame after frame
            // without churn.
            if( newHelpState != lastSeenState || OptionsManager.BigContextualHelp != lastSeenBiggyContext )
            {
                lastSeenState = newHelpState;
                lastSeenBiggyContext = OptionsManager.BigContextualHelp;

                // Takes child 0 each pass and reparents it away. This shrinks childCount until the
                // parent is empty.
                while( tooltipParent.childCount > 0 )
                {
                    Transform child = tooltipParent.GetChild( 0 );
                    child.SetParent( contextualHelpPool.transform );
                    contextualHelpPool.Despawn( child );
                }

                ContextualTip[] tipsToSpawn;
                // TwoPagePause has no case and falls to default, so that state clears the tips and
                // spawns none.
                switch( newHelpState )
                {
                    case HelpStates.Pause: tipsToSpawn = pauseMenuTips; break;
                    case HelpStates.Stopped: tipsToSpawn = stoppedTips; break;
                    case HelpStates.Rolling: tipsToSpawn = rollingTips; break;
                    case HelpStates.Vert: tipsToSpawn = vertTips; break;
                    case HelpStates.InAir: tipsToSpawn = inAirTips; break;
                    case HelpStates.InAirVertUp: tipsToSpawn = inAirVertUpTips; break;
                    case HelpStates.InAirVertDown: tipsToSpawn = inAirVertDownTips; break;
                    case HelpStates.Bailed: tipsToSpawn = bailedTips; break;
                    
                    case HelpStates.Invalid:
                    default: 
                    tipsToSpawn = null; 
                    break;
                }

                if( tipsToSpawn != null )
                {
                    for( int i = 0; i < tipsToSpawn.Length; ++i )
                    {
                        ContextualTip tipDef = tipsToSpawn[i];

                        string prefabString = null;
                        // NumTypes and Invalid match no case and leave the prefab name null.
                        switch( tipDef.inputType )
                        {
                            case ContextualTipType.Button: prefabString = buttonPrefabName; break;
                            case ContextualTipType.Axis: prefabString = axisPrefabName; break;
                            case ContextualTipType.MultiButton: prefabString = multiButtonPrefabName; break;
                        }

                        // For example, with big help off, a button tip spawns buttonPrefabName + "
                        // Small" instead of buttonPrefabName.
                        if( !OptionsManager.BigContextualHelp )
                        {
                            prefabString += smallContextualSuffix;
                        }

                        if( !string.IsNullOrEmpty( prefabString ) )
                        {
                            Transform child = contextualHelpPool.Spawn( prefabString );
                            child.SetParent( tooltipParent );
                            // The spawned prefab must carry a BindingToMultiButtonGraphic
                            // somewhere in its hierarchy. It receives the tip's binding string to
                            // draw.
                            child.GetComponentInChildren<BindingToMultiButtonGraphic>().SetInput( tipDef.inputBinding );
                        }
                    }
                }
            }
        }
    }
}
