/*
 * Runs the game's UI as a single scene instance reached through static methods. On Start it
 * indexes button-glyph sprites by name and registers every serialized window, expanding window
 * groups into their sub-windows and caching typed references. Each Update polls Rewired player 0
 * for title, pause, track and cheat input, forwards input to shown windows and advances every
 * window that is not hidden. It then sets the cursor lock and swaps the gameplay and
 * pause-secondary window groups as play becomes obstructed or free, and it shows or hides the
 * mission offer from the nearest mission giver. Outside code opens windows through the Show
 * methods, which check CanWindowBeShown and usually hide exclusive windows before showing their
 * own.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Skatebirb.Gameplay;
using Skatebirb.Menus;
using ReflexCLI.Attributes;
using System;
using UnityEngine.SceneManagement;
using Skatebirb.Util;
using Rewired;

namespace Skatebirb.Managers
{
	[ConsoleCommandClassCustomizer("UI")]
	public class UIManager : MonoBehaviour
	{
		// Singleton
		private static UIManager singleton;

		// Window References
		[HeaderAttribute("References")]
		[SerializeField] protected Canvas canvasRef;
		/// <summary>
		/// Exposed to other code through the static DialogBackgroundBW property.
		/// </summary>
		[SerializeField] protected Sprite dialogBackgroundBW;
		/// <summary>
		/// Update reads this text every frame to show or hide the counter, so it has to be assigned
		/// in the scene.
		/// </summary>
		[SerializeField] protected TMP_Text fpsCounterRef;

		// FPS Display
		private const float FPSRefreshRate = 1f;
		/// <summary>
		/// Unscaled time at which the FPS text next refreshes; it starts at 0, so the first frame
		/// after enabling refreshes at once.
		/// </summary>
		private float fpsDisplayTimer;
		/// <summary>
		/// Flipped by the DisplayFPS console command and read by Update.
		/// </summary>
		private bool isShowingFPS;

		// Windows
		[HeaderAttribute("Windows")]
		[SerializeField] protected BasicWindow[] windowsRef;
		[SerializeField] protected GameObject[] enableIfDemo;
		/// <summary>
		/// Rewired player 0, fetched lazily by ValidateReferences; Update does nothing until it is
		/// set.
		/// </summary>
		private Player playerInput;

		// Input Sprites
		[Tooltip("The sprites we use to indicate input bindings (for KBM)")]
		[SerializeField][HeaderAttribute("Button Glyphs")] protected Sprite[] kbmSprites;
		[Tooltip("The sprites we use to indicate input bindings (for Xbox One)")]
		[SerializeField] protected Sprite[] xboxOneSprites;
		[Tooltip("The sprites we use to indicate input bindings (for Nintendo Switch)")]
		[SerializeField] protected Sprite[] nintendoSwitchSprites;
		/// <summary>
		/// Filled in Start from the sprite arrays, keyed by each sprite's asset name, and read by
		/// GetInputSpriteByName.
		/// </summary>
		protected Dictionary<string, Sprite> kbmSpritesByName = new Dictionary<string, Sprite>();
		protected Dictionary<string, Sprite> xboxOneSpritesByName = new Dictionary<string, Sprite>();
		protected Dictionary<string, Sprite> nintendoSwitchSpritesByName = new Dictionary<string, Sprite>();

		// Various Dev Toggles
		[HeaderAttribute("Dev Toggles")]
		[Tooltip("Use this to disable slow-mo on escape-screen")]
		public bool disablePause;
		[Tooltip("Use this to disable the escape menu showing up at all")]
		public bool disableEscapeWindow;

		// UI
		protected TitleWindow titleWindow;
		protected PauseWindow pauseWindow;
		protected PopupWindow popupWindow;
		protected CelebrationWindow celebrationWindow;
		protected NowPlayingWindow nowPlayingWindow;
		protected ConfirmationWindow confirmationWindow;
		protected MissionOfferWindow missionOfferWindow;

		// Secondary Pause Stuff
		protected InstructionsWindow instructionsWindow;
		protected OptionsWindow optionsWindow;
		protected FirstTimeOptionsPopupWindow firstTimeOptionsPopupWindow;
		protected LevelSelectWindow levelSelectWindow;
		protected CreateABirbWindow createABirbWindow;
		protected PetTheBirbWindow petTheBirbWindow;
		protected MixtapeWindow mixtapeWindow;
		protected CheatWindow cheatWindow;

		// Credits
		protected CreditsWindow creditsWindow;

		// Splash
		private static bool hasShownSplashWindow;
		protected ComboScoreWindow comboScoreWindow;
		protected TotalScoreWindow totalScoreWindow;
		protected IndicateBusyWindow indicateBusyWindow;
		protected HideUntilLoadStartsWindow hideUntilLoadStartsWindow;
		protected HideTransitionWindow hideTransitionWindow;
		protected HideUntilPlayerPresentWindow hideUntilPlayerPresentWindow;
		protected StudioSplashWindow studioSplashWindow;

		// UI status
		protected bool inUIMode = true;

		/// <summary>
		/// Group names compared against each BasicWindow.WindowGroup; the gameplay and mission
		/// offer groups are swapped against each other when an offer shows or hides.
		/// </summary>
		private const string WindowGroup_Gameplay = "gameplay";
		private const string WindowGroup_MissionOffer = "mission offer";
		private const string WindowGroup_PauseSecondaries = "pause secondaries";

		/// <summary>
		/// Level time of the last frame a mission giver was in range. Starting far negative means
		/// an offer that is showing with no recent giver is hidden at the first check.
		/// </summary>
		private float lastTimeNearMission = -100f;
		private MissionGiver missionGiverOffering;
		/// <summary>
		/// Seconds an offer stays up after the player leaves range. With 1, a giver last seen at
		/// 12.0 s is hidden once level time passes 13.0 s.
		/// </summary>
		[SerializeField] protected float missionOfferTimeout = 1f;
		/// <summary>
		/// Set by ToggleMissionVisibility. While true, ShowMissionOfferWindow refuses both to show
		/// and to hide the offer.
		/// </summary>
		protected bool temporarilyHideMissions;
		/// <summary>
		/// Set by OnApplicationFocus when the application loses focus.
		/// </summary>
		protected bool forceEscapeMenu;

		// Confirmation localization IDs
		private const string Confirmation_Confirm = "menu_button_confirm";
		private const string Confirmation_Cancel = "menu_button_cancel";
		private const string Confirmation_Accept = "menu_button_accept";
		private const string Confirmation_Revert = "menu_button_revert";
		private const string Confirmation_ResetProgress_Header = "menu_name_reset_progress";
		private const string Confirmation_ResetProgress_Body = "menu_body_reset_progress";
		private const string Confirmation_RetryMission_Header = "menu_name_retry_mission";
		private const string Confirmation_RetryMission_Body = "menu_body_retry_mission";
		private const string Confirmation_RetryMission_Confirm = "menu_button_retry_mission";
		private const string Confirmation_QuitToTitle_Header = "menu_name_quit_to_title";
		private const string Confirmation_QuitToTitle_Body = "menu_body_quit_to_title";
		private const string Confirmation_ConfirmChanges_Header = "menu_name_confirm_changes";
		private const string Confirmation_ConfirmChanges_Body = "menu_body_confirm_changes";
		/// <summary>
		/// Seconds passed to the confirmation window's countdown by ShowConfirmGfxChangesWindow.
		/// </summary>
		private const float ConfirmGfxCountdownTime = 15f;

		/// <summary>
		/// Both static accessors return null until an instance has run Awake.
		/// </summary>
		public static Canvas OurCanvas
		{ get
			{
				if (singleton == null) {
					return null;
				}

				return singleton.canvasRef;
			}
		}
		public static Sprite DialogBackgroundBW
		{ get
			{
				if (singleton == null) {
					return null;
				}

				return singleton.dialogBackgroundBW;
			}
		}

		/// <summary>
		/// Toggles the FPS counter from the console. It reads singleton without a null check, so it
		/// needs a UIManager in the scene.
		/// </summary>
		[ConsoleCommand()]
		public static void DisplayFPS()
		{
			singleton.isShowingFPS = !singleton.isShowingFPS;
		}

		/// <summary>
		/// Looks up a glyph by exact sprite name in the dictionary for the given device type. It
		/// returns null when there is no instance, when the name is empty, when the name is missing
		/// from that set, or for Invalid and NumTypes, which match no branch and leave tmpSprite
		/// null.
		/// </summary>
		public static Sprite GetInputSpriteByName(string spriteName, ButtonIconTypes type)
		{
			if (singleton == null) {
				return null;
			}

			if (string.IsNullOrEmpty(spriteName)) {
				return null;
			}

			Sprite tmpSprite = null;
			if (type == ButtonIconTypes.KBM) {
				if (!singleton.kbmSpritesByName.TryGetValue(spriteName, out tmpSprite)) {
					return null;
				}
			}
			else if (type == ButtonIconTypes.XboxOne) {
				if (!singleton.xboxOneSpritesByName.TryGetValue(spriteName, out tmpSprite)) {
					return null;
				}
			}
			else if (type == ButtonIconTypes.NintendoSwitch) {
				if (!singleton.nintendoSwitchSpritesByName.TryGetValue(spriteName, out tmpSprite)) {
					return null;
				}
			}

			return tmpSprite;
		}

		/// <summary>
		/// True while something other than normal play holds input: a mission cutscene, the Rewired
		/// console or control mapper, the ReflexCLI console, the studio splash or credits window
		/// while showing or shown, or any active window marked ExclusiveWindow. Update uses this to
		/// gate pause and title input, to pick the track-change binding and to switch between UI
		/// mode and play.
		/// </summary>
		public static bool IsGameplayObstructed()
		{
			if (singleton == null) {
				return false;
			}

			if (MissionManager.MissionCutsceneActive) {
				return true;
			}

			if (RewiredManager.IsConsoleOpen) {
				return true;
			}

			if (RewiredManager.IsControlMapperOpen) {
				return true;
			}

			if (ReflexCLI.User.ConsoleStatus.IsConsoleOpen()) {
				return true;
			}

			if (IsWindowBeingShown(singleton.studioSplashWindow)) {
				return true;
			}

			if (IsWindowBeingShown(singleton.creditsWindow)) {
				return true;
			}

			// windowsRef includes the sub-windows appended by RegisterWindow, so group members are
			// checked too.
			foreach (BasicWindow iterWindow in singleton.windowsRef) {
				if (iterWindow.IsActive && iterWindow.ExclusiveWindow) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Uses the same console checks as IsGameplayObstructed, but a mission cutscene, the splash
		/// and the credits do not cause blur here.
		/// </summary>
		public static bool ShouldBlurBehindUI()
		{
			if (singleton == null) {
				return false;
			}

			if (RewiredManager.IsConsoleOpen) {
				return true;
			}

			if (RewiredManager.IsControlMapperOpen) {
				return true;
			}

			if (ReflexCLI.User.ConsoleStatus.IsConsoleOpen()) {
				return true;
			}

			// These windows return false before the exclusive-window scan, so they do not blur the
			// background even when exclusive, unless a console or the control mapper is open.
			if (singleton.createABirbWindow.IsActive) {
				return false;
			}
			if (singleton.petTheBirbWindow.IsActive) {
				return false;
			}
			if (singleton.creditsWindow.IsActive) {
				return false;
			}

			foreach (BasicWindow iterWindow in singleton.windowsRef) {
				if (iterWindow.IsActive && iterWindow.ExclusiveWindow) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// With no argument, this is true whenever the offer window is active. With a mission name,
		/// it is true only if the active offer belongs to the giver in missionGiverOffering with
		/// that MissionName.
		/// </summary>
		public static bool IsShowingMissionOffer(string specificMission = null)
		{
			if (singleton == null) {
				return false;
			}

			if (singleton.missionOfferWindow != null) {
				if (singleton.missionOfferWindow.IsActive) {
					if (string.IsNullOrEmpty(specificMission)) {
						return true;
					}
					else if (singleton.missionGiverOffering != null) {
						if (specificMission == singleton.missionGiverOffering.MissionName) {
							return true;
						}
					}
				}
			}

			return false;
		}

		public static bool IsShowingTitleWindow()
		{
			if (singleton == null) {
				return false;
			}

			if (singleton.titleWindow != null) {
				if (singleton.titleWindow.IsActive) {
					return true;
				}
			}

			return false;
		}

		public static bool IsShowingPauseWindow()
		{
			if (singleton == null) {
				return false;
			}

			if (singleton.pauseWindow != null) {
				if (singleton.pauseWindow.IsActive) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// True when any of the options, level select, mixtape or instructions windows is active.
		/// </summary>
		public static bool IsShowingTwoPagePauseWindow()
		{
			if (singleton == null) {
				return false;
			}

			if (singleton.optionsWindow != null) {
				if (singleton.optionsWindow.IsActive) {
					return true;
				}
			}

			if (singleton.levelSelectWindow != null) {
				if (singleton.levelSelectWindow.IsActive) {
					return true;
				}
			}

			if (singleton.mixtapeWindow != null) {
				if (singleton.mixtapeWindow.IsActive) {
					return true;
				}
			}

			if (singleton.instructionsWindow != null) {
				if (singleton.instructionsWindow.IsActive) {
					return true;
				}
			}

			return false;
		}

		public static bool IsShowingCreateABirb()
		{
			if (singleton == null) {
				return false;
			}

			if (singleton.createABirbWindow == null) {
				return false;
			}

			if (singleton.createABirbWindow != null) {
				if (singleton.createABirbWindow.IsActive) {
					return true;
				}
			}

			return false;
		}

		public static bool IsShowingPetTheBirb()
		{
			if (singleton == null) {
				return false;
			}

			if (singleton.petTheBirbWindow == null) {
				return false;
			}

			if (singleton.petTheBirbWindow != null) {
				if (singleton.petTheBirbWindow.IsActive) {
					return true;
				}
			}

			return false;
		}

		public static bool IsShowingFirstTimeOptionsPopup()
		{
			if (singleton == null) {
				return false;
			}

			if (singleton.firstTimeOptionsPopupWindow == null) {
				return false;
			}

			if (singleton.firstTimeOptionsPopupWindow != null) {
				if (singleton.firstTimeOptionsPopupWindow.IsActive) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Both the transition fade and the hide-until-load-starts cover count as a fade.
		/// </summary>
		public static bool IsShowingFade()
		{
			if (singleton == null) {
				return false;
			}

			if (singleton.hideTransitionWindow != null) {
				if (singleton.hideTransitionWindow.IsActive) {
					return true;
				}
			}

			if (singleton.hideUntilLoadStartsWindow != null) {
				if (singleton.hideUntilLoadStartsWindow.IsActive) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// These read this frame's button-down state from the Rewired player; playerInput stays
		/// null until Update's first successful ValidateReferences.
		/// </summary>
		public static bool WasSubmitButtonPressed()
		{
			if (singleton == null) {
				return false;
			}

			return singleton.playerInput.GetButtonDown(UIButtons.UISubmit);
		}

		public static bool WasCancelButtonPressed()
		{
			if (singleton == null) {
				return false;
			}

			return singleton.playerInput.GetButtonDown(UIButtons.UICancel);
		}

		public static bool WasGrindButtonPressed()
		{
			if (singleton == null) {
				return false;
			}

			// Grind is a gameplay action name, unlike the UIButtons constants used by the other
			// two methods.
			return singleton.playerInput.GetButtonDown("Grind");
		}

		/// <summary>
		/// Fetches Rewired player 0 on demand, since ReInput.players can be unavailable on early
		/// frames. It returns false until a player is held, and Update skips its whole body while
		/// false.
		/// </summary>
		private bool ValidateReferences()
		{
			if (playerInput == null) {
				if (ReInput.players != null) {
					playerInput = ReInput.players.GetPlayer(0);
				}
			}

			if (this.playerInput == null) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Selects which glyph dictionary GetInputSpriteByName reads; Invalid and NumTypes have no
		/// dictionary.
		/// </summary>
		public enum ButtonIconTypes
		{
			Invalid = 0,
			KBM,
			XboxOne,
			NintendoSwitch,

			NumTypes
		}

		// Unity functions
		private void Awake()
		{
			// A second instance logs an error and then replaces the first, so the most recent
			// Awake owns the static accessors.
			if (singleton != null) {
				Debug.LogError("You have multiple UIManagers in the scene. Knock that crap off, or shit gunna get weird.");
			}
			singleton = this;
		}

		// Unity functions
		private void Start()
		{
			// Cache the input sprites for the corrent system
			if (kbmSprites != null && kbmSprites.Length > 0) {
				for (int i = 0; i < kbmSprites.Length; i++) {
					if (kbmSprites[i] == null) {
						continue;
					}

					// Sprite names must be unique within each array. Dictionary.Add throws on a
					// repeated key, which would stop Start before the remaining sprites and all
					// windows are registered.
					kbmSpritesByName.Add(kbmSprites[i].name, kbmSprites[i]);
				}
			}
			if (xboxOneSprites != null && xboxOneSprites.Length > 0) {
				for (int i = 0; i < xboxOneSprites.Length; i++) {
					if (xboxOneSprites[i] == null) {
						continue;
					}

					xboxOneSpritesByName.Add(xboxOneSprites[i].name, xboxOneSprites[i]);
				}
			}
			if (nintendoSwitchSprites != null && nintendoSwitchSprites.Length > 0) {
				for (int i = 0; i < nintendoSwitchSprites.Length; i++) {
					if (nintendoSwitchSprites[i] == null) {
						continue;
					}

					nintendoSwitchSpritesByName.Add(nintendoSwitchSprites[i].name, nintendoSwitchSprites[i]);
				}
			}

			// Regsiter all resulting windows
			for (int i = 0; i < windowsRef.Length; i++) {
				// The loop bound re-reads windowsRef.Length. Sub-windows appended by a group
				// registration are therefore registered individually later in this same loop, and
				// nested groups expand as well.
				RegisterWindow(windowsRef[i]);
			}
		}

		// Unity functions
		private void Update()
		{
			if (!ValidateReferences()) {
				return;
			}



		#region Inputs
			// Find out how much time has elapsed since last frame
			float deltaTime = Mathf.Min(Time.unscaledDeltaTime, (1f / 30f));

			// The deltaTime above is unscaled, so windows animate regardless of Time.timeScale. It
			// is also capped at 1/30 s, so a 0.1 s hitch advances windows by only about 0.033 s.
			// Input handling is skipped while a load is in progress, but the window updates below
			// still run.
			if (!LoadingManager.IsLoading) {
				// Check for title menu
				if (Util.ImportantStuff.GetCurLevel() == ImportantStuff.GameLevels.title) {
					// On the title level any key opens the title window unless something obstructs
					// play. If the studio splash is what obstructs play, the key skips the splash
					// instead.
					if (RewiredManager.StupidestAnyKeyDown()) {
						if (!IsGameplayObstructed()) {
							ShowTitleWindow();
						}
						else if (IsWindowBeingShown(studioSplashWindow)) {
							studioSplashWindow.SkipSplash();
						}
					}
				}
				else if (Util.ImportantStuff.GetCurLevel() == ImportantStuff.GameLevels.credits) {
					// The credits level loads the title scene as soon as nothing obstructs play,
					// for example once the credits window is no longer showing.
					if (!IsGameplayObstructed()) {
						LoadingManager.LoadScene(ImportantStuff.GetLevelScene(ImportantStuff.GameLevels.title));
					}
				}
				else {
					// Check for pause
					if (!IsGameplayObstructed() && playerInput.GetButtonDown("Menu")) {
						// In other levels the Menu button opens pause only during free play;
						// ShowPauseWindow itself refuses if pause is already up.
						ShowPauseWindow();
					}
				}

				// Check for changing tracks
				if (IsGameplayObstructed() && !ReflexCLI.User.ConsoleStatus.IsConsoleOpen()) {
					// While a menu holds input, skipping tracks uses the UI action UINextTrack and
					// the cheat combo is live. During play the gameplay action NextTrack is used
					// instead. An open ReflexCLI console disables both UI checks.
					if (playerInput.GetButtonDown(UIButtons.UINextTrack)) {
						SoundManager.MixtapePlaylist.NextTrack();
					}

					// Check for Easter Egg with the four buttons
					if (playerInput.GetButton(UIButtons.UINextGroup) && playerInput.GetButton(UIButtons.UIPrevGroup) && playerInput.GetButton(UIButtons.UINextPage) && playerInput.GetButton(UIButtons.UIPrevPage)) {
						// All four page and group buttons must be held in the same frame.
						// GetButton reads held state, and CanWindowBeShown stops repeat shows
						// while the cheat window is up.
						ShowCheatWindow();
					}
				}
				else {
					if (playerInput.GetButtonDown("NextTrack")) {
						SoundManager.MixtapePlaylist.NextTrack();
					}
				}
			}
		#endregion

		#region Window States
			// Handle specific window inputs first
			foreach (BasicWindow window in windowsRef) {
				// Only fully shown windows take input, so a window still fading in or out ignores
				// presses.
				if (window.CurWindowState == BasicWindow.WindowState.Shown) {
					window.HandleInput(deltaTime, playerInput);
				}
			}
			
			// Handle general window updates
			// ... To know "isShowing", we need to get through EVERY window's update first
			foreach (BasicWindow window in windowsRef) {
				if (window.CurWindowState != BasicWindow.WindowState.Hidden) {
					// Windows in Showing or Hiding are updated too, which is what lets their
					// transitions advance.
					window.UpdateWindow(deltaTime);
				}
			}
		#endregion

			// FPS Display
			if (isShowingFPS) {
				// Refreshes once per 1/FPSRefreshRate seconds of real time. The reading multiplies
				// the smoothed scaled frame time back by timeScale: at timeScale 0.5 with 20 ms
				// real frames, smoothDeltaTime is about 0.01 and the text shows 50.
				if (Time.unscaledTime > fpsDisplayTimer) {
					if (!this.fpsCounterRef.gameObject.activeSelf) {
						this.fpsCounterRef.gameObject.SetActive(true);
					}

					this.fpsCounterRef.text = "FPS: " + (int)(1.0f / Time.smoothDeltaTime * Time.timeScale);

					fpsDisplayTimer = Time.unscaledTime + (1.0f / FPSRefreshRate);
				}
			}
			else if (this.fpsCounterRef.gameObject.activeSelf) {
				// The counter is deactivated only when it is active, so the GameObject is not
				// toggled every frame.
				this.fpsCounterRef.gameObject.SetActive(false);
			}

			// Time to freeze the player if we need to
			if (LoadingManager.IsInTitleScreen) {
				// Make sure we show the cursor
				Cursor.visible = true;
				Cursor.lockState = CursorLockMode.None;

				// On the title screen, inUIMode records whether the pause-secondary group is
				// shown. It flips only when obstruction changes, so the group is shown or hidden
				// once per transition. A joystick as the last used controller keeps the cursor
				// hidden and locked even in menus.
				if (IsGameplayObstructed()) {
					if (!inUIMode) {
						ShowSecondaryPauseWindows();
						inUIMode = true;
					}

					if (RewiredManager.LastUsedControllerType != ControllerType.Joystick)
					{
						Cursor.visible = true;
						Cursor.lockState = CursorLockMode.None;
					}
					else
					{
						Cursor.visible = false;
						Cursor.lockState = CursorLockMode.Locked;
					}
				}
				else {
					if (inUIMode) {
						HideSecondaryPauseWindows();
						inUIMode = false;
					}

					Cursor.visible = false;
					Cursor.lockState = CursorLockMode.Locked;
				}
			}
			else if (Util.ImportantStuff.GetCurLevel() == ImportantStuff.GameLevels.credits) {
				// Make sure we hide the cursor
				Cursor.visible = false;
				Cursor.lockState = CursorLockMode.Locked;
			}
			else {
				// In levels, entering UI mode hides the gameplay and mission-offer groups and
				// shows the pause secondaries. Because inUIMode starts true, the first free frame
				// after load hides the pause secondaries and brings the gameplay group up.
				if (IsGameplayObstructed()) {
					if (!inUIMode) {
						HideGameplayWindows();
						ShowSecondaryPauseWindows();
						inUIMode = true;
					}

					// Make sure we show the cursor (if we're using a KBM)
					if (ShouldBlurBehindUI() || IsShowingCreateABirb()) {
						// The cursor is freed only for blurred menus or Create-a-Birb, and only
						// when the last controller was not a joystick. Other obstructions, such as
						// cutscenes, keep it locked.
						if (RewiredManager.LastUsedControllerType != ControllerType.Joystick)
						{
							Cursor.visible = true;
							Cursor.lockState = CursorLockMode.None;
						}
						else
						{
							Cursor.visible = false;
							Cursor.lockState = CursorLockMode.Locked;
						}
					}
					else {
						Cursor.visible = false;
						Cursor.lockState = CursorLockMode.Locked;
					}
				}
				else {
					// Make sure we hide the cursor
					Cursor.visible = false;
					Cursor.lockState = CursorLockMode.Locked;

					// With UI disabled in options, leaving UI mode hides the pause secondaries
					// without bringing the gameplay group back.
					if (OptionsManager.DisableUI) {
						if (inUIMode) {
							HideSecondaryPauseWindows();
							inUIMode = false;
						}
					}
					else {
						if (inUIMode) {
							HideSecondaryPauseWindows();
							ShowAppropriateGameplayWindow();
							inUIMode = false;
						}

						// Show first-time options if it's needed
						if (!OptionsManager.HasShownFirstOptions &&
							!ImportantStuff.PlayerSkateboard.IsOnAir &&
							Mathf.Abs(ImportantStuff.PlayerSkateboard.Movement.AverageVelocity.y) <= 0.1f) {
							// The popup is offered once, when the board is grounded and its
							// average vertical velocity is within 0.1. HasShownFirstOptions is set
							// even if ShowFirstTimeOptionsPopupWindow refuses, so the popup is not
							// retried.
							ShowFirstTimeOptionsPopupWindow();
							OptionsManager.HasShownFirstOptions = true;
						}

						// Handle the mission show logic
						MissionGiver bestNearbyMission = null;

						// Find closest mission giver if we're not already on a mission
						if (!MissionManager.MissionActive) {
							// No giver is searched for during an active mission, so starting a
							// mission falls into the same timeout branch as leaving range.
							bestNearbyMission = MissionManager.GetNearbyMission(ImportantStuff.PlayerSkateboard.Rider.gameObject.transform);
						}

						if (bestNearbyMission != null) {
							// A new giver is recorded even if ShowMissionOfferWindow refuses, for
							// example while play is obstructed or missions are hidden. The
							// same-giver branch then retries each frame until the offer is
							// showing.
							if (missionGiverOffering != bestNearbyMission) {
								ShowMissionOfferWindow(bestNearbyMission);
								missionGiverOffering = bestNearbyMission;
							}
							else {
								if (!IsShowingMissionOffer()) {
									ShowMissionOfferWindow(missionGiverOffering);
								}
							}

							// Refreshed on every frame in range, so the timeout counts from the
							// last frame a giver was found.
							lastTimeNearMission = Time.timeSinceLevelLoad;
						}
						else {
							if (IsShowingMissionOffer()) {
								// Hiding waits missionOfferTimeout seconds past the last in-range
								// frame, so a brief exit from range does not hide the offer.
								if (lastTimeNearMission + missionOfferTimeout < Time.timeSinceLevelLoad) {
									ShowMissionOfferWindow(null);
									missionGiverOffering = null;
								}
							}
							else {
								// With no offer showing, the remembered giver is dropped, so
								// returning to that giver counts as new and shows the offer again.
								missionGiverOffering = null;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Losing focus sets forceEscapeMenu; regaining focus does not clear it here.
		/// </summary>
		private void OnApplicationFocus(bool focus)
		{
			if (!focus) {
				forceEscapeMenu = true;
			}
		}

		/// <summary>
		/// A WindowOfWindows is expanded rather than cached: its sub-windows are appended to
		/// windowsRef, and the group object itself is neither cached nor shown. Any other window is
		/// cached into the typed field of the first matching type check and then given its starting
		/// visibility for the current level.
		/// </summary>
		protected void RegisterWindow(BasicWindow newWindow)
		{
			WindowOfWindows windowGroup = newWindow as WindowOfWindows;
			if (windowGroup != null) {
				// A group with no sub-windows, or whose ShouldAddWindows returns false, is dropped
				// without adding anything.
				if (windowGroup.subWindows == null || windowGroup.subWindows.Length < 1) {
					return;
				}

				if (!windowGroup.ShouldAddWindows()) {
					return;
				}

				// Add all the new windows to the list
				int oldLength = windowsRef.Length;

				// For example, 10 registered windows plus a group of 3 give a new array of 13,
				// with the sub-windows at indices 10 to 12.
				BasicWindow[] newWindows = new BasicWindow[oldLength + windowGroup.subWindows.Length];
				windowsRef.CopyTo(newWindows, 0);
				windowGroup.subWindows.CopyTo(newWindows, oldLength);

				windowsRef = newWindows;

				// Make sure our new windows are properly set
				for (int index = (windowsRef.Length - 1); index > ((windowsRef.Length - windowGroup.subWindows.Length) - 1); index--) {
					// The loop walks those appended slots from the end. Each slot is shown if the
					// group window defaults to active and is deactivated otherwise. Start's loop
					// later registers the same sub-windows individually, which sets their
					// visibility again according to the level.
					if (newWindow.DefaultToActive) {
						windowsRef[index].ShowWindow(true);
					}
					else {
						windowsRef[index].gameObject.SetActive(false);
					}
				}
			}
			else {
				// Cache the windows we need to be able to refer to
				if (newWindow is TitleWindow) {
					// Order matters here: an object takes the first is-check its type satisfies,
					// so a type deriving from an earlier listed type lands in that earlier field.
					titleWindow = (TitleWindow)newWindow;
				}
				else if (newWindow is IndicateBusyWindow) {
					indicateBusyWindow = (IndicateBusyWindow)newWindow;
				}
				else if (newWindow is HideUntilLoadStartsWindow) {
					hideUntilLoadStartsWindow = (HideUntilLoadStartsWindow)newWindow;
				}
				else if (newWindow is HideTransitionWindow) {
					hideTransitionWindow = (HideTransitionWindow)newWindow;
				}
				else if (newWindow is HideUntilPlayerPresentWindow) {
					hideUntilPlayerPresentWindow = (HideUntilPlayerPresentWindow)newWindow;
				}

				else if (newWindow is TitleWindow) {
					titleWindow = (TitleWindow)newWindow;
				}
				else if (newWindow is PauseWindow) {
					pauseWindow = (PauseWindow)newWindow;
				}
				else if (newWindow is PopupWindow) {
					popupWindow = (PopupWindow)newWindow;
				}
				else if (newWindow is CelebrationWindow) {
					celebrationWindow = (CelebrationWindow)newWindow;
				}
				else if (newWindow is NowPlayingWindow) {
					nowPlayingWindow = (NowPlayingWindow)newWindow;
				}
				else if (newWindow is MissionOfferWindow) {
					missionOfferWindow = (MissionOfferWindow)newWindow;
				}
				else if (newWindow is ConfirmationWindow) {
					confirmationWindow = (ConfirmationWindow)newWindow;
				}
				else if (newWindow is InstructionsWindow) {
					instructionsWindow = (InstructionsWindow)newWindow;
				}
				else if (newWindow is OptionsWindow) {
					optionsWindow = (OptionsWindow)newWindow;
				}
				else if (newWindow is FirstTimeOptionsPopupWindow) {
					firstTimeOptionsPopupWindow = (FirstTimeOptionsPopupWindow)newWindow;
				}
				else if (newWindow is LevelSelectWindow) {
					levelSelectWindow = (LevelSelectWindow)newWindow;
				}
				else if (newWindow is CreateABirbWindow) {
					createABirbWindow = (CreateABirbWindow)newWindow;
				}
				else if (newWindow is PetTheBirbWindow) {
					petTheBirbWindow = (PetTheBirbWindow)newWindow;
				}
				else if (newWindow is MixtapeWindow) {
					mixtapeWindow = (MixtapeWindow)newWindow;
				}
				else if (newWindow is CheatWindow) {
					cheatWindow = (CheatWindow)newWindow;
				}
				else if (newWindow is CreditsWindow) {
					creditsWindow = (CreditsWindow)newWindow;
				}
				else if (newWindow is StudioSplashWindow) {
					studioSplashWindow = (StudioSplashWindow)newWindow;
				}
				else if (newWindow is ComboScoreWindow) {
					comboScoreWindow = (ComboScoreWindow)newWindow;
				}
				else if (newWindow is TotalScoreWindow) {
					totalScoreWindow = (TotalScoreWindow)newWindow;
				}

				// Shouldthis be shown by default?
				if (Util.ImportantStuff.GetCurLevel() == ImportantStuff.GameLevels.title) {
					// On the title level, only the hide-until-player-present window and the studio
					// splash can start visible. Every other window is deactivated regardless of
					// DefaultToActive.
					if (newWindow == hideUntilPlayerPresentWindow) {
						newWindow.ShowWindow(true);
						return;
					}

					if (newWindow == studioSplashWindow) {
						// hasShownSplashWindow is static, so it survives scene loads, and a later
						// return to the title deactivates the splash.
						if (!hasShownSplashWindow) {
							newWindow.ShowWindow(true);
							hasShownSplashWindow = true;
							return;
						}
						else {
							newWindow.gameObject.SetActive(false);
							return;
						}
					}

					newWindow.gameObject.SetActive(false);
					return;
				}
				else if (Util.ImportantStuff.GetCurLevel() == ImportantStuff.GameLevels.credits) {
					// The credits level starts with only the hide-until-player-present and credits
					// windows visible.
					if (newWindow == hideUntilPlayerPresentWindow) {
						newWindow.ShowWindow(true);
						return;
					}

					if (newWindow == creditsWindow) {
						newWindow.ShowWindow(true);
						return;
					}

					newWindow.gameObject.SetActive(false);
					return;
				}
				
				// In other levels each window's own DefaultToActive decides. Windows that start
				// hidden are deactivated rather than passed through ShowWindow(false).
				if (newWindow.DefaultToActive) {
					newWindow.ShowWindow(true);
				}
				else {
					newWindow.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Hides every window marked ExclusiveWindow, whatever its current state, except those
		/// whose WindowGroup equals exceptForGroup; a null or empty group hides them all. Most Show
		/// methods call this first, so the newly shown window replaces any exclusive one already
		/// up.
		/// </summary>
		protected void HideExclusiveWindows(string exceptForGroup = null)
		{
			foreach (BasicWindow iterWindow in windowsRef) {
				if (!iterWindow.ExclusiveWindow) {
					continue;
				}

				if (!string.IsNullOrEmpty(exceptForGroup)) {
					if (exceptForGroup == iterWindow.WindowGroup) {
						continue;
					}
				}

				iterWindow.ShowWindow(false);
			}
		}

		/// <summary>
		/// Leaving play hides the mission offer along with the gameplay group. Returning shows only
		/// the gameplay group, and Update's mission logic shows any offer again.
		/// </summary>
		protected void HideGameplayWindows()
		{
			singleton.ShowWindowsByGroup(WindowGroup_Gameplay, false);
			singleton.ShowWindowsByGroup(WindowGroup_MissionOffer, false);
		}
		protected void ShowAppropriateGameplayWindow()
		{
			singleton.ShowWindowsByGroup(WindowGroup_Gameplay, true);
		}
		protected void HideSecondaryPauseWindows()
		{
			singleton.ShowWindowsByGroup(WindowGroup_PauseSecondaries, false);
		}
		protected void ShowSecondaryPauseWindows()
		{
			singleton.ShowWindowsByGroup(WindowGroup_PauseSecondaries, true);
		}
		/// <summary>
		/// Applies ShowWindow(showState) to every window in the named group, whatever its current
		/// state; an empty group name does nothing.
		/// </summary>
		protected void ShowWindowsByGroup(string groupToInfluence, bool showState)
		{
			if (string.IsNullOrEmpty(groupToInfluence)) {
				return;
			}

			foreach (BasicWindow iterWindow in windowsRef) {
				if (iterWindow.WindowGroup != groupToInfluence) {
					continue;
				}

				iterWindow.ShowWindow(showState);
			}
		}

		/// <summary>
		/// The confirm action captures missionToRetry and starts that mission; no cancel action is
		/// passed.
		/// </summary>
		public static void ShowMissionRetryWindow(MissionGiver missionToRetry)
		{
			ShowConfirmation(Confirmation_RetryMission_Header,
				Confirmation_RetryMission_Body,
				Confirmation_RetryMission_Confirm,
				Confirmation_Cancel,
				delegate {
					MissionManager.StartMission(missionToRetry);
				}, null);
		}

		public static void ShowQuitConfirmationWindow()
		{
			ShowConfirmation(Confirmation_QuitToTitle_Header,
				Confirmation_QuitToTitle_Body,
				Confirmation_Confirm,
				Confirmation_Cancel,
				delegate {
					LoadingManager.LoadTitleScreen();
				}, null);
		}

		public static void ShowResetProgressWindow()
		{
			ShowConfirmation(Confirmation_ResetProgress_Header,
				Confirmation_ResetProgress_Body,
				Confirmation_Confirm,
				Confirmation_Cancel,
				delegate {
					OptionsWindow.ConfirmResetProgress();
				}, null);
		}

		/// <summary>
		/// Accept keeps the graphics changes and Revert undoes them, both through OptionsWindow's
		/// static methods. The 15 s countdown is set after ShowConfirmation and is set even when
		/// ShowConfirmation returned early.
		/// </summary>
		public static void ShowConfirmGfxChangesWindow()
		{
			ShowConfirmation(Confirmation_ConfirmChanges_Header,
				Confirmation_ConfirmChanges_Body,
				Confirmation_Accept,
				Confirmation_Revert,
				delegate {
					OptionsWindow.ConfirmGfxChanges();
				},
				delegate {
					OptionsWindow.RevertGfxChanges();
				});

			// Need to add the countdown
			singleton.confirmationWindow.SetCountdown(ConfirmGfxCountdownTime);
		}

		/// <summary>
		/// The strings are localization IDs handed to the window. The state check comes before
		/// HideExclusiveWindows, so a confirmation already showing leaves other windows alone and
		/// keeps its current text and actions.
		/// </summary>
		public static void ShowConfirmation(string headerLocID, string bodyLocID, string confirmLocID, string cancelLocID, Action confirmAction, Action cancelAction)
		{
			if (!CanWindowBeShown(singleton.confirmationWindow, true)) {
				return;
			}

			singleton.HideExclusiveWindows();

			singleton.confirmationWindow.SetHeader(headerLocID);
			singleton.confirmationWindow.SetBody(bodyLocID);
			singleton.confirmationWindow.SetButtonLabels(confirmLocID, cancelLocID);
			singleton.confirmationWindow.SetActions(confirmAction, cancelAction);
			singleton.confirmationWindow.ShowWindow(true);
		}

		/// <summary>
		/// A null or empty message ID hides the popup instead; ShowPetTheBirbWindow uses this to
		/// clear its warning. Popups bypass the state check in CanWindowBeShown, so a new message
		/// is applied while one is already shown.
		/// </summary>
		public static void ShowPopupWindow(string messageLocID, float hideDelay, string arg1 = null, string arg2 = null, string arg3 = null)
		{
			if (!CanWindowBeShown(singleton.popupWindow, true)) {
				return;
			}

			if (!string.IsNullOrEmpty(messageLocID)) {
				singleton.popupWindow.SetMessage(messageLocID, hideDelay, arg1, arg2, arg3);
				singleton.popupWindow.ShowWindow(true);
			}
			else {
				singleton.popupWindow.ShowWindow(false);
			}
		}

		/// <summary>
		/// Unlike the unlock celebrations below, mission completion does not hide exclusive windows
		/// first.
		/// </summary>
		public static void ShowMissionCompletion(string missionNameLocID)
		{
			if (!CanWindowBeShown(singleton.celebrationWindow, true)) {
				return;
			}

			singleton.celebrationWindow.CelebrateMission(missionNameLocID);
			singleton.celebrationWindow.ShowWindow(true);
		}

		public static void ShowUnlockClothingCelebration(string clothingName)
		{
			if (!CanWindowBeShown(singleton.celebrationWindow, true)) {
				return;
			}

			singleton.HideExclusiveWindows();

			singleton.celebrationWindow.CelebrateUnlockingClothing(clothingName);
			singleton.celebrationWindow.ShowWindow(true);
		}

		public static void ShowUnlockSpeciesCelebration(string speciesName)
		{
			if (!CanWindowBeShown(singleton.celebrationWindow, true)) {
				return;
			}

			singleton.HideExclusiveWindows();

			singleton.celebrationWindow.CelebrateUnlockingSpecies(speciesName);
			singleton.celebrationWindow.ShowWindow(true);
		}

		public static void ShowUnlockMusicCelebration(string artistAndTrackName)
		{
			if (!CanWindowBeShown(singleton.celebrationWindow, true)) {
				return;
			}

			singleton.HideExclusiveWindows();

			// Exclusive windows are hidden even when third-party tracks are disabled and no
			// celebration follows.
			if (BuildPlaylistOnEnable.ThirdPartyTracksEnabled) {
				singleton.celebrationWindow.CelebrateUnlockingMusic(artistAndTrackName);
				singleton.celebrationWindow.ShowWindow(true);
			}
		}

		public static void ShowUnlockDeckCelebration(string deckName)
		{
			if (!CanWindowBeShown(singleton.celebrationWindow, true)) {
				return;
			}

			singleton.HideExclusiveWindows();

			singleton.celebrationWindow.CelebrateUnlockingDeck(deckName);
			singleton.celebrationWindow.ShowWindow(true);
		}

		public static void ShowUnlockWheelSetCelebration(string wheelSetName)
		{
			if (!CanWindowBeShown(singleton.celebrationWindow, true)) {
				return;
			}

			singleton.HideExclusiveWindows();

			singleton.celebrationWindow.CelebrateUnlockingWheelSet(wheelSetName);
			singleton.celebrationWindow.ShowWindow(true);
		}

		public static void ShowNowPlaying(string songName, string artistName)
		{
			if (!CanWindowBeShown(singleton.nowPlayingWindow, true)) {
				return;
			}

			singleton.nowPlayingWindow.ShowSongPlaying(songName, artistName);
			singleton.nowPlayingWindow.ShowWindow(true);
		}

		/// <summary>
		/// Shows the busy indicator when it is not already shown, then sets its busy time on every
		/// call.
		/// </summary>
		public static void IndicateBusy(float busyTime)
		{
			if (singleton == null) {
				return;
			}

			if (singleton.indicateBusyWindow.CurWindowState != BasicWindow.WindowState.Shown &&
				singleton.indicateBusyWindow.CurWindowState != BasicWindow.WindowState.Shown) {
				singleton.indicateBusyWindow.ShowWindow(true);
			}

			singleton.indicateBusyWindow.SetBusyTime(busyTime);
		}

		public static bool IsIndicatingBusy()
		{
			if (singleton == null) {
				return false;
			}

			return singleton.indicateBusyWindow.IsBusy();
		}

		/// <summary>
		/// Returns how long the cover window still has to show, or 0 when the window is missing or
		/// is already showing or shown.
		/// </summary>
		public static float HideUntilLoadStarts()
		{
			if (!CanWindowBeShown(singleton.hideUntilLoadStartsWindow, true)) {
				return 0f;
			}

			singleton.HideExclusiveWindows();
			singleton.hideUntilLoadStartsWindow.ShowWindow(true);

			return singleton.hideUntilLoadStartsWindow.ShowTimeRemaining;
		}

		/// <summary>
		/// If the transition window is missing or is already showing or shown, thingToDo is never
		/// handed on and so does not run from here.
		/// </summary>
		public static void FadeAndThenDoThis(Action thingToDo, float holdTime)
		{
			if (!CanWindowBeShown(singleton.hideTransitionWindow, true)) {
				return;
			}

			singleton.hideTransitionWindow.FadeThenDoThis(thingToDo, holdTime);
		}

		public static void ShowTitleWindow()
		{
			if (!CanWindowBeShown(singleton.titleWindow, true)) {
				return;
			}

			singleton.HideExclusiveWindows();
			singleton.titleWindow.ShowWindow(true);
		}

		public static void ShowPauseWindow()
		{
			// Pause is refused while it is already showing or shown, so repeated Menu presses do
			// not reopen it.
			if (!CanWindowBeShown(singleton.pauseWindow, true)) {
				return;
			}

			singleton.HideExclusiveWindows();
			singleton.pauseWindow.ShowWindow(true);

		}

		public static void ShowInstructionsWindow()
		{
			if (!CanWindowBeShown(singleton.instructionsWindow, true)) {
				return;
			}

			singleton.HideExclusiveWindows();
			singleton.instructionsWindow.ShowWindow(true);

		}

		public static void ShowOptionsWindow()
		{
			if (!CanWindowBeShown(singleton.optionsWindow, true)) {
				return;
			}

			singleton.HideExclusiveWindows();
			singleton.optionsWindow.ShowWindow(true);
		}

		public static void ShowFirstTimeOptionsPopupWindow()
		{
			if (!CanWindowBeShown(singleton.firstTimeOptionsPopupWindow, true)) {
				return;
			}

			singleton.HideExclusiveWindows();
			singleton.firstTimeOptionsPopupWindow.ShowWindow(true);
		}

		public static void ShowLevelSelectWindow()
		{
			if (!CanWindowBeShown(singleton.levelSelectWindow, true)) {
				return;
			}

			singleton.HideExclusiveWindows();
			singleton.levelSelectWindow.ShowWindow(true);
		}

		public static void ShowCreateABirbWindow()
		{
			if (!CanWindowBeShown(singleton.createABirbWindow, true)) {
				return;
			}

			singleton.HideExclusiveWindows();
			singleton.createABirbWindow.ShowWindow(true);
		}

		public static void ShowPetTheBirbWindow()
		{
			if (!CanWindowBeShown(singleton.petTheBirbWindow, true)) {
				return;
			}

			// Exclusive windows are hidden before the safety checks, so a refused pet still closes
			// whatever was open.
			singleton.HideExclusiveWindows();

			// Only allow petting when it's reasonably safe
			bool canPet = true;
			// Halfpipes
			if (ImportantStuff.PlayerSkateboard.IsOnAir || ImportantStuff.PlayerSkateboard.RiderBailed) {
				canPet = false;
			}
			// Speed
			else if (ImportantStuff.PlayerSkateboard.FlatSpeed > 7f) {
				// Petting is refused above a FlatSpeed of 7.
				canPet = false;
			}
			// Flat enough
			else if (Vector3.Dot(ImportantStuff.PlayerSkateboard.Movement.gameObject.transform.up, Vector3.up) < 0.9) {
				// The board's up vector must be within about 25.8 degrees of world up, since 0.9
				// is the cosine of that angle.
				canPet = false;
			}
			// Ensuring they don't have time left on a mission
			else if (MissionManager.MissionActive && MissionManager.CurMissionTimeRemaining < 5f) {
				// During a mission, petting also needs at least 5 s left on the mission timer.
				canPet = false;
			}

			// Show popup warning them to do it a little more safely
			if (!canPet) {
				ShowPopupWindow("tutorials_cant_pet_the_bird", 3f);
				return;
			}

			// A null message hides any popup, such as an earlier can't-pet warning, before the
			// window opens.
			ShowPopupWindow(null, 1f);
			singleton.petTheBirbWindow.ShowWindow(true);
		}

		/// <summary>
		/// Reads singleton without a null check. It is true only when Create-a-Birb is fully Shown
		/// and reports its deck view.
		/// </summary>
		public static bool IsCreateABirbShowingDeck()
		{
			if (singleton.createABirbWindow.CurWindowState != BasicWindow.WindowState.Shown) {
				return false;
			}

			if (singleton.createABirbWindow.IsShowingDeck) {
				return true;
			}

			return false;
		}

		public static void ShowMixtapeWindow()
		{
			if (!CanWindowBeShown(singleton.mixtapeWindow, true)) {
				return;
			}

			singleton.HideExclusiveWindows();
			singleton.mixtapeWindow.ShowWindow(true);
		}

		public static void ShowCheatWindow()
		{
			if (!CanWindowBeShown(singleton.cheatWindow, true)) {
				return;
			}

			singleton.HideExclusiveWindows();
			singleton.cheatWindow.ShowWindow(true);
		}

		/// <summary>
		/// Shows the offer for missionGiver, or hides it when missionGiver is null, and swaps the
		/// gameplay group for the mission-offer group to match. It returns false without changes
		/// when there is no instance, when the window is missing or already in the requested state,
		/// when play is obstructed on a show, or when missions are hidden. Update ignores the
		/// result and simply calls again while the same giver stays near.
		/// </summary>
		public static bool ShowMissionOfferWindow(MissionGiver missionGiver)
		{
			if (singleton == null) {
				return false;
			}

			bool shouldShow = missionGiver != null;

			if (!CanWindowBeShown(singleton.missionOfferWindow, shouldShow)) {
				return false;
			}

			if (shouldShow) {
				if (IsGameplayObstructed()) {
					return false;
				}
			}

			// This flag also blocks hiding, so toggling it while an offer is up leaves the offer
			// showing.
			if (singleton.temporarilyHideMissions) {
				return false;
			}

			if (missionGiver != null) {
				singleton.missionOfferWindow.DisplayMission(missionGiver);
			}
			singleton.ShowWindowsByGroup(WindowGroup_Gameplay, !shouldShow);
			singleton.ShowWindowsByGroup(WindowGroup_MissionOffer, shouldShow);
			return true;
		}

		/// <summary>
		/// Returns the new flag value; the toggle itself does not hide an offer that is currently
		/// shown.
		/// </summary>
		public static bool ToggleMissionVisibility()
		{
			if (singleton == null) {
				return false;
			}

			singleton.temporarilyHideMissions = !singleton.temporarilyHideMissions;
			return singleton.temporarilyHideMissions;
		}

		/// <summary>
		/// Decides whether the Show methods may proceed. Null windows are refused, and the popup,
		/// celebration and now-playing windows pass whatever their state so their content can be
		/// replaced. Any other window is refused when asked for the state it is already in or
		/// moving toward.
		/// </summary>
		private static bool CanWindowBeShown(BasicWindow targetWindow, bool newShownState)
		{
			// If there is no window, we are automatically in a bad place
			if (targetWindow == null) {
				return false;
			}

			// We always want to allow popups and nowplaying to interrupt because we're tying everything to pause state
			if (targetWindow == singleton.popupWindow ||
				targetWindow == singleton.celebrationWindow ||
				targetWindow == singleton.nowPlayingWindow) {
				return true;
			}

			// Trying to show what's already being shown?
			if (newShownState) {
				if (targetWindow.CurWindowState == BasicWindow.WindowState.Shown ||
					targetWindow.CurWindowState == BasicWindow.WindowState.Showing) {
					return false;
				}
			}

			// Trying to hide what's already being hidden?
			if (!newShownState) {
				if (targetWindow.CurWindowState == BasicWindow.WindowState.Hidden ||
					targetWindow.CurWindowState == BasicWindow.WindowState.Hiding) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// A window that is fading in counts as shown, so IsGameplayObstructed treats the splash or
		/// credits as obstructing from the first frame of their transition.
		/// </summary>
		private static bool IsWindowBeingShown(BasicWindow targetWindow)
		{
			if (targetWindow.CurWindowState == BasicWindow.WindowState.Showing ||
				targetWindow.CurWindowState == BasicWindow.WindowState.Shown) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Rewired action names for UI axes and buttons, passed by name to the player's GetButton
		/// calls.
		/// </summary>
		public class UIAxis
		{
			public const String UIHoriz = "UIHorizontal";
			public const String UIVert = "UIVertical";
		}

		public class UIButtons
		{
			public const String UISubmit = "UISubmit";
			public const String UICancel = "UICancel";
			public const String UINextTrack = "UINextTrack";
			public const String UIPrevTrack = "UIPrevTrack";
			public const String UINextPage = "UINextPage";
			public const String UIPrevPage = "UIPrevPage";
			public const String UINextGroup = "UINextGroup";
			public const String UIPrevGroup = "UIPrevGroup";
		}
	}
}
