/*
 * Title screen window that builds its menu from menuButtonDefs each time it starts showing and
 * destroys the menu when hiding finishes. Each def that passes the progress and settings filters
 * becomes an instance of the button prefab or the language-slider prefab. The item is wired
 * through whichever menu-item interfaces it implements and chained to its neighbours for up/down
 * navigation. Buttons get this window as click target with def.buttonMsg, so a message such as
 * "NewGame" reaches the public method of that name below. The holiday explanation is refreshed on
 * every show.
 */
using Rewired;
using Skatebirb.Managers;
using Skatebirb.Util;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skatebirb.Menus
{
  public class TitleWindow : BasicWindow
  {
    [SerializeField]
    private RectTransform menuButtonParent;

    [SerializeField]
    private RectTransform menuButton;

    [SerializeField]
    private RectTransform menuTextSlider;

    [SerializeField]
    public GameObject tooltipRef;

    /// <summary>
    /// ITextMenuItem found on tooltipRef. Every created item gets it for tooltip keys.
    /// </summary>
    private ITextMenuItem tooltip;

    [SerializeField]
    protected I2.Loc.Localize languageDisplay;
    protected bool hasAssignedLanguage = false;


		[SerializeField]
    private EnableAndSetTextForSpecificLevel holidayExplanation;

    [SerializeField]
    private I2.Loc.Localize holidayLevelName;


    [SerializeField]
    private MenuItemDef[] menuButtonDefs;

    private List<GameObject> menuButtons;

		#region Unity Functions

		protected override void Awake()
    {
      base.Awake();

      // A missing component only logs an error, and items then receive a null tooltip.
      tooltip = tooltipRef.GetComponent<ITextMenuItem>();
      if (tooltip == null) {
        Debug.LogError("TitleWindow ERROR: You put a non-ITextMenuItem object into '" + gameObject.name + "' as context output. FIX IT YOU FUCKER.");
      }
    }

    protected override void ShowingBegun()
    {
      base.ShowingBegun();

      InitializeMenu();
    }

    protected override void HidingFinished()
    {
      // Items are destroyed before the base hide completes, so the next show rebuilds them.
      DeinitializeMenu();

      base.HidingFinished();
    }

    public override void HandleInput(float deltaTime, Player playerInput)
    {
      base.HandleInput(deltaTime, playerInput);

      // Pause Actions
      if (CurWindowState != BasicWindow.WindowState.Shown) {
        return;
      }

      // "Back" closes us
      if (playerInput.GetButtonDown("UICancel")) {
        ShowWindow(false);
      }
    }

    #endregion

    #region Class Functions

    private void InitializeMenu()
    {
      // The menu is built only when menuButtons is null, so a repeated show without hiding keeps
      // the existing items. The holiday block below still runs.
      if (menuButtons == null) {
        // Selectables of the last linked item, used to wire the next item's up/down navigation.
        Selectable[] previousButtonSelectables = null;
        bool hasSetInitialSelection = false;

        menuButtons = new List<GameObject>();
        foreach (var def in menuButtonDefs) {
          // don't add mixtape option if third-party tracks are disabled
          if (def.itemType == MenuItemTypes.Button) {
						// These filters only apply to Button defs; other item types with the
						// same message are never skipped.
						if (BuildPlaylistOnEnable.ThirdPartyTracksEnabled == false && def.buttonMsg == "ShowMixtape") {
							continue;
						}

            // only show new game until the first bedroom was reached, and resume once it was
            if (def.buttonMsg == "NewGame") {
              // NewGame and ResumeGame hinge on the same achievement, so exactly one of them is
              // listed.
              if (UnlocksManager.HasAwardedAchievement(UnlocksManager.BirbAchievements.ReachedBedroom1)) {
                // do not show this
                continue;
              }
            }
            else if (def.buttonMsg == "ResumeGame" && !UnlocksManager.HasAwardedAchievement(UnlocksManager.BirbAchievements.ReachedBedroom1)) {
              // do not show this
              continue;
            }
          }

          GameObject curItem = null;
          RectTransform curItemRect = null;

          // Language options use the slider prefab. Every other def, whatever its type, uses the
          // button prefab.
          if (def.optionType == MenuItemOptionTypes.Language) {
            curItem = GameObject.Instantiate(menuTextSlider.gameObject, menuButtonParent.transform);
            curItem.name = def.stringKey + "_LOCSLIDER";
            curItemRect = curItem.GetComponent<RectTransform>();
          }
          else {
            curItem = GameObject.Instantiate(menuButton.gameObject, menuButtonParent.transform);
            curItem.name = def.stringKey + "_BTN";
            curItemRect = curItem.GetComponent<RectTransform>();
          }

          // Each interface is optional and an item may implement several. Every one found is
          // configured.
          var itemIface = curItem.GetComponent<IButtonMenuItem>();
          if (itemIface != null) {
            itemIface.SetButtonTooltip(tooltip);
            // TextButtonMenuItem delivers this message with SendMessage, so def.buttonMsg must
            // match a method name on this window.
            itemIface.SetButtonClick(gameObject, def.buttonMsg);
          }

          var labelIface = curItem.GetComponent<ITextMenuItem>();
          if (labelIface != null) {
            labelIface.SetStringKey(def.stringKey);
          }

          var optionIface = curItem.GetComponent<IOptionMenuItem>();
          if (optionIface != null) {

            optionIface.SetOption(def);
            optionIface.SetOptionTooltip(tooltip);

            var reportingIface = curItem.GetComponent<IReportingOptionMenuItem>();
            if (reportingIface != null) {
              // Reporting options are given this window and def.buttonMsg as their change message.
              reportingIface.SetOptionChangedMessage(gameObject, def.buttonMsg);
            }
          }

          menuButtons.Add(curItem);

          // if we haven't set our initial selection, do that
          if (!hasSetInitialSelection && curItemRect != null) {
            initialSelection = curItemRect.gameObject;
            hasSetInitialSelection = true;

            // if we're already supposed to be shown, this means we're being made visible now - show it!
            if (curWindowState == WindowState.Shown) {
              RewiredManager.SetSelectedUI(initialSelection);
            }
          }

          var curItemSelectables = curItem.GetComponentsInChildren<Selectable>();

          if (previousButtonSelectables != null && previousButtonSelectables.Length != 0 && curItemSelectables != null && curItemSelectables.Length != 0) {
            for (var prevIdx = 0; prevIdx < previousButtonSelectables.Length; prevIdx++) {
              var prevSelectable = previousButtonSelectables[prevIdx];
              // Navigation is a struct, so it is copied, edited and assigned back. Assigning
              // selectOnDown through the property directly would not compile.
              Navigation newNav = prevSelectable.navigation;
              // Pairs by index and clamps to the shorter row: with 3 previous selectables and 1
              // current, all three go down to current[0].
              newNav.selectOnDown = curItemSelectables[Mathf.Min(prevIdx, curItemSelectables.Length - 1)];
              prevSelectable.navigation = newNav;
            }

            for (var curIdx = 0; curIdx < curItemSelectables.Length; curIdx++) {
              var curSelectable = curItemSelectables[curIdx];
              Navigation newNav = curSelectable.navigation;
              // In the other direction, with 1 previous and 2 current, both current selectables go
              // up to previous[0].
              newNav.selectOnUp = previousButtonSelectables[Mathf.Min(curIdx, previousButtonSelectables.Length - 1)];
              curSelectable.navigation = newNav;
            }
          }

          if (curItemSelectables != null && curItemSelectables.Length != 0) {
            // An item with no selectables leaves the previous row in place, so the next item links
            // past it.
            previousButtonSelectables = curItemSelectables;
          }
        }
      }

      // deal with holiday
      if (holidayExplanation != null) {
        var holidayUnlock = UnlocksManager.GetCurActiveHoliday();
        if (holidayUnlock != UnlocksManager.HolidayUnlocks.NotAHoliday) {
          // holidayLevelName is used without a check here, so it must be assigned whenever
          // holidayExplanation is and a holiday is active.
          holidayExplanation.UpdateForScene(LoadingManager.GetSceneForHoliday(holidayUnlock));
          holidayLevelName.SetTerm(LoadingManager.GetSceneLocID(LoadingManager.GetSceneForHoliday(holidayUnlock)));
        }
        else {
          holidayExplanation.UpdateForScene("title");
        }
      }
    }

    private void DeinitializeMenu()
    {
      if (menuButtons != null) {
        foreach (var cur in menuButtons) {
          // Destroy takes effect at the end of the frame. Nulling the list lets the next
          // InitializeMenu rebuild.
          GameObject.Destroy(cur);
        }

        menuButtons = null;
      }
    }

    #endregion

    #region Button Message Functions

    /// <summary>
    /// NewGame, ShowCredits and QuitGame play the accept effect, but the messages that open
    /// UIManager windows do not.
    /// </summary>
    public void NewGame()
    {
      PlayInputAcceptedFX();
			LoadingManager.LoadScene(ImportantStuff.GetLevelScene(ImportantStuff.GameLevels.bedroom_1));
    }

    public void ResumeGame()
    {
			PlayInputAcceptedFX();
			var sceneToResumeAt = ImportantStuff.GameLevels.bedroom_1;

      // The achievements are checked in this order and the first one awarded wins. A save with
      // ReachedOffice and ReachedRooftop, but neither earlier check, resumes at the office. With
      // none of them, it falls back to bedroom_1.
      if (UnlocksManager.HasAwardedAchievement(UnlocksManager.BirbAchievements.ReachedBedroom2)) {
        sceneToResumeAt = ImportantStuff.GameLevels.bedroom_2;
      }
      else if (UnlocksManager.HasAwardedAchievement(UnlocksManager.BirbAchievements.ReachedServerRoom)) {
        sceneToResumeAt = ImportantStuff.GameLevels.server_room;
      }
      else if (UnlocksManager.HasAwardedAchievement(UnlocksManager.BirbAchievements.ReachedOffice)) {
        sceneToResumeAt = ImportantStuff.GameLevels.office;
      }
      else if (UnlocksManager.HasAwardedAchievement(UnlocksManager.BirbAchievements.ReachedRooftop)) {
        sceneToResumeAt = ImportantStuff.GameLevels.rooftop;
      }

      LoadingManager.LoadScene(ImportantStuff.GetLevelScene(sceneToResumeAt));
		}

    public void ShowLevelSelect()
    {
      UIManager.ShowLevelSelectWindow();
    }

    public void CustomizeBird()
    {
      UIManager.ShowCreateABirbWindow();
    }

		public void ShowCredits()
		{
			PlayInputAcceptedFX();
			LoadingManager.LoadScene(ImportantStuff.GetLevelScene(ImportantStuff.GameLevels.credits));
		}

		public void QuitGame()
    {
      PlayInputAcceptedFX();
      // Application.Quit has no effect in the Unity editor.
      Application.Quit();
    }

    public void ShowInstructions()
    {
      UIManager.ShowInstructionsWindow();
    }

    public void ShowOptions()
    {
      UIManager.ShowOptionsWindow();
    }

    public void ShowMixtape()
    {
      UIManager.ShowMixtapeWindow();
    }


    #endregion
  }
}
