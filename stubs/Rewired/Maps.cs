// Stand-in for Rewired: controller maps, element maps and the layout manager. Plain but consistent:
// player 0 has a keyboard map, a mouse map and a gamepad map built from the action table
// (InputActions); the layout manager's rule sets ("Default", "SwapConfirmCancel") choose whether the
// gamepad map binds UISubmit/UICancel to "A"/"B" or "B"/"A" when Apply() is called.
using System.Collections.Generic;

namespace Rewired
{
	public class ControllerMap
	{
		internal readonly List<ActionElementMap> elementMaps = new List<ActionElementMap>();

		internal ControllerMap(ControllerType controllerType) { this.controllerType = controllerType; enabled = true; }

		public ControllerType controllerType { get; private set; }
		internal bool enabled;

		internal void Bind(int actionId, string elementIdentifierName)
		{
			elementMaps.Add(new ActionElementMap(this, actionId, elementIdentifierName));
		}
	}

	public class ActionElementMap
	{
		internal readonly int actionId;

		internal ActionElementMap(ControllerMap map, int actionId, string elementIdentifierName)
		{
			controllerMap = map;
			this.actionId = actionId;
			this.elementIdentifierName = elementIdentifierName;
		}

		public ControllerMap controllerMap { get; private set; }
		public string elementIdentifierName { get; private set; }
	}

	public sealed class RuleSet
	{
		internal RuleSet(string tag, bool enabled) { this.tag = tag; this.enabled = enabled; }

		public string tag { get; private set; }
		public bool enabled { get; set; }
	}

	public sealed class LayoutManager
	{
		readonly Player player;

		internal LayoutManager(Player player)
		{
			this.player = player;
			ruleSets = new List<RuleSet> { new RuleSet("Default", true), new RuleSet(InputActions.SwapConfirmCancelTag, false) };
		}

		public List<RuleSet> ruleSets { get; private set; }

		/// <summary>Reloads the player's maps for the rule sets that are enabled now.</summary>
		public void Apply()
		{
			bool swap = ruleSets.Exists(r => r.enabled && r.tag == InputActions.SwapConfirmCancelTag);
			player.BuildMaps(swap);
		}
	}
}
