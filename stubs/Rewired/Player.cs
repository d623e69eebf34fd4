// Stand-in for Rewired: a player. Its buttons and axes read the host's input device
// (UnityEngine.StandIn.InputDevice) under the action's name; GetButton is also true while the action's
// axis is pushed at least half way, and GetAxis gives 1 while the action's button is held. An action
// the configuration does not have reads as not pressed and is logged once.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Rewired
{
	public class Player
	{
		const float AxisButtonThreshold = 0.5f;

		readonly ControllerHelper controllerHelper;
		internal readonly List<ControllerMap> maps = new List<ControllerMap>();

		internal Player(int id)
		{
			this.id = id;
			controllerHelper = new ControllerHelper(this);
			BuildMaps(false);
		}

		internal readonly int id;
		public ControllerHelper controllers { get { return controllerHelper; } }

		public bool GetButton(string actionName)
		{
			int action = Resolve(actionName);
			if (action < 0)
				return false;
			return InputDevice.GetButton(actionName) || Mathf.Abs(InputDevice.GetAxis(actionName)) >= AxisButtonThreshold;
		}

		public bool GetButtonDown(string actionName)
		{
			return Resolve(actionName) >= 0 && InputDevice.GetButtonDown(actionName);
		}

		public bool GetButtonUp(string actionName)
		{
			return Resolve(actionName) >= 0 && InputDevice.GetButtonUp(actionName);
		}

		public float GetAxis(string actionName)
		{
			int action = Resolve(actionName);
			if (action < 0)
				return 0f;
			float value = Mathf.Clamp(InputDevice.GetAxis(actionName), -1f, 1f);
			if (value == 0f && InputDevice.GetButton(actionName))
				value = 1f;
			return value;
		}

		static int Resolve(string actionName)
		{
			int id = InputActions.IdOf(actionName);
			if (id < 0)
				ReInput.ReportUnknownAction(actionName);
			return id;
		}

		/// <summary>Builds the keyboard, mouse and gamepad maps from the action table.</summary>
		internal void BuildMaps(bool swapConfirmCancel)
		{
			maps.Clear();
			var keyboard = new ControllerMap(ControllerType.Keyboard);
			var mouse = new ControllerMap(ControllerType.Mouse);
			var gamepad = new ControllerMap(ControllerType.Joystick);
			for (int id = 0; id < InputActions.Count; id++)
			{
				string[] row = InputActions.Table[id];
				foreach (string element in row[3].Split('|'))
				{
					if (element.StartsWith("Mouse:"))
						mouse.Bind(id, element.Substring("Mouse:".Length));
					else
						keyboard.Bind(id, element);
				}
				string pad = row[4];
				if (swapConfirmCancel && (row[1] == "UISubmit" || row[1] == "UICancel"))
					pad = pad == "A" ? "B" : "A";
				foreach (string element in pad.Split('|'))
					gamepad.Bind(id, element);
			}
			maps.Add(keyboard);
			maps.Add(mouse);
			maps.Add(gamepad);
		}

		public sealed class ControllerHelper
		{
			readonly Player player;
			readonly MapHelper mapHelper;

			internal ControllerHelper(Player player)
			{
				this.player = player;
				mapHelper = new MapHelper(player);
			}

			public MapHelper maps { get { return mapHelper; } }

			/// <summary>The keyboard or the gamepad, whichever the host last said was used.</summary>
			public Controller GetLastActiveController()
			{
				return player.id == 0 ? ReInput.LastActiveController : null;
			}

			public sealed class MapHelper
			{
				readonly Player player;

				internal MapHelper(Player player)
				{
					this.player = player;
					layoutManager = new LayoutManager(player);
				}

				public LayoutManager layoutManager { get; private set; }

				/// <summary>Clears results, then adds every element map bound to the action; returns the count.</summary>
				public int GetElementMapsWithAction(string actionName, bool skipDisabledMaps, List<ActionElementMap> results)
				{
					if (results == null)
						return 0;
					results.Clear();
					int id = Resolve(actionName);
					if (id < 0)
						return 0;
					foreach (ControllerMap map in player.maps)
					{
						if (skipDisabledMaps && !map.enabled)
							continue;
						foreach (ActionElementMap element in map.elementMaps)
						{
							if (element.actionId == id)
								results.Add(element);
						}
					}
					return results.Count;
				}
			}
		}
	}
}
