/*
 * Pause menu that builds its buttons when showing begins and destroys them when hiding finishes,
 * so each opening reflects whether a mission is active at that moment. Each button is cloned from
 * a template, labelled from its definition's string key, given the shared tooltip output and a
 * click message, and linked to the previous button for up/down navigation. The message strings are
 * names such as ShowMixtape, which match the public methods in the Menu Functions region. While
 * the window is Shown, the cancel button resumes play, and the minimap camera is active for as
 * long as the menu is built.
 */
using Skatebirb.Managers;
using Skatebirb.Util;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using I2.Loc;
using Skatebirb.Birbs;

namespace Skatebirb.Menus
{
    public class PauseWindow : BasicWindow
    {
        [SerializeField] public GameObject tooltipRef;
        /// <summary>
        /// Text output resolved from tooltipRef in Awake and handed to every created button as its
        /// tooltip target.
        /// </summary>
        private ITextMenuItem tooltip;

        [SerializeField] private Localize mainMenuLevelLoc;
        [SerializeField] private RectTransform mainMenuButton;
        [SerializeField] private RectTransform mainMenuButtonParent;

        /// <summary>
        /// Used when no mission is active at build time; midMissionButtonDefs replaces this set
        /// during a mission.
        /// </summary>
        [SerializeField] private MenuItemDef[] mainMenuButtonDefs;
        [SerializeField] private MenuItemDef[] midMissionButtonDefs;
        /// <summary>
        /// Buttons from the current build; null means no menu is built, which is what lets
        /// InitializeMenu build again after DeinitializeMenu.
        /// </summary>
        private List<IButtonMenuItem> mainMenuButtons;

        protected override void Awake()
        {
            base.Awake();

            tooltip = tooltipRef.GetComponent<ITextMenuItem>();

            // GetComponent yields null when tooltipRef carries no ITextMenuItem, so the
            // misconfiguration is reported when the window wakes.
            if (tooltip == null)
            {
                Debug.LogError("PauseWindow ERROR: You put a non-ITextMenuItem object into '" + gameObject.name + "' as context output. FIX IT YOU FUCKER.");
            }
        }

        protected override void OnEnable()
        {
            if (mainMenuLevelLoc != null)
            {
                // Points the optional level label at the localization ID looked up from the active
                // scene's name, refreshed each time the object is enabled.
                mainMenuLevelLoc.SetTerm(LoadingManager.GetSceneLocID(SceneManager.GetActiveScene().name));
            }
        }

        protected override void ShowingBegun()
        {
            base.ShowingBegun();

            // Paired with DeinitializeMenu in HidingFinished, so the menu is built on every show.
            InitializeMenu();
        }

        protected override void HidingFinished()
        {
            // Buttons are torn down before the base hide handling runs.
            DeinitializeMenu();

            base.HidingFinished();
        }

        public override void HandleInput(float deltaTime, Rewired.Player playerInput)
        {
            base.HandleInput(deltaTime, playerInput);

            // Base input handling runs on every call; only the cancel handling here waits for the
            // fully Shown state.
            if (CurWindowState != WindowState.Shown)
            {
                return;
            }

            //Handle Inputs
            if (playerInput.GetButtonDown(UIManager.UIButtons.UICancel))
            {
                ResumeGame();
            }
        }

        void InitializeMenu()
        {
            ImportantStuff.MiniMapCamera.gameObject.SetActive(true);

            // Prevents a second build while buttons from an earlier one still exist.
            if (mainMenuButtons == null)
            {
                // Selectables of the most recently added button that had any; null until the first
                // such button.
                Selectable[] menuItemSelectables = null;
                bool alreadySelectedMenuItem = false;
                mainMenuButtons = new List<IButtonMenuItem>();

                var buttonsToAdd = mainMenuButtonDefs;
                if(MissionManager.MissionActive)
                {
                    //When a mission is active, we use a special set of mid-mission buttons instead
                    buttonsToAdd = midMissionButtonDefs;
                }

                foreach (var buttonDef in buttonsToAdd)
                {
                    //Skip the 'mixtape' button if third party tracks are disabled
                    if(!BuildPlaylistOnEnable.ThirdPartyTracksEnabled && buttonDef.itemType == MenuItemTypes.Button && buttonDef.buttonMsg == "ShowMixtape")
                    {
                        // Only Button-type definitions with the ShowMixtape message are skipped;
                        // no clone is made, so navigation links straight past it.
                        continue;
                    }

                    var newButt = Instantiate(mainMenuButton.gameObject, mainMenuButtonParent.transform).gameObject;

                    newButt.name = buttonDef.stringKey + "_BTN";

                    RectTransform newButtRectTransform = newButt.GetComponent<RectTransform>();
                    IButtonMenuItem buttItem = newButt.GetComponent<IButtonMenuItem>();
                    buttItem.SetButtonTooltip(tooltip);
                    buttItem.SetButtonClick(this.gameObject, buttonDef.buttonMsg);
                    newButt.GetComponent<ITextMenuItem>().SetStringKey(buttonDef.stringKey);
                    mainMenuButtons.Add(buttItem);

                    //Pick the first return button
                    if (!alreadySelectedMenuItem && newButtRectTransform != null)
                    {
                        // Only the first created button becomes initialSelection; if the window is
                        // already Shown it is also selected at once through RewiredManager.
                        initialSelection = newButtRectTransform.gameObject;
                        alreadySelectedMenuItem = true;

                        //Set this as current selection if this window is already displayed
                        if (curWindowState == WindowState.Shown)
                        {
                            RewiredManager.SetSelectedUI(initialSelection);
                        }
                    }

                    //Build menu button chains for up/down
                    Selectable[] menuItemChildrenSelectables = newButt.GetComponentsInChildren<Selectable>();

                    //Link this menu item to the previous menu item, and vice-versa
                    if (menuItemSelectables != null && menuItemSelectables.Length > 0 && menuItemChildrenSelectables != null && menuItemChildrenSelectables.Length > 0)
                    {
                        // Each previous selectable points down to the new button's selectable at
                        // the same index, capped at its last one, and the new ones point up the
                        // same way. Example: previous button with 2 selectables, new one with 1:
                        // both previous ones go down to new[0], and new[0] goes up to previous[0].
                        for (int i = 0; i < menuItemSelectables.Length; i++)
                        {
                            Navigation navData = menuItemSelectables[i].navigation;
                            navData.selectOnDown = menuItemChildrenSelectables[Mathf.Min(i, menuItemChildrenSelectables.Length - 1)];
                            menuItemSelectables[i].navigation = navData;
                        }

                        for (int i = 0; i < menuItemChildrenSelectables.Length; i++)
                        {
                            Navigation navData = menuItemChildrenSelectables[i].navigation;
                            navData.selectOnUp = menuItemSelectables[Mathf.Min(i, menuItemSelectables.Length - 1)];
                            menuItemChildrenSelectables[i].navigation = navData;
                        }
                    }

                    // A button with no selectables leaves the chain unchanged, so the next button
                    // links to the last one that had any.
                    if (menuItemChildrenSelectables != null && menuItemChildrenSelectables.Length > 0)
                    {
                        menuItemSelectables = menuItemChildrenSelectables;
                    }
                }
            }
        }

        void DeinitializeMenu()
        {
            // Reverses InitializeMenu: hides the minimap camera, destroys every created button and
            // nulls the list so the next show rebuilds from the mission state at that time.
            ImportantStuff.MiniMapCamera.gameObject.SetActive(false);

            if (mainMenuButtons != null)
            {
                foreach (var butt in mainMenuButtons)
                {
                    Destroy(butt.gameObject);
                }

                mainMenuButtons = null;
            }
        }

        //Main Menu Buttons
        #region Menu Functions

        public void ResumeGame()
        {
            // Accept FX plays before the hide and the closing FX after it.
            PlayInputAcceptedFX();

            ShowWindow(false);

            PlayWindowClosingFX();
        }

        public void ShowLevelSelect()
        {
            UIManager.ShowLevelSelectWindow();
        }

        public void RestartOrEndMission()
        {
            PlayInputAcceptedFX();

            ShowWindow(false);

            // The pause window is hidden before the confirmation opens; confirming calls
            // CancelMission, while cancelling does nothing and leaves the pause window hidden.
            UIManager.ShowConfirmation("menu_name_restart_mission", "menu_body_restart_mission"
                , "menu_button_confirm", "menu_button_cancel", () => MissionManager.CancelMission()
                , null //Cancel - no-op
                );
        }

        public void QuitGame()
        {
            PlayInputAcceptedFX();

            UIManager.ShowQuitConfirmationWindow();
        }

        public void ShowInstructions()
        {
            UIManager.ShowInstructionsWindow();
        }

        public void ShowOptions()
        {
            UIManager.ShowOptionsWindow();
        }

        public void ShowCustomizeBirb()
        {
            UIManager.ShowCreateABirbWindow();
        }

        public void ShowPetTheBirb()
        {
            UIManager.ShowPetTheBirbWindow();
        }

        public void ShowMixtape()
        {
            UIManager.ShowMixtapeWindow();
        }

        #endregion
    }
}
