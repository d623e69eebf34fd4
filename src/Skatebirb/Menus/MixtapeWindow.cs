/*
 * Builds a paged, two-column music menu. Fixed entries from optionDefs come first, followed by
 * entries generated once from the sound manager's playlists, and only the slice for curMixtapePage
 * is instantiated. Showing the window resets to the first page and builds it, and finishing hiding
 * destroys what was built. NextPage and PrevPage rebuild the whole page, but only while
 * InitializeMenu has left the matching page button active. InitializeMenu also wires controller
 * navigation between the new items, and the generated check-them-out buttons carry the names of
 * the CheckThemOut_ methods at the end as their message.
 */
using UnityEngine;
using Rewired;
using System.Collections.Generic;
using UnityEngine.UI;
using Skatebirb.Managers;
using TMPro;

namespace Skatebirb.Menus
{
    public class MixtapeWindow : BasicWindow
    {
        /// <summary>
        /// Templates cloned for each entry: toggles for tracks of either kind, buttons for Button
        /// entries, and spacers for the NonLocalizedSpacer artist headers.
        /// </summary>
        [SerializeField] private RectTransform mixtapeToggle;
        [SerializeField] private RectTransform mixtapeButton;
        [SerializeField] private RectTransform mixtapeSpacer;
        /// <summary>
        /// Column containers: positions 1 to 11 of a page go to the left one and 12 to 22 to the
        /// right one.
        /// </summary>
        [SerializeField] private RectTransform mixtapeLeftParent;
        [SerializeField] private RectTransform mixtapeRightParent;
        [SerializeField] public GameObject tooltipRef;
        /// <summary>
        /// InitializeMenu activates these only when a previous or next page exists, and NextPage
        /// and PrevPage do nothing while their button object is inactive.
        /// </summary>
        [SerializeField] public GameObject prevPageBtnRef;
        [SerializeField] public GameObject nextPageBtnRef;

        private ITextMenuItem tooltip;
        [SerializeField] private MenuItemDef[] optionDefs;
        /// <summary>
        /// Filled by AddAllSongsToMixtapeDefs; InitializeMenu only regenerates it while it is still
        /// null, so it is built once and then reused on every page.
        /// </summary>
        private MenuItemDef[] generatedMixtapeDefs;
        
        /// <summary>
        /// Holds the items instantiated for the current page only; null when nothing is built,
        /// which InitializeMenu and DeinitializeMenu check before tearing down.
        /// </summary>
        private List<IMixtapeMenuItem> mixtapeItems;
        /// <summary>
        /// Rows per column; a page has two columns, so it holds 22 positions.
        /// </summary>
        private const int MaxTracksPerPage = 11;
        int curMixtapePage = 0;
        
        protected override void Awake()
        {
            base.Awake();

            // convert tooltip
            tooltip = tooltipRef.GetComponent<ITextMenuItem>();
            // A missing ITextMenuItem is only logged, and the null tooltip is still handed to
            // every item built later.
            if (tooltip == null)
            {
                Debug.LogError("OptionsWindow ERROR: You put a non-ITextMenuItem object into '" + gameObject.name + "' as context output. FIX IT YOU FUCKER.");
            }
        }

        protected override void ShowingBegun()
        {
            base.ShowingBegun();

            // Every showing starts from the first page, wherever the window was left last time.
            curMixtapePage = 0;
            InitializeMenu();
        }

        protected override void HidingFinished()
        {
            // Items are destroyed only after the hide has completed, so they stay in place while
            // the window is hiding.
            DeinitializeMenu();
            
            base.HidingFinished();
        }

        public override void HandleInput(float deltaTime, Player playerInput)
        {
            base.HandleInput(deltaTime, playerInput);

            // Input is ignored while the window animates in or out, so a page flip from input
            // cannot rebuild the menu mid-transition.
            if (CurWindowState != WindowState.Shown)
                return;

            // Each branch returns, so at most one action runs per frame, and cancel takes priority
            // over the page buttons.
            if (playerInput.GetButtonDown(UIManager.UIButtons.UICancel))
            {
                GoBack();
                return;
            }

            if (playerInput.GetButtonDown(UIManager.UIButtons.UIPrevPage))
            {
                PrevPage();
                return;
            }

            if (playerInput.GetButtonDown(UIManager.UIButtons.UINextPage))
            {
                NextPage();
                return;
            }
        }

        private void InitializeMenu()
        {
            // Every build starts from an empty page; this full rebuild is how page flips and the
            // enable or disable track commands refresh the list.
            if (mixtapeItems != null)
            {
                DeinitializeMenu();
            }

            // disable page buttons
            prevPageBtnRef.SetActive(false);
            nextPageBtnRef.SetActive(false);

            #region Generate Music Page
            if (generatedMixtapeDefs == null)
            {
                AddAllSongsToMixtapeDefs();
            }
                
            #endregion

            // initialize menu
            int numColumn_0 = 0; // on-page indexer
            int numColumn_1 = 0; // on-page indexer
            // totalIndex is the running position of every entry across all pages. numColumn_0
            // counts positions on the current page across both columns. numColumn_1 counts entries
            // that fall beyond this page.
            int totalIndex = 0;
            
            int totalMixtapeTracksPerPage = MaxTracksPerPage * 2;
            // This is the last position of the previous pages: page 0 shows totalIndex 1 to 22,
            // and page 1 shows 23 to 44.
            int minAllowedIndex = (curMixtapePage) * totalMixtapeTracksPerPage;

            RectTransform parentToUse = mixtapeLeftParent;
            Selectable[] prevSelectables = null;
            bool foundFirstSelectable = false;

            mixtapeItems = new List<IMixtapeMenuItem>();
            // Walks optionDefs and then the generated defs as one sequence, so the fixed entries
            // always come first on page 0.
            for (int i = 0; i < optionDefs.Length + generatedMixtapeDefs.Length; i++)
            {
                MenuItemDef itemDef;
                if (i < optionDefs.Length)
                {
                    itemDef = optionDefs[i];
                }
                else
                {
                    itemDef = generatedMixtapeDefs[i - optionDefs.Length];
                }
                GameObject newItemObj = null;
                RectTransform newItemRect = null;

                // skippable logic
                if (itemDef.optionType == MenuItemOptionTypes.Pagebreak)
                {
                    // A page break jumps to the next multiple of 11 so the following entry starts
                    // a fresh column. At 4 it adds 7 to reach 11, and the next entry gets 12; at
                    // exactly 11 it adds a full 11 and reaches 22.
                    totalIndex += (MaxTracksPerPage - (totalIndex % MaxTracksPerPage));
                }
                else
                {
                    totalIndex++;
                }

                // Before or after page?
                if (totalIndex > minAllowedIndex)
                {
                    // Add
                    if (itemDef.optionType == MenuItemOptionTypes.Pagebreak)
                    {
                        // The same rounding is applied to the page-local count, which is what
                        // pushes entries after a break into the right column.
                        numColumn_0 += (MaxTracksPerPage - (numColumn_0 % MaxTracksPerPage));
                    }
                    else
                    {
                        numColumn_0++;
                    }
                        
                    // Positions 12 to 22 use the right column; parentToUse never switches back, so
                    // every later entry on this page stays there.
                    if (numColumn_0 > MaxTracksPerPage)
                    {
                        if (numColumn_0 <= (MaxTracksPerPage * 2))
                        {
                            parentToUse = mixtapeRightParent;
                        }
                        else
                        {
                            // add
                            if (itemDef.optionType == MenuItemOptionTypes.Pagebreak)
                            {
                                // Entries past position 22 are not built, only counted so the
                                // next-page button can be enabled. With 30 plain entries on page
                                // 0, entries 23 to 30 leave numColumn_1 at 8.
                                numColumn_1 += (MaxTracksPerPage - (numColumn_1 % MaxTracksPerPage));
                            }
                            else
                            {
                                numColumn_1++;
                            }
                            continue;
                        }
                            
                    }
                    // Add new items
                    if (itemDef.mixtapeType == MenuItemMixtapeTypes.Pagebreak)
                    {
                        // do nothing
                        continue;
                    }

                    // Headers use the spacer template and leave newItemRect null, so they are
                    // never chosen as the first selection.
                    if (((MenuItemMixtapeTypes)itemDef.mixtapeType) == MenuItemMixtapeTypes.Track_3rdParty
                            || ((MenuItemMixtapeTypes)itemDef.mixtapeType) == MenuItemMixtapeTypes.Track_Official)
                    {
                        newItemObj = GameObject.Instantiate(mixtapeToggle.gameObject, parentToUse.transform);
                        newItemObj.name = itemDef.stringKey + "_TOGGLE";
                        newItemRect = newItemObj.GetComponent<RectTransform>();
                    }
                    else if (((MenuItemMixtapeTypes)itemDef.mixtapeType) == MenuItemMixtapeTypes.Button)
                    {
                        newItemObj = GameObject.Instantiate(mixtapeButton.gameObject, parentToUse.transform);
                        newItemObj.name = itemDef.stringKey + "_BTN";
                        newItemRect = newItemObj.GetComponent<RectTransform>();
                    }
                    else if (((MenuItemMixtapeTypes)itemDef.mixtapeType) == MenuItemMixtapeTypes.NonLocalizedSpacer)
                    {
                        newItemObj = GameObject.Instantiate(mixtapeSpacer.gameObject, parentToUse.transform);
                        newItemObj.name = itemDef.stringKey + "_SPACER";
                    }

                    // Every built entry must carry an IMixtapeMenuItem, which receives its def and
                    // the shared tooltip output.
                    IMixtapeMenuItem option = (IMixtapeMenuItem)newItemObj.GetComponent<IMixtapeMenuItem>();
                    option.SetMixtapeItem(itemDef);
                    option.SetMixtapeItemTooltip(tooltip);

                    IReportingOptionMenuItem optionC = newItemObj.GetComponent<IReportingOptionMenuItem>();
                    if (optionC != null)
                    {
                        // Hands the item this window's GameObject together with the def's
                        // buttonMsg. For generated buttons that message is a CheckThemOut_ method
                        // name; for tracks it is the audio clip name.
                        optionC.SetOptionChangedMessage(gameObject, itemDef.buttonMsg);
                    }

                    mixtapeItems.Add(option);

                    // selection ?
                    if (!foundFirstSelectable && newItemRect != null)
                    {
                        // The first toggle or button built becomes initialSelection. When the page
                        // is rebuilt while the window is already shown, selection moves to it at
                        // once instead of staying on an item that was just destroyed.
                        initialSelection = newItemRect.gameObject;
                        foundFirstSelectable = true;

                        if (curWindowState == WindowState.Shown)
                        {
                            RewiredManager.SetSelectedUI(initialSelection);
                        }
                    }
                    
                    // navigation properties
                    Selectable[] newSelectables = newItemObj.GetComponentsInChildren<Selectable>();

                    if (newSelectables != null && newSelectables.Length > 0)
                    {
                        // Consecutive selectable entries are linked vertically index by index,
                        // clamped to the shorter list. If the previous entry has 3 selectables and
                        // the new one has 1, all three point down to it and it points up to the
                        // first. prevSelectables is not reset at the column change, so the top of
                        // the right column links up to the bottom of the left one.
                        if (prevSelectables != null && prevSelectables.Length > 0)
                        {
                            for (int j = 0; j < prevSelectables.Length; j ++)
                            {
                                Selectable eachPrev = prevSelectables[j];
                                Navigation navProps = eachPrev.navigation;
                                navProps.selectOnDown = newSelectables[Mathf.Min(j, newSelectables.Length - 1)];
                                eachPrev.navigation = navProps;
                            }

                            for (int j = 0; j < newSelectables.Length; j++)
                            {
                                Selectable eachNew = newSelectables[j];
                                Navigation navProps = eachNew.navigation;
                                navProps.selectOnUp = prevSelectables[Mathf.Min(j, prevSelectables.Length - 1)];
                                eachNew.navigation = navProps;
                            }
                        }

                        if (parentToUse == mixtapeRightParent)
                        {
                            if (mixtapeLeftParent.childCount > 0)
                            {
                                // The right column's childCount already includes the item just
                                // instantiated, so the third right entry pairs with the third left
                                // child; if the left column is shorter, its last child is used.
                                int iIndex = Mathf.Min(mixtapeRightParent.childCount - 1, mixtapeLeftParent.childCount - 1);
                                Transform leftChild = mixtapeLeftParent.GetChild(iIndex);
                                Selectable[] leftChildSelectables = leftChild.GetComponentsInChildren<Selectable>();

                                if (leftChildSelectables != null && leftChildSelectables.Length > 0)
                                {
                                    Selectable newLeftSelectable = null;

                                    for (int j = 0; j < newSelectables.Length; j++)
                                    {
                                        Selectable newRight = newSelectables[j];

                                        // Only selectables with no sideways link yet are paired,
                                        // so a left selectable already joined to an earlier right
                                        // entry is not relinked; when none is free, no horizontal
                                        // link is made.
                                        if (newRight.navigation.selectOnLeft == null)
                                        {
                                            newLeftSelectable = newRight;
                                            break;
                                        }
                                    }

                                    Selectable oldLeftSelectable = null;

                                    for (int j = 0; j < leftChildSelectables.Length; j++)
                                    {
                                        Selectable oldRight = leftChildSelectables[j];

                                        if (oldRight.navigation.selectOnRight == null)
                                        {
                                            oldLeftSelectable = oldRight;
                                            break;
                                        }
                                    }

                                    if (oldLeftSelectable != null && newLeftSelectable != null)
                                    {
                                        Navigation oldLeftNav = oldLeftSelectable.navigation;
                                        oldLeftNav.selectOnRight = newLeftSelectable;
                                        oldLeftSelectable.navigation = oldLeftNav;

                                        Navigation newLeftNav = newLeftSelectable.navigation;
                                        newLeftNav.selectOnLeft = oldLeftSelectable;
                                        newLeftSelectable.navigation = newLeftNav;
                                    }
                                }
                            }
                        }
                    }

                    // set next prev
                    if (newSelectables != null && newSelectables.Length > 0)
                    {
                        // Entries without selectables, such as headers, never replace
                        // prevSelectables, so the entries on either side of them link directly.
                        prevSelectables = newSelectables;
                    }
                } // if in range
            } // all options
            
            // Enable buttons ?
            if (curMixtapePage > 0)
            {
                prevPageBtnRef.SetActive(true);
            }

            // Next page is offered only when at least one entry fell past position 22; previous
            // page is offered whenever this is not page 0.
            if (numColumn_1 > 0)
            {
                nextPageBtnRef.SetActive(true);
            }
        } // init

        private void DeinitializeMenu()
        {
            if (mixtapeItems != null)
            {
                foreach (IMixtapeMenuItem item in mixtapeItems)
                {
                    // Unity destroys objects only at the end of the frame, so detaching first
                    // keeps the old items out of childCount and GetChild while InitializeMenu
                    // rebuilds in the same frame.
                    item.gameObject.transform.SetParent(null, false);
                    Destroy(item.gameObject);
                }

                mixtapeItems = null;
            }
        }

        public void NextPage()
        {
            // The inactive button doubles as the bounds check, so this method never moves past the
            // last page InitializeMenu found.
            if (!nextPageBtnRef.gameObject.activeSelf)
                return;

            curMixtapePage++;
            InitializeMenu();
            PlayPageFlippingFX();
        }

        public void PrevPage()
        {
            if (!prevPageBtnRef.gameObject.activeSelf)
                return;

            curMixtapePage = Mathf.Max(curMixtapePage - 1, 0);
            InitializeMenu();
            PlayPageFlippingFX();
        }
        
        public void GoBack()
        {
            if (LoadingManager.IsInTitleScreen)
            {
                UIManager.ShowTitleWindow();
            }
            else
            {
                UIManager.ShowPauseWindow();
            }
        }

        #region Add musicstuff
        protected void AddAllSongsToMixtapeDefs()
        {
            int totalTracksToAdd = 0;
            // Each headed group reserves two slots beyond its tracks: one artist header spacer and
            // one check-them-out button. A group of 3 tracks therefore takes 5 slots, and the last
            // group is headerless, so only its track count is added.
            int numUniqueSectionsSoFar = 1;

            numUniqueSectionsSoFar = 2;

            totalTracksToAdd += SoundManager.MixtapePlaylist.tracks_GraveDanger.Length + numUniqueSectionsSoFar;
            totalTracksToAdd += SoundManager.MixtapePlaylist.tracks_HolyWOW.Length + numUniqueSectionsSoFar;
            totalTracksToAdd += SoundManager.MixtapePlaylist.tracks_IllicitNature.Length + numUniqueSectionsSoFar;
            totalTracksToAdd += SoundManager.MixtapePlaylist.tracks_WATU.Length + numUniqueSectionsSoFar;
            totalTracksToAdd += SoundManager.MixtapePlaylist.tracks_SkateBIRD.Length + numUniqueSectionsSoFar;
            totalTracksToAdd += SoundManager.MixtapePlaylist.tracks_SkateBIRD_Missions.Length;

            generatedMixtapeDefs = new MenuItemDef[totalTracksToAdd];

            int curGeneratedMixtapeIndex = 0;

            // Groups are written in a different order than they were sized, which leaves the total
            // unchanged; curGeneratedMixtapeIndex carries the write position from one group to the
            // next.
            AddGroupToMixtapeDefs("CheckThemOut_GraveDanger", SoundManager.MixtapePlaylist.tracks_GraveDanger, ref curGeneratedMixtapeIndex);
            AddGroupToMixtapeDefs("CheckThemOut_IllicitNature", SoundManager.MixtapePlaylist.tracks_IllicitNature, ref curGeneratedMixtapeIndex);
            AddGroupToMixtapeDefs("CheckThemOut_HolyWOW", SoundManager.MixtapePlaylist.tracks_HolyWOW, ref curGeneratedMixtapeIndex);
            AddGroupToMixtapeDefs("CheckThemOut_WATU", SoundManager.MixtapePlaylist.tracks_WATU, ref curGeneratedMixtapeIndex);
            AddGroupToMixtapeDefs("CheckThemOut_SkateBIRD", SoundManager.MixtapePlaylist.tracks_SkateBIRD, ref curGeneratedMixtapeIndex);
            // Uses the same message string as the previous group but no header, so these tracks
            // follow that group's tracks under its heading and are also marked official.
            AddGroupToMixtapeDefs("CheckThemOut_SkateBIRD", SoundManager.MixtapePlaylist.tracks_SkateBIRD_Missions, ref curGeneratedMixtapeIndex, true);
        }

        /// <summary>
        /// Writes into generatedMixtapeDefs starting at curGeneratedMixtapeIndex and advances it
        /// past every def written; the array must already be sized for the header slots and tracks.
        /// </summary>
        protected void AddGroupToMixtapeDefs(string checkThemOutMsg, AudioClip[] groupTracks, ref int curGeneratedMixtapeIndex, bool skipHeader = false)
        {
            string curArtist = null;
            string curSong = null;
            // Each clip name is split into an artist and a song title by the playlist helper
            // before anything is written.
            for (int i = 0; i < groupTracks.Length; i++)
            {
                // Get info
                SoundManager.MixtapePlaylist.SplitArtistAndSong(groupTracks[i].name, out curArtist, out curSong);

                // The header appears only when the group has at least one track, and it takes its
                // text from the first track's artist.
                if (i == 0 && !skipHeader)
                {                    
                    MenuItemDef songHeaderDef = new MenuItemDef();
                    songHeaderDef.stringKey = curArtist;
                    songHeaderDef.itemType = MenuItemTypes.Mixtape;
                    songHeaderDef.mixtapeType = MenuItemMixtapeTypes.NonLocalizedSpacer;
                    generatedMixtapeDefs[curGeneratedMixtapeIndex] = songHeaderDef;
                    curGeneratedMixtapeIndex++;

                    // The button is skipped for an empty message, though every call in this class
                    // passes one.
                    if (!string.IsNullOrEmpty(checkThemOutMsg))
                    {
                        MenuItemDef checkThemOutDef = new MenuItemDef();
                        checkThemOutDef.stringKey = "mixtape_check_them_out";
                        checkThemOutDef.itemType = MenuItemTypes.Mixtape;
                        checkThemOutDef.mixtapeType = MenuItemMixtapeTypes.Button;
                        checkThemOutDef.buttonMsg = checkThemOutMsg;
                        generatedMixtapeDefs[curGeneratedMixtapeIndex] = checkThemOutDef;
                        curGeneratedMixtapeIndex++;
                    }
                }

                // add track
                MenuItemDef curSongDef = new MenuItemDef();
                curSongDef.stringKey = curSong;
                curSongDef.itemType = MenuItemTypes.Mixtape;
                curSongDef.mixtapeType = MenuItemMixtapeTypes.Track_3rdParty;

                // Official status is chosen by comparing the message string, so any group passed
                // this key gets Track_Official toggles.
                if (checkThemOutMsg == "CheckThemOut_SkateBIRD")
                    curSongDef.mixtapeType = MenuItemMixtapeTypes.Track_Official;


                // The full clip name is kept as the message, while stringKey holds only the song
                // title.
                curSongDef.buttonMsg = groupTracks[i].name;
                generatedMixtapeDefs[curGeneratedMixtapeIndex] = curSongDef;
                curGeneratedMixtapeIndex++;
            }
        }

        void EnableAllTracks()
        {
            UnlocksManager.ClearDisabledMusic(true);
            // Rebuilds the current page after the unlock state changes; curMixtapePage is kept.
            InitializeMenu();
        }

        void DisableAllTracks()
        {
            UnlocksManager.DisableAll3rdPartyMusic(true);
            InitializeMenu();
        }

        /// <summary>
        /// These methods are named after the buttonMsg strings given to the generated buttons, and
        /// each opens a fixed external page through Application.OpenURL.
        /// </summary>
        void CheckThemOut_GraveDanger()
        {
            Application.OpenURL("https://linktr.ee/gravedanger");
        }

        void CheckThemOut_IllicitNature()
        {
            Application.OpenURL("https://linktr.ee/illicitnature");
        }

        void CheckThemOut_WATU()
        {
            Application.OpenURL("http://wearetheunion.net");
        }

        void CheckThemOut_HolyWOW()
        {
            Application.OpenURL("https://holywow.bandcamp.com/");
        }

        void CheckThemOut_SkateBIRD()
        {
            Application.OpenURL("https://madsenstudios.bandcamp.com/album/skatebird-official-video-game-soundtrack");
        }
        #endregion
    }
}
