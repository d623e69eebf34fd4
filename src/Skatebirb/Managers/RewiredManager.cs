using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;
using ReflexCLI.User;
using Rewired.UI.ControlMapper;

namespace Skatebirb.Managers
{
  // Handles Rewired initialization and has some helper methods for dealing with its API.
  // Also coordinates open/closed state of Rewired's ControlMapper with other UI systems
  // so that game logic knows when we're busy with UI stuffs.
  public class RewiredManager : MonoBehaviour
  {
		static RewiredManager singleton;

		[Header("Refereces")]
		[SerializeField] protected ControlMapper controlMapper;
    protected bool isConsoleOpen;
    protected bool isControlMapperOpen;

		const string inputLocIDHeader = "inputs_";

		UIManager.ButtonIconTypes layoutSetForButtonIcons;
		static float lastTimeCheckedGamepadGlyphType = -10f;
		static UIManager.ButtonIconTypes cachedGamepadGlyphTypeToUse = UIManager.ButtonIconTypes.XboxOne;

		const string DefaultLayout = "Default";
		const string LayoutToSwitchConfirmCancel = "SwapConfirmCancel";

		//this decouples the UI and input systems a bit, and prevents odd dependency situations THAT I KEEP RUNNING INTO and ARGH
		public static bool IsConsoleOpen { get { if (singleton == null) { return false; } return singleton.isConsoleOpen; } }
    public static bool IsControlMapperOpen { get { if (singleton == null) { return false; } return singleton.isControlMapperOpen; } }

    // To allow localization, Rewired doesn't carry English strings. But it does give each input name a 'LocalizationID' that I'd have
    // the game look up when an English label is required. But even if you have Rewired set to not carry English label strings, the
    // default LocID is still ugly, so I override it all here. (I could get some more leverage by setting up each ActionCategory = a column, too...)
    public static string GetInputLocIDByName(string inputName)
    {
      // The name is lowercased before the prefix is added, e.g. "Ollie" becomes "inputs_ollie".
      return inputLocIDHeader + inputName.ToLower();
    }

    // Certain actions are really overrides for different modes. In the future you might want to make a menu item that just says "Trix"
    // but presses A in one mode, and B in another mode. For now, until we get an artist... I just want to save time. Just use this
    // function for filling out the list of E-stops :D
    // usage: RewiredManager.GetElementMapsWithActionOrOverride(player, "actionOrOverrideName", skipDisabledMaps, results);
    // returns count of results found
    public static int GetElementMapsWithActionOrOverride(Player targetPlayer, string actionOrOverrideName, bool skipDisabledMaps, List <ActionElementMap> results)
    {
      if (targetPlayer == null)
      {
        return 0;
      }


      // Names not listed in the switch below pass through unchanged, so ordinary action names work
      // here as well.
      string actionName = actionOrOverrideName;

			// The E-Stop system would have a problem here, because it does categories for diff reasons and THEN overrides for diff cicumstances.
			switch (actionOrOverrideName)
      {
				// Each alias resolves to the real action it shares a button with, so the lookup
				// returns that action's bindings.
				case "PettingHoriz":
					actionName = "Steering";
					break;
				case "PettingVert":
					actionName = "Pushing";
					break;
				case "Scritch":
					actionName = "Ollie";
					break;
				case "Boop":
					actionName = "Grind";
					break;
				case "TurnAround":
					actionName = "Flip";
					break;

			}
			// Returns the count found, so callers can compare it against zero.
			return targetPlayer.controllers.maps.GetElementMapsWithAction(actionName, skipDisabledMaps, results);
    }

    // "HasValidControllerType" is a true/false of whether Rewired has a controller connected.
    // It also means the game UI *should* have an active Selectable in the event system.
    //    (Otherwise, PULL DOWN MENU PANIC)
    public static bool HasValidControllerType()
    {
      // Both checks look at player 0 only; other players are never considered.
      if (ReInput.players.GetPlayer(0) == null)
      { // no Player 0				
        return false;
      }

      if (ReInput.players.GetPlayer(0).controllers.GetLastActiveController() == null)
      { // Player 0 controller is null
        return false;
      }

      return true;
    }

    // Returns the detected last used controller type. Note ControllerType.Joystick => GamepDad.
    // Bear in mind ControllerType.Keyboard will be returned if Rewired's controllers aren't available.
    public static ControllerType LastUsedControllerType
    {
      get
      {
        
        // Falls back to Keyboard while Rewired has no controller system, so callers always get a
        // usable type.
        if (ReInput.controllers == null)
        {
          return ControllerType.Keyboard;
        }
        return ReInput.controllers.GetLastActiveControllerType();
      }
    }

		public static UIManager.ButtonIconTypes GamepadGlyphTypeToUse
		{
			get
			{
				//should only check for guppage once every second, since we don't need per-frame updates
				if (Time.timeSinceLevelLoad - lastTimeCheckedGamepadGlyphType > 1f || Time.timeSinceLevelLoad < lastTimeCheckedGamepadGlyphType)
				{
					Player playerRewired = ReInput.players.GetPlayer(0);
					if (playerRewired == null)
					{
						// These early returns do not update the check time, so the lookup is
						// retried on every call until a controller appears.
						return cachedGamepadGlyphTypeToUse;
					}

					Controller playerRewiredController = playerRewired.controllers.GetLastActiveController();
					if (playerRewiredController == null)
					{
						return cachedGamepadGlyphTypeToUse;
					}

					// Both words must appear in the lowercased controller name; every other
					// gamepad, including any unrecognized one, gets Xbox icons.
					if (playerRewiredController.name.ToLower().Contains("nintendo") && playerRewiredController.name.ToLower().Contains("switch"))
					{
						cachedGamepadGlyphTypeToUse = UIManager.ButtonIconTypes.NintendoSwitch;
					}
					else
					{
						cachedGamepadGlyphTypeToUse = UIManager.ButtonIconTypes.XboxOne;
					}

					// Stamped only after a successful lookup, so the next real check happens about
					// one second later.
					lastTimeCheckedGamepadGlyphType = Time.timeSinceLevelLoad;
				}
				return cachedGamepadGlyphTypeToUse;
			}
		}

		// For getting player input through Rewired
		void Awake()
    {
			// Singleton class
			if (singleton != null)
			{
				Debug.LogError("You have multiple RewiredManager in the scene. Knock that crap off, or shit gunna get weird.");
			}
			singleton = this;

			// These handlers are the only writers of the open flags, so the flags can be trusted
			// only while this object is subscribed.
			controlMapper.ScreenClosedEvent += OnControlMapperClosed;
      controlMapper.ScreenOpenedEvent += OnControlMapperOpened;

      ConsoleStatus.OnConsoleOpened += OnConsoleOpened;
      ConsoleStatus.OnConsoleClosed += OnConsoleClosed;
    }

    void Start()
    {
      // Helper to debug attached controller types
      if (ReInput.controllers == null)
      {
        return;
      }
      else
      {
        foreach (Controller connectedController in ReInput.controllers.Controllers)
        {
          Debug.Log("Attached controller: " + connectedController.hardwareName);
        }

        foreach (Controller connectedJoystick in ReInput.controllers.Joysticks)
        {
          Debug.Log("Attached joystick: " + connectedJoystick.hardwareName);
        }

        foreach (Controller connectedCustomController in ReInput.controllers.CustomControllers)
        {
          Debug.Log("Attached custom/unknown controller: " + connectedCustomController.hardwareName);
        }
      }
    }

		void Update()
		{
			// Update controller glyph layout, if the player changed controller type
			if (layoutSetForButtonIcons != GamepadGlyphTypeToUse)
			{
				Player playerRewired = ReInput.players.GetPlayer(0);
				if (playerRewired != null)
				{
					// The field is set before the rule sets change, so this block runs once per
					// change of icon type and not every frame.
					layoutSetForButtonIcons = GamepadGlyphTypeToUse;

					// Turn every rule set off first, so exactly one layout is active after the
					// switch. Find returns null if no rule set has the wanted tag.
					foreach (var ruleSetInList in playerRewired.controllers.maps.layoutManager.ruleSets)
					{
						ruleSetInList.enabled = false;
					}

					if (layoutSetForButtonIcons == UIManager.ButtonIconTypes.NintendoSwitch)
					{
						playerRewired.controllers.maps.layoutManager.ruleSets.Find(item => item.tag == LayoutToSwitchConfirmCancel).enabled = true;
					}
					else
					{
						playerRewired.controllers.maps.layoutManager.ruleSets.Find(item => item.tag == DefaultLayout).enabled = true;
					}

					// The enabled flags take effect only when Apply is called.
					playerRewired.controllers.maps.layoutManager.Apply();
				}

			}
		}

		void OnDestroy()
    {
      // Unsubscribing here keeps the static console events from calling into a destroyed instance.
      controlMapper.ScreenClosedEvent -= OnControlMapperClosed;
      controlMapper.ScreenOpenedEvent -= OnControlMapperOpened;

      ConsoleStatus.OnConsoleOpened -= OnConsoleOpened;
      ConsoleStatus.OnConsoleClosed -= OnConsoleClosed;
    }

    public static bool StupidestAnyKeyDown()
    {
      // Assumes Rewired is ready and player 0 exists, because there is no null check here. Only
      // the named actions count; any other input is ignored.
      Player playerRewired = ReInput.players.GetPlayer(0);

      if (playerRewired.GetButtonDown("UICancel") ||
          playerRewired.GetButtonDown("UISubmit") ||
          playerRewired.GetButtonDown("Menu") ||
          playerRewired.GetButtonDown("Bail") ||
          playerRewired.GetButtonDown("DropCamera") ||
          playerRewired.GetButtonDown("Flip") ||
          playerRewired.GetButtonDown("Grab") ||
          playerRewired.GetButtonDown("Grind") ||
          playerRewired.GetButtonDown("HoldLook") ||
          playerRewired.GetButtonDown("Menu") ||
          playerRewired.GetButtonDown("Ollie") ||
          playerRewired.GetButtonDown("Reset") ||
          playerRewired.GetButtonDown("Screm") ||
          playerRewired.GetButtonDown("SetResetPoint") ||
          playerRewired.GetButtonDown("Transfer"))
      {
        return true;
      }
      else
      {
				return false;
      }
      

    }

    public static void ShowRemapper()
    {
      // If the mapper is already open, calling Open again is skipped.
      if (singleton.isControlMapperOpen)
      {
        return;
      }

      singleton.controlMapper.Open();
    }

    public static void HideRemapper()
    {
      singleton.controlMapper.Close(true);
    }

    public static void SetSelectedUI(GameObject newSelected)
    {
      // Generally THE SAME helper function I use in UIManager. Except this one
      // doesn't give a shit about activeness.
      Selectable foundSelectable = newSelected.GetComponent<Selectable>();
      if (foundSelectable == null)
      { // check for a Selectable as a child of newSelected instead
        // This search also checks components on newSelected itself first, and unlike UIManager it
        // ignores whether the object is active.
        foundSelectable = newSelected.GetComponentInChildren<Selectable>();
      }

      if (foundSelectable == null)
      { // still couldn't find one :( give up and spit out a warning
        Debug.Log("WARNING: ReWiredManager was told to select '" + newSelected.gameObject + "', but there's no Selectable on it. Your menu won't work.");
        return;
      }

      EventSystem.current.SetSelectedGameObject(foundSelectable.gameObject);
    }

    void OnControlMapperOpened()
    {
      isControlMapperOpen = true;
    }

    void OnControlMapperClosed()
    {
      isControlMapperOpen = false;
    }

    void OnConsoleOpened()
    {
      isConsoleOpen = true;
    }

    void OnConsoleClosed()
    {
      isConsoleOpen = false;
    }
  }
}
