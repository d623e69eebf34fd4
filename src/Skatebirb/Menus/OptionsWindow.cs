/*
 * Builds the options menu from the serialized optionDefs as pages of two 11-row columns,
 * instantiating only the current page's entries from per-type templates. Showing resets to the
 * first page and builds it, and finishing hiding destroys the built entries. NextPage and PrevPage
 * rebuild only while InitializeMenu has left the matching page button active. InitializeMenu also
 * chains controller navigation through the entries and across the columns, and the commands at the
 * end reset data or open confirmation windows.
 */
using UnityEngine;
using Rewired;
using System.Collections.Generic;
using UnityEngine.UI;
using Skatebirb.Managers;
using TMPro;

namespace Skatebirb.Menus
{
    public class OptionsWindow : BasicWindow
    {
        /// <summary>
        /// Templates cloned per entry type: Toggle, Button, Int or Float slider, Resolution or
        /// Quality text slider, and Spacer.
        /// </summary>
        [SerializeField] private RectTransform optionMenuToggle;
        [SerializeField] private RectTransform optionMenuButton;
        [SerializeField] private RectTransform optionMenuSlider;
        [SerializeField] private RectTransform optionMenuTextSlider;
        [SerializeField] private RectTransform optionMenuSpacer;
        /// <summary>
        /// Positions 1 to 11 of a page fill the left column, and 12 to 22 fill the right one.
        /// </summary>
        [SerializeField] private RectTransform optionsLeftParent;
        [SerializeField] private RectTransform optionsRightParent;
        [SerializeField] public GameObject tooltipRef;
        [SerializeField] public GameObject prevPageBtnRef;
        /// <summary>
        /// Switched on by InitializeMenu only when the neighbouring page exists, and read by
        /// NextPage and PrevPage as their guard.
        /// </summary>
        [SerializeField] public GameObject nextPageBtnRef;

        private ITextMenuItem tooltip;
        [SerializeField] private MenuItemDef[] optionDefs;

        /// <summary>
        /// Entries built for the current page; null when nothing is built.
        /// </summary>
        private List<IOptionMenuItem> optionMenuItems;
        private const int MaxOptionsPerPage = 11;
        int curOptionsPage = 0;
        
        protected override void Awake()
        {
            base.Awake();

            // convert tooltip
            tooltip = tooltipRef.GetComponent<ITextMenuItem>();
            // A missing component is only logged, and the null tooltip is still passed to each
            // entry.
            if (tooltip == null)
            {
                Debug.LogError("OptionsWindow ERROR: You put a non-ITextMenuItem object into '" + gameObject.name + "' as context output. FIX IT YOU FUCKER.");
            }
        }

        protected override void ShowingBegun()
        {
            base.ShowingBegun();

            // Every showing reopens on the first page.
            curOptionsPage = 0;
            InitializeMenu();
        }

        protected override void HidingFinished()
        {
            DeinitializeMenu();
            
            base.HidingFinished();
        }

        public override void HandleInput(float deltaTime, Player playerInput)
        {
            base.HandleInput(deltaTime, playerInput);

            // Cancel and page input are ignored while the window animates in or out.
            if (CurWindowState != WindowState.Shown)
                return;

            if (playerInput.GetButtonDown(UIManager.UIButtons.UICancel))
            {
                GoBack();
                return;
            }

            // Both the page buttons and the group buttons flip pages here.
            if (playerInput.GetButtonDown(UIManager.UIButtons.UIPrevPage) || playerInput.GetButtonDown(UIManager.UIButtons.UIPrevGroup))
            {
                PrevPage();
                return;
            }

            if (playerInput.GetButtonDown(UIManager.UIButtons.UINextPage) || playerInput.GetButtonDown(UIManager.UIButtons.UINextGroup))
            {
                NextPage();
                return;
            }
        }

        private void InitializeMenu()
        {
            // Page flips rebuild from scratch, so old entries are always torn down first.
            if (optionMenuItems != null)
            {
                DeinitializeMenu();
            }

            // disable page buttons
            prevPageBtnRef.SetActive(false);
            nextPageBtnRef.SetActive(false);

            // initialize menu
            int optionsCount_max_left = 0;
            int optionsCount_max_right = 0;
            // totalIndex positions every entry across all pages. optionsCount_max_left counts
            // positions 1 to 22 of the current page across both columns. optionsCount_max_right
            // counts entries past this page.
            int totalIndex = 0;

            int totalOptionsPerPage = MaxOptionsPerPage * 2;
            // Page 0 covers totalIndex 1 to 22, and page 1 covers 23 to 44.
            int minAllowedIndex = (curOptionsPage) * totalOptionsPerPage;

            RectTransform parentToUse = optionsLeftParent;
            Selectable[] prevSelectables = null;
            bool foundFirstSelectable = false;

            optionMenuItems = new List<IOptionMenuItem>();
            for (int i = 0; i < optionDefs.Length; i++)
            {
                MenuItemDef itemDef = optionDefs[i];
                GameObject newItemObj = null;
                RectTransform newItemRect = null;

                // skippable logic
                if (itemDef.optionType == MenuItemOptionTypes.Pagebreak)
                {
                    // A Pagebreak rounds up to the next multiple of 11 so the next entry opens a
                    // new column. At 7 it adds 4 to reach 11; at 11 it adds a full 11 and reaches
                    // 22.
                    totalIndex += (MaxOptionsPerPage - (totalIndex % MaxOptionsPerPage));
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
                        // The same rounding on the page-local count is what moves entries after a
                        // break into the right column.
                        optionsCount_max_left += (MaxOptionsPerPage - (optionsCount_max_left % MaxOptionsPerPage));
                    }
                    else
                    {
                        optionsCount_max_left++;
                    }
                        
                    if (optionsCount_max_left > MaxOptionsPerPage)
                    {
                        if (optionsCount_max_left <= (MaxOptionsPerPage * 2))
                        {
                            // Once an entry reaches position 12, the right column is used for the
                            // rest of the page.
                            parentToUse = optionsRightParent;
                        }
                        else
                        {
                            // add
                            if (itemDef.optionType == MenuItemOptionTypes.Pagebreak)
                            {
                                // Entries past position 22 are not built, only counted for the
                                // next-page button. With 25 plain entries, page 0 counts 3 here,
                                // and page 1 places those 3 in its left column.
                                optionsCount_max_right += (MaxOptionsPerPage - (optionsCount_max_right % MaxOptionsPerPage));
                            }
                            else
                            {
                                optionsCount_max_right++;
                            }
                            continue;
                        }
                            
                    }
                    // Add new items
                    if (((MenuItemOptionTypes)itemDef.optionType) == MenuItemOptionTypes.Pagebreak)
                    {
                        // do nothing
                        continue;
                    }
                    else if (((MenuItemOptionTypes)itemDef.optionType) == MenuItemOptionTypes.Toggle)
                    {
                        // Page breaks never reach this chain because they are skipped just above,
                        // so they only shift positions.
                        newItemObj = GameObject.Instantiate(optionMenuToggle.gameObject, parentToUse.transform);
                        newItemObj.name = itemDef.stringKey + "_TOGGLE";
                        newItemRect = newItemObj.GetComponent<RectTransform>();
                    }
                    else if (((MenuItemOptionTypes)itemDef.optionType) == MenuItemOptionTypes.Button)
                    {
                        newItemObj = GameObject.Instantiate(optionMenuButton.gameObject, parentToUse.transform);
                        newItemObj.name = itemDef.stringKey + "_BTN";
                        newItemRect = newItemObj.GetComponent<RectTransform>();
                    }
                    else if (((MenuItemOptionTypes)itemDef.optionType) == MenuItemOptionTypes.Int 
                        || ((MenuItemOptionTypes)itemDef.optionType) == MenuItemOptionTypes.Float)
                    {
                        newItemObj = GameObject.Instantiate(optionMenuSlider.gameObject, parentToUse.transform);
                        newItemObj.name = itemDef.stringKey + "_SLIDER";
                        newItemRect = newItemObj.GetComponent<RectTransform>();
                    }
                    else if (((MenuItemOptionTypes)itemDef.optionType) == MenuItemOptionTypes.Resolution
                        || ((MenuItemOptionTypes)itemDef.optionType) == MenuItemOptionTypes.Quality)
                    {
                        newItemObj = GameObject.Instantiate(optionMenuTextSlider.gameObject, parentToUse.transform);
                        newItemObj.name = itemDef.stringKey + "_TEXTSLIDER";
                        newItemRect = newItemObj.GetComponent<RectTransform>();
                    }
                    else if (((MenuItemOptionTypes)itemDef.optionType) == MenuItemOptionTypes.Spacer)
                    {
                        // Spacers leave newItemRect null, so they never become the first
                        // selection.
                        newItemObj = GameObject.Instantiate(optionMenuSpacer.gameObject, parentToUse.transform);
                        newItemObj.name = itemDef.stringKey + "_SPACER";
                    }

                    // interface for all neccessities of all option menu items
                    IOptionMenuItem option = (IOptionMenuItem)newItemObj.GetComponent<IOptionMenuItem>();
                    // Each template must carry an IOptionMenuItem, which is given its def and the
                    // shared tooltip output.
                    option.SetOption(itemDef);
                    option.SetOptionTooltip(tooltip);

                    // used only to report on changed state
                    IReportingOptionMenuItem optionC = newItemObj.GetComponent<IReportingOptionMenuItem>();
                    if (optionC != null)
                    {
                        // Entries that report changes receive this window's GameObject and the
                        // def's buttonMsg.
                        optionC.SetOptionChangedMessage(gameObject, itemDef.buttonMsg);
                    }

                    optionMenuItems.Add(option);

                    // selection ?
                    if (!foundFirstSelectable && newItemRect != null)
                    {
                        // The first non-spacer entry becomes initialSelection. On a rebuild while
                        // already shown, selection moves to it right away, since the previously
                        // selected entry has just been destroyed.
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
                        if (prevSelectables != null && prevSelectables.Length > 0)
                        {
                            // Consecutive entries link vertically index by index, clamped to the
                            // shorter list. A two-selectable entry above a one-selectable entry
                            // sends both down to that one, which goes up to the first. The chain
                            // continues from the bottom of the left column to the top of the
                            // right.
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

                        if (parentToUse == optionsRightParent)
                        {
                            if (optionsLeftParent.childCount > 0)
                            {
                                // The right column's childCount already counts the entry just
                                // created, so the fourth right entry faces the fourth left child,
                                // or the last left child when the left column is shorter.
                                int iIndex = Mathf.Min(optionsRightParent.childCount - 1, optionsLeftParent.childCount - 1);
                                Transform leftChild = optionsLeftParent.GetChild(iIndex);
                                Selectable[] leftChildSelectables = leftChild.GetComponentsInChildren<Selectable>();

                                if (leftChildSelectables != null && leftChildSelectables.Length > 0)
                                {
                                    Selectable newLeftSelectable = null;

                                    for (int j = 0; j < newSelectables.Length; j++)
                                    {
                                        Selectable newRight = newSelectables[j];

                                        // Only selectables without a sideways link yet are paired,
                                        // so each left selectable joins at most one right entry;
                                        // if none is free, no horizontal link is made.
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
                        // Spacers have no selectables, so the chain skips them and links the
                        // entries on either side.
                        prevSelectables = newSelectables;
                    }
                } // if in range
            } // all options
            
            // Enable buttons ?
            if (curOptionsPage > 0)
            {
                prevPageBtnRef.SetActive(true);
            }

            // Next page is offered only when something overflowed this page.
            if (optionsCount_max_right > 0)
            {
                nextPageBtnRef.SetActive(true);
            }
        } // init

        private void DeinitializeMenu()
        {
            if (optionMenuItems != null)
            {
                foreach (IOptionMenuItem item in optionMenuItems)
                {
                    // Destroy takes effect only at the end of the frame, so detaching first keeps
                    // destroyed entries out of the columns' childCount and GetChild while
                    // InitializeMenu rebuilds immediately.
                    item.gameObject.transform.SetParent(null);
                    Destroy(item.gameObject);
                }

                optionMenuItems = null;
            }
        }

        public void NextPage()
        {
            if (!nextPageBtnRef.activeSelf)
                return;

            curOptionsPage++;
            InitializeMenu();
            PlayPageFlippingFX();
        }

        public void PrevPage()
        {
            if (!prevPageBtnRef.activeSelf)
                return;

            curOptionsPage = Mathf.Max(curOptionsPage - 1, 0);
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

        #region Special commands from options
        private void RebindKeys()
        {
            RewiredManager.ShowRemapper();
        }
        private void ResetOptions()
        {
            // Clears the persisted option values and hides the window; the entries are rebuilt
            // from optionDefs on the next showing.
            PersistenceManager.ClearValuesOfType("__options_");
            ShowWindow(false);
        }

        private void ResetProgress()
        {
            UIManager.ShowResetProgressWindow();
        }

        private void ApplyGfxChanges()
        {
            UIManager.ShowConfirmGfxChangesWindow();
        }

        public static void ConfirmResetProgress()
        {
            // Locks all unlocks, then clears mission progress and achievement tracking, and only
            // then loads the title screen.
            UnlocksManager.LockEverything();
            MissionManager.ClearAllMissionProgress();
            UnlocksManager.ResetAllAchievementTracking();
            LoadingManager.LoadTitleScreen();
        }

        public static void ConfirmGfxChanges()
        {
            // Both confirm and revert only write a log line.
            Debug.Log("Confirmed!");
        }

        public static void RevertGfxChanges()
        {
            Debug.Log("CANCELLED.");
        }
        #endregion Special commands from options
    }
}
