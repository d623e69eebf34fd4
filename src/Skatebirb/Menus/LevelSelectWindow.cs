/*
 * Level-select menu that builds one button per entry in levelSelectButtonDefs each time the window
 * starts showing, and destroys them after it finishes hiding. Levels after the first are locked
 * until the level before them is completed or has been reached; a locked button shows a locked
 * label and sends "LockedLoad" instead of its load message. Each frame UpdateWindow finds the
 * selected button, maps its click message back to a level, and fills the mission and collectible
 * counters for it, caching that level in lastLevelSelected so the stats are only queried when the
 * selection changes. Click messages name the public Load methods at the end, which start a scene
 * load and hide the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using DG.Tweening;
using TMPro;
using Skatebirb.Managers;
using Skatebirb.Util;
using Skatebirb.Gameplay;
using I2.Loc;
using UnityEngine.UI;

namespace Skatebirb.Menus
{
    public class LevelSelectWindow : BasicWindow
    {
        [Header("References")]
        [SerializeField] private RectTransform levelSelectButton = null;
        [SerializeField] private RectTransform levelSelectButtonParent = null;
        [SerializeField] public GameObject tooltipRef = null;
        /// <summary>
        /// Taken from tooltipRef in Awake and handed to every generated button so they all write to
        /// the same tooltip output.
        /// </summary>
        private ITextMenuItem tooltip = null;
        /// <summary>
        /// Optional; when set, it is told about each newly selected level so it can show a holiday
        /// or epilogue note.
        /// </summary>
        [SerializeField] private EnableAndSetTextForSpecificLevel holidayExplanation = null;

        [Header("Level Display References")]
        [SerializeField] private RectTransform missionCompleteLabel = null;
        [SerializeField] private TMP_Text missionCompleteTxt = null;
        [SerializeField] private RectTransform tapesFoundLabel = null;
        [SerializeField] private TMP_Text tapesFoundTxt = null;
        [SerializeField] private RectTransform clothesFoundLabel = null;
        [SerializeField] private TMP_Text clothesFoundTxt = null;
        [SerializeField] private RectTransform decksFoundLabel = null;
        [SerializeField] private TMP_Text decksFoundTxt = null;
        [SerializeField] private RectTransform wheelSetsFoundLabel = null;
        [SerializeField] private TMP_Text wheelSetsFoundTxt = null;
        /// <summary>
        /// Term shown on a button whose level is still locked.
        /// </summary>
        private const string LockedLevelLocID = "level_name__LOCKED";
        /// <summary>
        /// Translated once per selection change and used as a format string with two arguments, the
        /// collected count and the total.
        /// </summary>
        private const string CollectionProgressLocID = "score_mission_collect";

        [Header("Level Selection")]
        [SerializeField] private MenuItemDef[] levelSelectButtonDefs = null;
        /// <summary>
        /// Null whenever the menu is not built; UpdateWindow and DeinitializeMenu both test for
        /// null before using it.
        /// </summary>
        private List<IButtonMenuItem> levelSelectButtons = null;

        protected override void Awake()
        {
            base.Awake();
            // Awake fails if tooltipRef is unassigned; if it is assigned but lacks an
            // ITextMenuItem, an error is logged and tooltip stays null.
            tooltip = tooltipRef.GetComponent<ITextMenuItem>();
            if (tooltip == null)
            {
                Debug.LogError("LevelSelectWindow ERROR: You put a non-ITextMenuItem object into '" + gameObject.name + "' as context output. FIX IT YOU FUCKER.");
            }
        }

        protected override void ShowingBegun()
        {
            base.ShowingBegun();
            // The buttons are rebuilt on every show, so the lock state and labels reflect progress
            // made since the last time the window was opened.
            InitializeMenu();
        }

        protected override void HidingFinished()
        {
            // Buttons are destroyed only after hiding completes, so they stay visible through the
            // hide transition.
            DeinitializeMenu();
            base.HidingFinished();
        }

        public override void UpdateWindow(float deltaTime)
        {
            base.UpdateWindow(deltaTime);
            if (levelSelectButtons != null)
            {
                // Only the first selected button is processed, because both paths inside end in
                // break.
                for (int i = 0; i < levelSelectButtons.Count; i++)
                {
                    var levelButton = levelSelectButtons[i];
                    if (levelButton.IsButtonSelected() == true)
                    {
                        ImportantStuff.GameLevels buttonLevel = GetLevelFromButtonMessage(levelButton.GetButtonClickMsg());
                        // A locked button sends "LockedLoad", which maps to Invalid, so selecting
                        // a locked level clears the cache and the check below hides every stat
                        // label.
                        if (buttonLevel == ImportantStuff.GameLevels.Invalid)
                        {
                            this.lastLevelSelected = ImportantStuff.GameLevels.Invalid;
                            break;
                        }
                        // Selection stays the same on most frames, and this check keeps the
                        // progress queries and string formatting off those frames.
                        if (this.lastLevelSelected != buttonLevel)
                        {
                            missionCompleteLabel.gameObject.SetActive(true);
                            tapesFoundLabel.gameObject.SetActive(true);
                            clothesFoundLabel.gameObject.SetActive(true);
                            decksFoundLabel.gameObject.SetActive(true);
                            wheelSetsFoundLabel.gameObject.SetActive(true);

                            bool wasCompleted = false; int numMissionsComplete = 0; int totalMissions = 0;
                            MissionManager.GetLevelProgress(buttonLevel, out wasCompleted, out numMissionsComplete, out totalMissions);
                            int clothesCollected = 0; int otherCollected = 0; int tapesCollected = 0; int decksCollected = 0; int wheelsCollected = 0; int totalClothes = 0; int totalOther = 0; int totalTapes = 0; int totalDecks = 0; int totalWheels = 0;
                            UnlocksManager.GetUnlockProgress(buttonLevel, out clothesCollected, out otherCollected, out tapesCollected, out decksCollected, out wheelsCollected, out totalClothes, out totalOther, out totalTapes, out totalDecks, out totalWheels);

                            string progressFormatString = LocalizationManager.GetTranslation(CollectionProgressLocID, true, 0, true, false, null, null, true);

                            // A level with no missions shows a bare "0" instead of the formatted
                            // pair; collectible rows are always formatted, even when both counts
                            // are zero.
                            if (numMissionsComplete == 0 && totalMissions == 0)
                            {
                                missionCompleteTxt.text = "0";
                            }
                            else
                            {
                                missionCompleteTxt.text = String.Format(progressFormatString, numMissionsComplete, totalMissions);
                            }
                            tapesFoundTxt.text = String.Format(progressFormatString, tapesCollected, totalTapes);
                            clothesFoundTxt.text = String.Format(progressFormatString, clothesCollected, totalClothes);
                            decksFoundTxt.text = String.Format(progressFormatString, decksCollected, totalDecks);
                            wheelSetsFoundTxt.text = String.Format(progressFormatString, wheelsCollected, totalWheels);

                            if (holidayExplanation != null)
                            {
                                // The level overload converts the level to its scene name, so the
                                // holiday note follows the highlighted level, not the scene being
                                // loaded.
                                holidayExplanation.UpdateForScene(buttonLevel);
                            }

                            this.lastLevelSelected = buttonLevel;
                        }
                        break;
                    }
                }
            }

            // When no button is selected, the cache is left unchanged, so the labels keep showing
            // the last level that was highlighted.
            if (this.lastLevelSelected == ImportantStuff.GameLevels.Invalid)
            {
                missionCompleteLabel.gameObject.SetActive(false);
                tapesFoundLabel.gameObject.SetActive(false);
                clothesFoundLabel.gameObject.SetActive(false);
                decksFoundLabel.gameObject.SetActive(false);
                wheelSetsFoundLabel.gameObject.SetActive(false);
            }
        }

        public override void HandleInput(float deltaTime, Rewired.Player playerInput)
        {
            base.HandleInput(deltaTime, playerInput);
            // Base input handling still runs in every state; only the cancel check is limited to a
            // fully shown window.
            if (this.CurWindowState != WindowState.Shown)
            { return; }


            if (playerInput.GetButtonDown("UICancel"))
            {
                GoBack();
                return;
            }
        }

        private void InitializeMenu()
        {
            // Guards against a repeat show without a hide in between, which would otherwise leave
            // the earlier buttons in the hierarchy.
            if (levelSelectButtons != null)
            {
                DeinitializeMenu();
            }
            missionCompleteLabel.gameObject.SetActive(false);
            tapesFoundLabel.gameObject.SetActive(false);
            clothesFoundLabel.gameObject.SetActive(false);
            decksFoundLabel.gameObject.SetActive(false);
            wheelSetsFoundLabel.gameObject.SetActive(false);

            bool set_initial_selection = false;
            levelSelectButtons = new List<IButtonMenuItem>();

            // Resetting the cache makes the first selection after a rebuild always refresh the
            // stats, even if it is the same level as before.
            this.lastLevelSelected = ImportantStuff.GameLevels.Invalid;

            // Holds the selectables of the most recent button that had any, so each new button can
            // be linked to the one above it.
            Selectable[] addSelcectable = null;
            foreach (MenuItemDef def in levelSelectButtonDefs)
            {
                GameObject levelButtonGameObj = GameObject.Instantiate(this.levelSelectButton.gameObject, this.levelSelectButtonParent.transform);
                levelButtonGameObj.name = def.stringKey + "_BTN";
                RectTransform levelButton = levelButtonGameObj.GetComponent<RectTransform>();

                string alteredStringKey = def.stringKey;
                string alteredButtonMsg = def.buttonMsg;
                ImportantStuff.GameLevels levelToLoad = GetLevelFromButtonMessage(def.buttonMsg);
                // The first level is never locked. The level before a later one is taken as the
                // enum value one below it, so this relies on GameLevels listing the levels in play
                // order.
                if (levelToLoad > ImportantStuff.GameLevels.bedroom_1 && levelToLoad != ImportantStuff.GameLevels.Invalid)
                {
                    ImportantStuff.GameLevels levelBefore = levelToLoad - 1;

                    bool wasCompleted = false; int numMissionsComplete = 0; int totalMissions = 0;
                    MissionManager.GetLevelProgress(levelBefore, out wasCompleted, out numMissionsComplete, out totalMissions);
                    // Reaching a level counts as unlocking it even if the level before it was
                    // never completed.
                    wasCompleted = wasCompleted || UnlocksManager.HasReachedLevel(levelToLoad);//If youve reached a level, you don't have to have actually finished the last one
                    if (wasCompleted == false)
                    {
                        alteredStringKey = LockedLevelLocID;
                        // This message has no matching load and maps to the LockedLoad method,
                        // which only plays the blocked-input effect.
                        alteredButtonMsg = "LockedLoad";
                    }
                }

                IButtonMenuItem levelButtonItem = levelButton.GetComponent<IButtonMenuItem>();
                levelButtonItem.SetButtonTooltip(tooltip);
                // The click target is this window's GameObject, and the message string names the
                // Load method it should call.
                levelButtonItem.SetButtonClick(this.gameObject, alteredButtonMsg);
                
                ITextMenuItem levelButtonText = levelButton.GetComponent<ITextMenuItem>();
                levelButtonText.SetStringKey(alteredStringKey);

                levelSelectButtons.Add(levelButtonItem);

                // The first button created becomes the default selection; if the window is already
                // shown, it is selected straight away instead of waiting for the normal show
                // logic.
                if (!set_initial_selection && levelButton != null)
                {
                    initialSelection = levelButton.gameObject;
                    set_initial_selection = true;
                    if (curWindowState == WindowState.Shown)
                    {
                        RewiredManager.SetSelectedUI(initialSelection);
                    }
                }

                //Try setting up the controls for the level select buttons.
                Selectable[] selectables = levelButtonGameObj.GetComponentsInChildren<Selectable>();
                // Links each selectable of the previous button down to the selectable with the
                // same index in this button, and back up, clamping to the last one when the counts
                // differ. Example: 2 selectables above and 1 here gives both upper ones down to
                // here[0], and here[0] up to above[0].
                if(addSelcectable != null && addSelcectable.Length > 0 && selectables != null && selectables.Length > 0)
                {
                    for(int i = 0; i < addSelcectable.Length; i++)
                    {
                        Selectable cur = addSelcectable[i];
                        Navigation nav = cur.navigation;
                        nav.selectOnDown = selectables[Mathf.Min(i, selectables.Length - 1)];
                        cur.navigation = nav;
                    }
                    for(int i = 0; i < selectables.Length; i++)
                    {
                        Selectable cur = selectables[i];
                        Navigation nav = cur.navigation;
                        nav.selectOnUp = addSelcectable[Mathf.Min(i, addSelcectable.Length - 1)];
                        cur.navigation = nav;
                    }
                }
                // A button with no selectables does not replace the stored array, so the next
                // button links past it to the last button that had some.
                if(selectables != null && selectables.Length > 0)
                {
                    addSelcectable = selectables;
                }
            }
        }

        private void DeinitializeMenu()
        {
            if (levelSelectButtons != null)
            {
                foreach (var levelButton in levelSelectButtons)
                {
                    // Destroys each button's GameObject, which is the instantiated clone, since
                    // the button was taken from the clone's root RectTransform.
                    GameObject.Destroy(levelButton.gameObject);
                }
                levelSelectButtons = null;
            }
        }

        /// <summary>
        /// Maps a click message to its level. Unknown messages, including "LockedLoad", give
        /// Invalid, which UpdateWindow treats as no stats to show.
        /// </summary>
        private ImportantStuff.GameLevels GetLevelFromButtonMessage(string buttonMsg)
        {
            ImportantStuff.GameLevels levelToLoad = ImportantStuff.GameLevels.Invalid;
            switch (buttonMsg)
            {
                case "LoadBedroom1":
                    levelToLoad = ImportantStuff.GameLevels.bedroom_1;
                    break;
                case "LoadRooftop":
                    levelToLoad = ImportantStuff.GameLevels.rooftop;
                    break;
                case "LoadOffice":
                    levelToLoad = ImportantStuff.GameLevels.office;
                    break;
                case "LoadServerRoom":
                    levelToLoad = ImportantStuff.GameLevels.server_room;
                    break;
                case "LoadBedroom2":
                    levelToLoad = ImportantStuff.GameLevels.bedroom_2;
                    break;
            }
            return levelToLoad;
        }

        public void GoBack()
        {
            // Returns to whichever menu opened this window: the title window from the title
            // screen, otherwise the pause window.
            if (LoadingManager.IsInTitleScreen)
            {
                UIManager.ShowTitleWindow();

            }
            else // In Game
            {
                UIManager.ShowPauseWindow();
            }
        }

        /// <summary>
        /// Each Load method starts the scene load and then hides this window, which in turn
        /// destroys the buttons once hiding finishes.
        /// </summary>
        public void LoadBedroom1()
        {
            LoadingManager.LoadScene(ImportantStuff.GetLevelScene(ImportantStuff.GameLevels.bedroom_1));
            this.ShowWindow(false);
        }

        public void LoadRooftop()
        {
            LoadingManager.LoadScene(ImportantStuff.GetLevelScene(ImportantStuff.GameLevels.rooftop));
            this.ShowWindow(false);
        }

        public void LoadOffice()
        {
            LoadingManager.LoadScene(ImportantStuff.GetLevelScene(ImportantStuff.GameLevels.office));
            this.ShowWindow(false);
        }

        public void LoadServerRoom()
        {
            LoadingManager.LoadScene(ImportantStuff.GetLevelScene(ImportantStuff.GameLevels.server_room));
            this.ShowWindow(false);
        }

        public void LoadBedroom2()
        {
            LoadingManager.LoadScene(ImportantStuff.GetLevelScene(ImportantStuff.GameLevels.bedroom_2));
            this.ShowWindow(false);
        }

        public void LockedLoad()
        {
            this.PlayInputBlockedFX();
        }

        /// <summary>
        /// Level whose stats are on screen, or Invalid when the stat labels should be hidden.
        /// </summary>
        private ImportantStuff.GameLevels lastLevelSelected = ImportantStuff.GameLevels.Invalid;
    }
}
