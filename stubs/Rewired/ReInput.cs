// Stand-in for Rewired: the input manager. One player (id 0); controllers plain (a keyboard,
// a mouse and one gamepad, always attached). Which controller was used last is not seen from the
// action-named input device, so the host says it through StandInDevices. All state is rebuilt after
// UnityEngine.StandIn.Engine.OnReset.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Rewired
{
	/// <summary>
	/// Host-facing (not part of Rewired): which of the stand-in's controllers the player used last
	/// (Keyboard by default; Joystick means the gamepad) and the gamepad's name (default "Gamepad";
	/// a name holding "Nintendo" and "Switch" makes the game show that pad's glyphs). Reset with the engine.
	/// </summary>
	public static class StandInDevices
	{
		public static ControllerType LastActive = ControllerType.Keyboard;
		public static string GamepadName = "Gamepad";

		static StandInDevices() { Engine.OnReset += Reset; }

		static void Reset()
		{
			LastActive = ControllerType.Keyboard;
			GamepadName = "Gamepad";
		}
	}

	public static class ReInput
	{
		static PlayerHelper playerHelper;
		static ControllerHelper controllerHelper;
		static readonly HashSet<string> reportedUnknownActions = new HashSet<string>();

		static ReInput() { Engine.OnReset += Reset; }

		static void Reset()
		{
			playerHelper = null;
			controllerHelper = null;
			reportedUnknownActions.Clear();
		}

		public static PlayerHelper players
		{
			get { if (playerHelper == null) playerHelper = new PlayerHelper(); return playerHelper; }
		}

		public static ControllerHelper controllers
		{
			get { if (controllerHelper == null) controllerHelper = new ControllerHelper(); return controllerHelper; }
		}

		internal static Controller LastActiveController
		{
			get
			{
				switch (StandInDevices.LastActive)
				{
					case ControllerType.Joystick: return controllers.gamepad;
					case ControllerType.Mouse: return controllers.mouse;
					default: return controllers.keyboard;
				}
			}
		}

		internal static void ReportUnknownAction(string action)
		{
			if (reportedUnknownActions.Add(action))
				Debug.LogError("Rewired: the action '" + action + "' does not exist.");
		}

		public sealed class PlayerHelper
		{
			readonly Player[] all = { new Player(0) };

			/// <summary>The player with that id, or null (logged) when there is none.</summary>
			public Player GetPlayer(int playerId)
			{
				if (playerId >= 0 && playerId < all.Length)
					return all[playerId];
				Debug.LogError("Rewired: no player has the id " + playerId + ".");
				return null;
			}
		}

		public sealed class ControllerHelper
		{
			internal readonly Keyboard keyboard = new Keyboard();
			internal readonly Mouse mouse = new Mouse();
			internal readonly Joystick gamepad = new Joystick(0);
			readonly IList<Controller> all;
			readonly IList<Joystick> joysticks;
			readonly IList<CustomController> customControllers = new List<CustomController>().AsReadOnly();

			internal ControllerHelper()
			{
				all = new List<Controller> { keyboard, mouse, gamepad }.AsReadOnly();
				joysticks = new List<Joystick> { gamepad }.AsReadOnly();
			}

			public IList<Controller> Controllers { get { return all; } }
			public IList<Joystick> Joysticks { get { return joysticks; } }
			public IList<CustomController> CustomControllers { get { return customControllers; } }

			public ControllerType GetLastActiveControllerType()
			{
				return LastActiveController.type;
			}
		}
	}
}
