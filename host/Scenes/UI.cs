/*
 * Builds the UI canvas that title and level scenes share and the menu windows on it. BuildUI
 * creates the event system, the Rewired input manager, the canvas with its common windows, and
 * last the UIManager, whose windowsRef starts empty. The title and level parts then add their own
 * windows under UICanvas, and FinishUI, which each scene builder calls last, fills windowsRef from
 * whatever BasicWindows the canvas then holds. Menu item templates are built by Node with no
 * parent, so they become prefabs, and every child made under them is a prefab too. The static
 * fields UICanvas, UI, ManagersObject and Board carry state between these steps and the other
 * parts.
 */
using System.Collections.Generic;
using I2.Loc;
using Rewired.UI.ControlMapper;
using Skatebirb;
using Skatebirb.Gameplay;
using Skatebirb.Managers;
using Skatebirb.Menus;
using Skatebirb.Util;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The UI canvas every scene holds: UIManager, the event system and the menu windows with
    /// their children, item templates (prefabs) and MenuItemDef lists. Other parts add their own
    /// windows under UICanvas; FinishUI hands every window to UIManager.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// The title window is added after BuildUI because it is parented to UICanvas, which
        /// BuildUI assigns.
        /// </summary>
        static partial void TitleUI()
        {
            TitleBirb();
            BuildUI();
            AddTitleWindow(UICanvas.gameObject);
        }

        /// <summary>
        /// Passing true makes BuildUI put a TutorialWindow in the popup's place.
        /// </summary>
        static partial void LevelUI(string scene)
        {
            BuildUI(true);
            AddPauseWindow(UICanvas.gameObject);
            // The pause menu switches the minimap camera on and off.
            ImportantStuff important = ManagersObject.GetComponent<ImportantStuff>();
            // The camera is created only when ImportantStuff's miniMapCamera is still null, so a
            // camera another part has already assigned is kept.
            if (MiniMapCamera(important) == null)
            {
                GameObject miniMap = Build.Object("MiniMap Camera");
                // The camera is assigned before the object is deactivated, so the reference is
                // stored while the camera starts out switched off.
                important.Set("miniMapCamera", miniMap.AddComponent<Camera>());
                miniMap.SetActive(false);
            }
        }

        /// <summary>
        /// Adds the windows UIManager reaches without a null check in every scene (Create-A-Birb
        /// and Pet-The-Birb, from the birb dressing part); then every window under the canvas
        /// (inactive ones too, a group's members left to their group) goes into windowsRef.
        /// </summary>
        static partial void FinishUI()
        {
            // Without a UIManager there is nothing to register windows with, so the birb windows
            // are not added either.
            if (UI == null)
            {
                return;
            }
            GameObject canvas = UICanvas.gameObject;
            // The birb windows go in before the canvas is searched, so they end up in windowsRef
            // like every other window.
            AddBirbWindows(canvas);
            // The popup draws over every menu, so it is the canvas's last window (and updates
            // after a menu that hides as it opens, e.g. the pause menu refusing to pet the birb).
            canvas.GetComponentInChildren<PopupWindow>(true).transform.SetAsLastSibling();
            // A window listed in any WindowOfWindows' subWindows is left out of windowsRef, so
            // UIManager does not also manage it on its own. A group whose subWindows is null
            // counts as empty.
            var grouped = new HashSet<BasicWindow>();
            foreach (WindowOfWindows group in canvas.GetComponentsInChildren<WindowOfWindows>(true))
            {
                grouped.UnionWith(group.subWindows ?? new BasicWindow[0]);
            }
            var windows = new List<BasicWindow>();
            // GetComponentsInChildren returns components in hierarchy order, so windowsRef follows
            // sibling order. The popup, which was just moved last and has no child windows, comes
            // after every window outside it.
            foreach (BasicWindow window in canvas.GetComponentsInChildren<BasicWindow>(true))
            {
                if (!grouped.Contains(window))
                {
                    windows.Add(window);
                }
            }
            // This replaces the empty array BuildUI gave UIManager.
            UI.Set("windowsRef", windows.ToArray());
        }

        /// <summary>
        /// Reads the private instance field miniMapCamera through reflection. ImportantStuff must
        /// declare a non-public instance field of that name, or GetField returns null and the call
        /// throws.
        /// </summary>
        static Camera MiniMapCamera(ImportantStuff important)
        {
            var field = typeof(ImportantStuff).GetField("miniMapCamera", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            return (Camera)field.GetValue(important);
        }

        /// <summary>
        /// The birb behind the credits: the screen waits for a player skateboard, and window
        /// sounds play at its rider. It stays still (inactive); the title and levels get the
        /// real rider from their own part.
        /// </summary>
        static void PlainBirb()
        {
            // Returns early once Board is set, so a rider built earlier for this scene is neither
            // replaced nor duplicated.
            if (Board != null)
            {
                return;
            }
            GameObject birb = Build.Object("Birb");
            // The birb is deactivated before its components are added, so none of them receives
            // Awake, OnEnable or Update.
            birb.SetActive(false);
            Skater rider = Build.Component<Skater>("Rider", birb);
            // The same gateway is stored in the shared Board field and in ImportantStuff's
            // playerSkateboard.
            Board = birb.AddComponent<SkateboardGateway>().Set("rider", rider);
            ManagersObject.GetComponent<ImportantStuff>().Set("playerSkateboard", Board);
        }

        /// <summary>
        /// The canvas with UIManager, the event system, the FPS counter and the windows every
        /// scene shows; a level's popup is its tutorial popup.
        /// </summary>
        static void BuildUI(bool level = false)
        {
            // The event system comes first, so it takes a press before the menus react to it:
            // the press that opens a menu does not also click the item it selects.
            Build.Component<EventSystem>("EventSystem");
            // The ControlMapper is added to the same object as the RewiredManager that refers to
            // it.
            GameObject input = Build.Object("Rewired Input Manager");
            input.AddComponent<RewiredManager>().Set("controlMapper", input.AddComponent<ControlMapper>());
            // Ui with no parent places the canvas at the scene root through Build.Object.
            GameObject canvas = Ui("UI Canvas");
            UICanvas = canvas.AddComponent<Canvas>();
            // The FPS counter starts hidden. UIManager gets it through fpsCounterRef.
            TMP_Text fps = Text(canvas, "FPS Counter", "");
            fps.gameObject.SetActive(false);

            // Windows are added as successive children of the canvas, and Unity UI draws later
            // siblings on top. The three fade covers therefore sit over the menus added between
            // them. Their fade times are 1, 0.5 and 1 seconds.
            AddStudioSplashWindow(canvas);
            Cover<HideUntilPlayerPresentWindow>(canvas, "Hide Until Player Present", 1f);
            AddOptionsWindow(canvas);
            AddFirstTimeOptionsPopupWindow(canvas);
            AddInstructionsWindow(canvas);
            AddLevelSelectWindow(canvas);
            AddCreditsWindow(canvas);
            AddConfirmationWindow(canvas);
            // In a level this popup is the TutorialWindow. FinishUI later moves it to the canvas's
            // last child.
            AddPopupWindow(canvas, level);
            AddIndicateBusyWindow(canvas);
            Cover<HideTransitionWindow>(canvas, "Hide Transition", 0.5f);
            Cover<HideUntilLoadStartsWindow>(canvas, "Hide Until Load Starts", 1f);

            // UIManager is added after all the windows exist. Its windowsRef stays empty until
            // FinishUI fills it, and enableIfDemo stays empty. The Xbox One and Nintendo Switch
            // fields receive separate results from the same GamepadGlyphs call.
            UI = canvas.AddComponent<UIManager>()
                .Set("canvasRef", UICanvas)
                .Set("dialogBackgroundBW", NamedSprite("dialog_background_bw"))
                .Set("fpsCounterRef", fps)
                .Set("windowsRef", new BasicWindow[0])
                .Set("enableIfDemo", new GameObject[0])
                .Set("kbmSprites", KeyboardGlyphs())
                .Set("xboxOneSprites", GamepadGlyphs())
                .Set("nintendoSwitchSprites", GamepadGlyphs());
        }

        // ------------------------------------------------------------------ windows

        static void AddStudioSplashWindow(GameObject canvas)
        {
            // The backdrop is a plain Image child, with the splash images beside it under the
            // window.
            GameObject window = Ui("Studio Splash", canvas);
            Image backdrop = Ui("Backdrop", window).AddComponent<Image>();
            // The splash array holds one image, which SplashImage leaves inactive.
            Image[] splashes = { SplashImage(window, "splash") };
            Window<StudioSplashWindow>(window, false)
                .Set("backdropImage", backdrop)
                .Set("splashImages", splashes)
                .Set("soundPoint", window.transform);
        }

        /// <summary>
        /// The object takes the sprite's name. The image starts inactive and gets a blank sprite of
        /// that name.
        /// </summary>
        static Image SplashImage(GameObject window, string sprite)
        {
            Image image = Ui(sprite, window).AddComponent<Image>();
            image.sprite = NamedSprite(sprite);
            image.gameObject.SetActive(false);
            return image;
        }

        /// <summary>
        /// A full-screen fade: a backdrop image faded in or out over fadeTime seconds.
        /// </summary>
        static void Cover<T>(GameObject canvas, string name, float fadeTime) where T : BasicWindow
        {
            // Each cover is a non-exclusive window whose backdrop fills with opaque black. The
            // window reads the fade duration from backdropFadeTime.
            GameObject window = Ui(name, canvas);
            Image backdrop = Ui("Backdrop", window).AddComponent<Image>();
            // The backdrop is opaque black.
            backdrop.color = Color.black;
            Window<T>(window, false).Set("backdropImage", backdrop).Set("backdropFadeTime", fadeTime);
        }

        static void AddTitleWindow(GameObject canvas)
        {
            // The window is exclusive, set through Window, so opening it hides the other exclusive
            // windows.
            GameObject window = Ui("Title", canvas);
            // The logo's lettering shows only in the languages its font draws.
            Label(window, "Logo", "menu_name_title").gameObject.AddComponent<ForceTMPSubMeshesToTop>();
            // Buttons stays an empty scene object. TitleWindow gets it as menuButtonParent, while
            // the button and slider templates below have no parent and are built as prefabs.
            GameObject buttons = Ui("Buttons", window);
            GameObject tooltip = Tooltip(window);
            GameObject holiday = Ui("Holiday", window);
            GameObject holidayNote = Ui("Holiday Note", holiday);
            // Both holiday labels have a null term, so Label gives them null text and an empty
            // mTerm.
            Localize holidayText = Label(holidayNote, "Label", null);
            Localize holidayLevel = Label(holidayNote, "Level", null);
            // The note starts inactive. EnableAndSetTextForSpecificLevel holds it as enableThis
            // and writes into its label through setTextInto.
            holidayNote.SetActive(false);
            EnableAndSetTextForSpecificLevel holidayExplanation = holiday.AddComponent<EnableAndSetTextForSpecificLevel>()
                .Set("enableThis", holidayNote).Set("setTextInto", holidayText);
            // Besides buttons, the definitions include one language option, which OptionDef builds
            // with its default numbers.
            Window<TitleWindow>(window, true)
                .Set("menuButtonParent", buttons.transform)
                .Set("menuButton", ButtonItem("Menu Button").transform)
                .Set("menuTextSlider", SliderItem("Menu Text Slider").transform)
                .Set("tooltipRef", tooltip)
                .Set("holidayExplanation", holidayExplanation)
                .Set("holidayLevelName", holidayLevel)
                .Set("menuButtonDefs", new[]
                {
                    ButtonDef("menu_button_new_game", "NewGame"),
                    ButtonDef("menu_button_resume_game", "ResumeGame"),
                    ButtonDef("menu_button_level_select", "ShowLevelSelect"),
                    ButtonDef("menu_button_options", "ShowOptions"),
                    ButtonDef("menu_button_instructions", "ShowInstructions"),
                    ButtonDef("menu_button_mixtape", "ShowMixtape"),
                    ButtonDef("menu_button_customize_birb", "CustomizeBird"),
                    ButtonDef("menu_button_credits", "ShowCredits"),
                    OptionDef("language", MenuItemOptionTypes.Language),
                    ButtonDef("menu_button_quit_game", "QuitGame"),
                });
        }

        /// <summary>
        /// The pause menu's level name label starts with no term, because PauseWindow holds it as
        /// mainMenuLevelLoc.
        /// </summary>
        static void AddPauseWindow(GameObject canvas)
        {
            // With checkBox true, the pause button template carries a ToggleManualMenuItem and a
            // non-interactable check Toggle besides its Button.
            GameObject window = Ui("Pause", canvas);
            Localize levelName = Label(window, "Level Name", null);
            GameObject buttons = Ui("Buttons", window);
            GameObject tooltip = Tooltip(window);
            // Two definition lists are given, one for the main menu and one for mid-mission. The
            // mid-mission list drops level select, birb customizing, petting and the mixtape, and
            // adds restart mission.
            Window<PauseWindow>(window, true)
                .Set("tooltipRef", tooltip)
                .Set("mainMenuLevelLoc", levelName)
                .Set("mainMenuButton", ButtonItem("Menu Button", checkBox: true).transform)
                .Set("mainMenuButtonParent", buttons.transform)
                .Set("mainMenuButtonDefs", new[]
                {
                    ButtonDef("menu_button_resume", "ResumeGame"),
                    ButtonDef("menu_button_level_select", "ShowLevelSelect"),
                    ButtonDef("menu_button_customize_birb", "ShowCustomizeBirb"),
                    ButtonDef("menu_button_pet_the_birb", "ShowPetTheBirb"),
                    ButtonDef("menu_button_mixtape", "ShowMixtape"),
                    ButtonDef("menu_button_options", "ShowOptions"),
                    ButtonDef("menu_button_instructions", "ShowInstructions"),
                    ButtonDef("menu_button_quit_to_title", "QuitGame"),
                })
                .Set("midMissionButtonDefs", new[]
                {
                    ButtonDef("menu_button_resume", "ResumeGame"),
                    ButtonDef("menu_button_restart_mission", "RestartOrEndMission"),
                    ButtonDef("menu_button_options", "ShowOptions"),
                    ButtonDef("menu_button_instructions", "ShowInstructions"),
                    ButtonDef("menu_button_quit_to_title", "QuitGame"),
                });
        }

        /// <summary>
        /// Every item template below is built without a parent, so each is a prefab. Only the
        /// columns, tooltip and page buttons live in the scene.
        /// </summary>
        static void AddOptionsWindow(GameObject canvas)
        {
            // The left and right columns become optionsLeftParent and optionsRightParent. The prev
            // and next page buttons send PrevPage and NextPage to this window object.
            GameObject window = Ui("Options", canvas);
            Label(window, "Header", "menu_name_options");
            GameObject left = Ui("Left Column", window);
            GameObject right = Ui("Right Column", window);
            GameObject tooltip = Tooltip(window);
            GameObject prev = ButtonItem("Prev Page", window, "menu_button_prev_page", window, "PrevPage");
            GameObject next = ButtonItem("Next Page", window, "menu_button_next_page", window, "NextPage");
            // The definitions hold two Pagebreak entries with a null key, which split them into
            // three groups, and the "video" and "gameplay" spacers appear in both the first group
            // and the last. Field of view passes step 5, min 40, max 120 and digits 0. Base game
            // speed keeps the default max of 1, so by the parameter names it runs from 0.5 to 1 in
            // steps of 0.1.
            Window<OptionsWindow>(window, true)
                .Set("optionMenuToggle", ToggleItem("Option Toggle").transform)
                .Set("optionMenuButton", OptionButtonItem("Option Button", true).transform)
                .Set("optionMenuSlider", SliderItem("Option Slider").transform)
                .Set("optionMenuTextSlider", SliderItem("Option Text Slider").transform)
                .Set("optionMenuSpacer", OptionButtonItem("Option Spacer", false).transform)
                .Set("optionsLeftParent", left.transform)
                .Set("optionsRightParent", right.transform)
                .Set("tooltipRef", tooltip)
                .Set("prevPageBtnRef", prev)
                .Set("nextPageBtnRef", next)
                .Set("optionDefs", new[]
                {
                    OptionDef("audio", MenuItemOptionTypes.Spacer),
                    OptionDef("master_volume", MenuItemOptionTypes.Float),
                    OptionDef("music_volume", MenuItemOptionTypes.Float),
                    OptionDef("sounds_volume", MenuItemOptionTypes.Float),
                    OptionDef("enable_mission_music", MenuItemOptionTypes.Toggle),
                    OptionDef("video", MenuItemOptionTypes.Spacer),
                    OptionDef("vertical_sync", MenuItemOptionTypes.Toggle),
                    OptionDef("quality", MenuItemOptionTypes.Quality),
                    OptionDef("resolution", MenuItemOptionTypes.Resolution),
                    OptionDef("field_of_view", MenuItemOptionTypes.Float, 5f, 40f, 120f, 0f),
                    OptionDef("apply_gfx_changes", MenuItemOptionTypes.Button, msg: "ApplyGfxChanges"),
                    OptionDef("gameplay", MenuItemOptionTypes.Spacer),
                    OptionDef("balance_enabled", MenuItemOptionTypes.Toggle),
                    OptionDef("balance_difficulty", MenuItemOptionTypes.Float),
                    OptionDef("base_game_speed", MenuItemOptionTypes.Float, 0.1f, 0.5f),
                    OptionDef("invert_look_vert", MenuItemOptionTypes.Toggle),
                    OptionDef("look_sensitivity", MenuItemOptionTypes.Float, 0.1f, 0.1f, 2f),
                    OptionDef("rebind_keys", MenuItemOptionTypes.Button, msg: "RebindKeys"),
                    OptionDef("reset_options", MenuItemOptionTypes.Button, msg: "ResetOptions"),
                    OptionDef("reset_progress", MenuItemOptionTypes.Button, msg: "ResetProgress"),
                    OptionDef(null, MenuItemOptionTypes.Pagebreak),
                    OptionDef("accessibility", MenuItemOptionTypes.Spacer),
                    OptionDef("big_contextual_help", MenuItemOptionTypes.Toggle),
                    OptionDef("disable_contextual_help", MenuItemOptionTypes.Toggle),
                    OptionDef("big_dialog_text", MenuItemOptionTypes.Toggle),
                    OptionDef("high_contrast_dialog", MenuItemOptionTypes.Toggle),
                    OptionDef("disable_mission_timers", MenuItemOptionTypes.Toggle),
                    OptionDef("disable_ui", MenuItemOptionTypes.Toggle),
                    OptionDef("ollie_also_fliptricks", MenuItemOptionTypes.Toggle),
                    OptionDef("ollie_also_grinds", MenuItemOptionTypes.Toggle),
                    OptionDef(null, MenuItemOptionTypes.Pagebreak),
                    OptionDef("video", MenuItemOptionTypes.Spacer),
                    OptionDef("anti_aliasing", MenuItemOptionTypes.Toggle),
                    OptionDef("disable_dof", MenuItemOptionTypes.Toggle),
                    OptionDef("disable_vignette", MenuItemOptionTypes.Toggle),
                    OptionDef("gameplay", MenuItemOptionTypes.Spacer),
                    OptionDef("invert_look_horiz", MenuItemOptionTypes.Toggle),
                    OptionDef("borb_mode", MenuItemOptionTypes.Toggle),
                    OptionDef("drop_camera", MenuItemOptionTypes.Toggle),
                    OptionDef("drop_camera_fixed", MenuItemOptionTypes.Toggle),
                    OptionDef("dude_the_birb", MenuItemOptionTypes.Toggle),
                    OptionDef("happy_birds", MenuItemOptionTypes.Toggle),
                });
        }

        /// <summary>
        /// This uses the same templates as the options window, plus a blank spacer that is neither
        /// labelled nor selectable. All rows share one parent.
        /// </summary>
        static void AddFirstTimeOptionsPopupWindow(GameObject canvas)
        {
            // The closing "continue" row is a Button definition sending ResumeGame, placed after a
            // Spacer with a null key.
            GameObject window = Ui("First Time Options Popup", canvas);
            Label(window, "Header", "menu_name_first_time_options");
            GameObject rows = Ui("Options", window);
            GameObject tooltip = Tooltip(window);
            Window<FirstTimeOptionsPopupWindow>(window, true)
                .Set("optionMenuToggle", ToggleItem("Option Toggle").transform)
                .Set("optionMenuButton", OptionButtonItem("Option Button", true).transform)
                .Set("optionMenuSlider", SliderItem("Option Slider").transform)
                .Set("optionMenuTextSlider", SliderItem("Option Text Slider").transform)
                .Set("optionMenuSpacer", OptionButtonItem("Option Spacer", false).transform)
                .Set("optionMenuBlankSpacer", OptionButtonItem("Option Blank Spacer", false, false).transform)
                .Set("optionsParent", rows.transform)
                .Set("tooltipRef", tooltip)
                .Set("optionDefs", new[]
                {
                    OptionDef("balance_enabled", MenuItemOptionTypes.Toggle),
                    OptionDef("balance_difficulty", MenuItemOptionTypes.Float),
                    OptionDef("base_game_speed", MenuItemOptionTypes.Float, 0.1f, 0.5f),
                    OptionDef("holding_ollie_pushes", MenuItemOptionTypes.Toggle),
                    OptionDef(null, MenuItemOptionTypes.Spacer),
                    OptionDef("continue", MenuItemOptionTypes.Button, msg: "ResumeGame"),
                });
        }

        /// <summary>
        /// Pages are built in a loop. Page i gets the name "Page i+1" and the term
        /// "instructions_page_" + (i+1), so the three pages are Page 1 to Page 3.
        /// </summary>
        static void AddInstructionsWindow(GameObject canvas)
        {
            GameObject window = Ui("Instructions", canvas);
            Label(window, "Header", "menu_name_instructions");
            // The array length alone sets how many pages are built and handed to instructionPages.
            var pages = new GameObject[3];
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i] = Ui("Page " + (i + 1), window);
                Label(pages[i], "Text", "instructions_page_" + (i + 1));
            }
            GameObject prev = ButtonItem("Prev Page", window, "menu_button_prev_page", window, "PrevPage");
            GameObject next = ButtonItem("Next Page", window, "menu_button_next_page", window, "NextPage");
            Window<InstructionsWindow>(window, true)
                .Set("instructionPages", pages)
                .Set("prevPageBtnRef", prev)
                .Set("nextPageBtnRef", next);
        }

        /// <summary>
        /// Each level term is "level_name_" plus the scene name, spaces included, in the same order
        /// as the Levels array.
        /// </summary>
        static void AddLevelSelectWindow(GameObject canvas)
        {
            GameObject window = Ui("Level Select", canvas);
            Label(window, "Header", "menu_name_level_select");
            GameObject buttons = Ui("Buttons", window);
            GameObject tooltip = Tooltip(window);
            LevelSelectWindow levelSelect = Window<LevelSelectWindow>(window, true)
                .Set("levelSelectButton", ButtonItem("Level Button").transform)
                .Set("levelSelectButtonParent", buttons.transform)
                .Set("tooltipRef", tooltip)
                .Set("levelSelectButtonDefs", new[]
                {
                    ButtonDef("level_name_bedroom 1", "LoadBedroom1"),
                    ButtonDef("level_name_rooftop", "LoadRooftop"),
                    ButtonDef("level_name_office", "LoadOffice"),
                    ButtonDef("level_name_server room", "LoadServerRoom"),
                    ButtonDef("level_name_bedroom 2", "LoadBedroom2"),
                });
            // Each count needs two fields on the window, named from the part. For "tapesFound",
            // for example, the code sets tapesFoundLabel to the row's transform, tapesFoundTxt to
            // its Count text, and gives the row the label term level_select_tapesFound.
            foreach (string part in new[] { "missionComplete", "tapesFound", "clothesFound", "decksFound", "wheelSetsFound" })
            {
                GameObject label = Ui(part, window);
                Label(label, "Label", "level_select_" + part);
                levelSelect.Set(part + "Label", label.transform).Set(part + "Txt", Text(label, "Count", ""));
            }
        }

        /// <summary>
        /// The skip row holds the hold-to-skip label and the progress bar Image, and the window
        /// gets both through skipDisplay and skipProgressBar.
        /// </summary>
        static void AddCreditsWindow(GameObject canvas)
        {
            GameObject window = Ui("Credits", canvas);
            GameObject blocks = Ui("Credits Blocks", window);
            GameObject skip = Ui("Skip", window);
            Label(skip, "Label", "credits_hold_to_skip");
            Image bar = Ui("Bar", skip).AddComponent<Image>();
            bar.sprite = NamedSprite("skip_bar");
            // The triple credit is built before the window so its two extra column texts exist
            // before it is handed over. Because CreditBlock makes a prefab, Node makes those
            // columns prefab children as well.
            GameObject triple = CreditBlock("Triple Text Stack Credit", false);
            Text(triple, "Column 1", "");
            Text(triple, "Column 2", "");
            // Each credit field takes the DriftUpCanvasThenDestroy component of its block rather
            // than the GameObject. Only the localized credit carries a Localize component.
            Window<CreditsWindow>(window, true)
                .Set("creditsParent", blocks.transform)
                .Set("skipDisplay", skip.transform)
                .Set("skipProgressBar", bar)
                .Set("localizedCreditPrefab", CreditBlock("Localized Credit", true).GetComponent<DriftUpCanvasThenDestroy>())
                .Set("headerCreditPrefab", CreditBlock("Header Credit", false).GetComponent<DriftUpCanvasThenDestroy>())
                .Set("textStackCreditPrefab", CreditBlock("Text Stack Credit", false).GetComponent<DriftUpCanvasThenDestroy>())
                .Set("tripleTextStackCreditPrefab", triple.GetComponent<DriftUpCanvasThenDestroy>())
                .Set("creditsBlocks", CreditsBlocks());
        }

        /// <summary>
        /// Built with no parent, so every credit block is a prefab. It carries a TextMeshProUGUI, a
        /// Localize only when localized is true, and always a DriftUpCanvasThenDestroy.
        /// </summary>
        static GameObject CreditBlock(string name, bool localized)
        {
            GameObject block = Node(name, null);
            block.AddComponent<TextMeshProUGUI>();
            if (localized)
            {
                block.AddComponent<Localize>();
            }
            block.AddComponent<DriftUpCanvasThenDestroy>();
            return block;
        }

        /// <summary>
        /// The header and body texts start empty for ConfirmationWindow to fill.
        /// </summary>
        static void AddConfirmationWindow(GameObject canvas)
        {
            GameObject window = Ui("Confirmation", canvas);
            TMP_Text header = Text(window, "Header", ""), body = Text(window, "Body", "");
            // The confirm button sits 100 units left of the window's centre and cancel 100 units
            // right of it.
            Button confirm = ClickingButton(window, "Confirm", -100f), cancel = ClickingButton(window, "Cancel", 100f);
            // Confirm is the initial selection. The Localize components on the two button labels
            // are handed over as confirmLoc and cancelLoc.
            ConfirmationWindow confirmation = Window<ConfirmationWindow>(window, true)
                .Set("initialSelection", confirm.gameObject)
                .Set("headerTxt", header)
                .Set("bodyTxt", body)
                .Set("confirmLoc", Label(confirm.gameObject, "Label", "menu_button_confirm"))
                .Set("cancelLoc", Label(cancel.gameObject, "Label", "menu_button_cancel"));
            // The click listeners are added only after the window component exists, because they
            // point at its ConfirmPopup and CancelPopup methods.
            confirm.onClick.AddPersistentListener(confirmation.ConfirmPopup);
            cancel.onClick.AddPersistentListener(confirmation.CancelPopup);
        }

        /// <summary>
        /// A button that is no menu item: it grows and shows its marker while selected.
        /// </summary>
        static Button ClickingButton(GameObject parent, string name, float x)
        {
            // Built with Ui, so the button is always a scene object, never a prefab.
            GameObject item = Ui(name, parent);
            item.transform.localPosition = new Vector3(x, 0f, 0f);
            // The selection marker starts inactive and is handed to SimpleClickingButton as
            // selectionIndicator. scaleOnSelect is 1.1.
            GameObject marker = Node("Selected", item);
            marker.SetActive(false);
            Button button = item.AddComponent<Button>();
            item.AddComponent<SimpleClickingButton>()
                .Set("selectionIndicator", marker)
                .Set("ourSelectable", button)
                .Set("scaleOnSelect", 1.1f);
            return button;
        }

        /// <summary>
        /// The popup UIManager shows its messages in; in a level it is the tutorial popup, which
        /// Submit or Cancel also closes.
        /// </summary>
        static void AddPopupWindow(GameObject canvas, bool tutorial)
        {
            GameObject window = Ui("Popup", canvas);
            // Window<TutorialWindow> is stored as a PopupWindow, so both branches get the same
            // messageTxt field set.
            PopupWindow popup = tutorial ? Window<TutorialWindow>(window, false) : Window<PopupWindow>(window, false);
            popup.Set("messageTxt", Text(window, "Message", ""));
        }

        static void AddIndicateBusyWindow(GameObject canvas)
        {
            // A non-exclusive window with one label on the term menu_saving.
            GameObject window = Ui("Indicate Busy", canvas);
            Label(window, "Label", "menu_saving");
            Window<IndicateBusyWindow>(window, false);
        }

        /// <summary>
        /// Adds the window component once its children are there: exclusive windows hide each
        /// other.
        /// </summary>
        static T Window<T>(GameObject window, bool exclusive) where T : BasicWindow
        {
            // Sets exclusiveWindow and returns the component typed as T, so callers can keep
            // chaining Set calls on the specific window.
            return window.AddComponent<T>().Set("exclusiveWindow", exclusive);
        }

        // ------------------------------------------------------------------ menu item templates

        /// <summary>
        /// A menu button (prefab): a Button clicking a TextButtonMenuItem that sends clickMsg to
        /// clickTarget; a localized label (or none) and a selection marker; with a check box, a
        /// ToggleManualMenuItem (the item's text item) passes the item's key on to the button.
        /// </summary>
        static GameObject ButtonItem(string name, GameObject parent = null, string term = null, GameObject clickTarget = null,
            string clickMsg = null, bool labelled = true, bool selectable = true, bool checkBox = false)
        {
            // Whether the item becomes a prefab depends on Node: with no parent, or a parent that
            // is a prefab, it is one.
            GameObject item = Node(name, parent);
            // An unlabelled item gets an empty localizedTexts array rather than null.
            Localize[] labels = labelled ? new[] { Label(item, "Label", term) } : new Localize[0];
            GameObject marker = Node("Selected", item);
            if (checkBox)
            {
                // The check Toggle is not interactable, so clicking cannot flip it.
                // ToggleManualMenuItem holds it as toggleRef.
                Toggle check = Node("Check", item).AddComponent<Toggle>();
                check.interactable = false;
                item.AddComponent<ToggleManualMenuItem>().Set("toggleRef", check).Set("buttonMenuItemRef", item);
            }
            // The key and click target are stored even when they are null, as they are for
            // templates and the slider's arrows.
            TextButtonMenuItem button = item.AddComponent<TextButtonMenuItem>()
                .Set("localizedTexts", labels)
                .Set("selectionIndicator", marker)
                .Set("scaleOnSelect", 1.1f)
                .Set("buttonLabelKey", term)
                .Set("clickTarget", clickTarget)
                .Set("clickMsg", clickMsg);
            // An item that is not selectable gets no Button, and its ourSelectable stays unset.
            // ToggleItem and MixtapeToggleItem then set it to their own Toggle.
            if (selectable)
            {
                Button clicker = item.AddComponent<Button>();
                // Adding the listener persistently keeps the click wired to ButtonClicked in the
                // built object.
                clicker.onClick.AddPersistentListener(button.ButtonClicked);
                button.Set("ourSelectable", clicker);
            }
            return item;
        }

        /// <summary>
        /// A boolean option: a Toggle on the button item; changing it saves the option.
        /// </summary>
        static GameObject ToggleItem(string name)
        {
            // selectable is false, so no Button is added and the Toggle added next can serve as
            // the item's selectable.
            GameObject item = ButtonItem(name, selectable: false);
            Toggle toggle = item.AddComponent<Toggle>();
            item.GetComponent<TextButtonMenuItem>().Set("ourSelectable", toggle);
            ToggleOptionMenuItem option = item.AddComponent<ToggleOptionMenuItem>()
                .Set("toggleRef", toggle)
                .Set("buttonMenuItemRef", item);
            // The Toggle's value change calls the option's ToggleValueChanged.
            toggle.onValueChanged.AddPersistentListener(option.ToggleValueChanged);
            return item;
        }

        /// <summary>
        /// A stepped option: "&lt;" and "&gt;" buttons either side of the value.
        /// </summary>
        static GameObject SliderItem(string name)
        {
            // The row has no parent, so it is a prefab, and Node makes its arrows and value text
            // prefab children.
            GameObject item = Node(name, null);
            // Both arrows send their message to the row object itself. "<" is labelled, with a
            // null term. ">" passes false for labelled, so it has no label.
            GameObject down = ButtonItem("Down", item, null, item, "SliderValueDown");
            Text(down, "Arrow", "<");
            TMP_Text value = Text(item, "Value", "");
            GameObject up = ButtonItem("Up", item, null, item, "SliderValueUp", false);
            Text(up, "Arrow", ">");
            // GetComponent<Selectable> finds the Button that ButtonItem added, since both arrows
            // are selectable.
            Selectable downButton = down.GetComponent<Selectable>(), upButton = up.GetComponent<Selectable>();
            // Left and right are set explicitly between the two arrows. Every other direction
            // stays automatic.
            downButton.navigation = new Navigation { mode = Navigation.Mode.Automatic, selectOnRight = upButton };
            upButton.navigation = new Navigation { mode = Navigation.Mode.Automatic, selectOnLeft = downButton };
            // ">" has no label: selecting it also marks "<", which holds the row's label.
            up.AddComponent<ButtonMenuItem_SelectEcho>().Set("selectEchoTo", down).Set("ourButton", (Button)upButton);
            // The slider item holds the value text and both arrow items. Neither arrow sets a
            // term, so the row's text comes from elsewhere.
            item.AddComponent<SliderOptionMenuItem>()
                .Set("textRef", value)
                .Set("leftButtonMenuItemRef", down)
                .Set("rightButtonMenuItemRef", up);
            return item;
        }

        /// <summary>
        /// An option button (clickable) or a spacer (a heading, or blank).
        /// </summary>
        static GameObject OptionButtonItem(string name, bool selectable, bool labelled = true)
        {
            // With selectable false the item has no Button and serves as a spacer. labelled false
            // also drops its label, which makes the blank spacer.
            GameObject item = ButtonItem(name, labelled: labelled, selectable: selectable);
            item.AddComponent<ButtonOptionMenuItem>().Set("buttonMenuItemRef", item);
            return item;
        }

        /// <summary>
        /// The tooltip is a scene object whose single label starts with no term.
        /// </summary>
        static GameObject Tooltip(GameObject window)
        {
            GameObject tooltip = Ui("Tooltip", window);
            tooltip.AddComponent<TextMenuItem>().Set("localizedTexts", new[] { Label(tooltip, "Label", null) });
            return tooltip;
        }

        /// <summary>
        /// Builds a plain button definition with only its key and message set.
        /// </summary>
        static MenuItemDef ButtonDef(string key, string msg)
        {
            return new MenuItemDef { stringKey = key, itemType = MenuItemTypes.Button, buttonMsg = msg };
        }

        /// <summary>
        /// The defaults are step 0.1, min 0, max 1 and digits 1, so a bare Float option runs 0.0 to
        /// 1.0 in tenths. min is stored as offsetFloat.
        /// </summary>
        static MenuItemDef OptionDef(string key, MenuItemOptionTypes type, float step = 0.1f, float min = 0f, float max = 1f,
            float digits = 1f, string msg = null)
        {
            return new MenuItemDef
            {
                stringKey = key, itemType = MenuItemTypes.Option, optionType = type, buttonMsg = msg,
                stepFloat = step, offsetFloat = min, maxFloat = max, digitsFloat = digits,
            };
        }

        // ------------------------------------------------------------------ plain pieces

        /// <summary>
        /// A UI object: in the scene, or a prefab when its parent is one (or it has none and is
        /// a template).
        /// </summary>
        static GameObject Node(string name, GameObject parent)
        {
            // A null parent, or a parent whose scene name is null, goes through Engine.NewPrefab;
            // otherwise a plain GameObject is made. For example, SliderItem's row has no parent
            // and is a prefab, and its "Down" child, whose parent's scene name is null, is a
            // prefab too.
            GameObject made = parent == null || parent.scene.name == null ? Engine.NewPrefab(name) : new GameObject(name);
            // Every node gets a RectTransform so it lays out as UI.
            made.AddComponent<RectTransform>();
            if (parent != null)
            {
                // SetParent with worldPositionStays false keeps the child's local values, so it
                // sits relative to its parent.
                made.transform.SetParent(parent.transform, false);
            }
            return made;
        }

        /// <summary>
        /// A UI object in the scene.
        /// </summary>
        static GameObject Ui(string name, GameObject parent = null)
        {
            // Unlike Node, a missing parent does not make a prefab here. The object always comes
            // from Build.Object.
            GameObject made = Build.Object(name, parent);
            made.AddComponent<RectTransform>();
            return made;
        }

        static TMP_Text Text(GameObject parent, string name, string text)
        {
            // Node decides whether the text is a scene object or part of a prefab, from its
            // parent.
            TMP_Text made = Node(name, parent).AddComponent<TextMeshProUGUI>();
            made.text = text;
            return made;
        }

        /// <summary>
        /// A text that shows its term (translated when a translation is loaded).
        /// </summary>
        static Localize Label(GameObject parent, string name, string term)
        {
            // The text starts as the raw term. A null term leaves the text null and stores an
            // empty string in mTerm.
            TMP_Text text = Text(parent, name, term);
            return text.gameObject.AddComponent<Localize>().Set("mTerm", term ?? "");
        }

        static Sprite NamedSprite(string name)
        {
            // Each call returns a new blank sprite carrying only the name, so two calls with one
            // name give two different sprites.
            return new Sprite { name = name };
        }
    }
}
