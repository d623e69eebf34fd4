// Stand-in for Rewired: the input configuration the game's actions come from. Each action has an id
// (its position in the table below), a name (read from the host's input device,
// UnityEngine.StandIn.InputDevice, by that name) and the keys/buttons its keyboard, mouse and gamepad
// maps bind it to (plain, for the glyphs the UI shows).
using System.Collections.Generic;

namespace Rewired
{
	internal static class InputActions
	{
		// id, name, axis?, keyboard or mouse element(s), gamepad element(s). For axes "neg|pos".
		// An element starting with "Mouse:" belongs to the mouse map rather than the keyboard map.
		internal static readonly string[][] Table =
		{
			new[] { "0",  "Steering",      "axis",   "A|D",                    "Left Stick X" },
			new[] { "1",  "Pushing",       "axis",   "S|W",                    "Left Stick Y" },
			new[] { "2",  "LookHoriz",     "axis",   "Mouse:Mouse Horizontal", "Right Stick X" },
			new[] { "3",  "LookVert",      "axis",   "Mouse:Mouse Vertical",   "Right Stick Y" },
			new[] { "4",  "HoldLookHoriz", "axis",   "Left Arrow|Right Arrow", "Right Stick X" },
			new[] { "5",  "HoldLookVert",  "axis",   "Down Arrow|Up Arrow",    "Right Stick Y" },
			new[] { "6",  "Twist",         "axis",   "Z|C",                    "Left Trigger|Right Trigger" },
			new[] { "7",  "Ollie",         "button", "Space",                  "A" },
			new[] { "8",  "Flip",          "button", "F",                      "X" },
			new[] { "9",  "Grind",         "button", "E",                      "Y" },
			new[] { "10", "Grab",          "button", "R",                      "B" },
			new[] { "11", "Screm",         "button", "Left Shift",             "Left Stick Button" },
			new[] { "12", "Transfer",      "button", "T",                      "Right Shoulder" },
			new[] { "13", "Bail",          "button", "X",                      "Right Stick Button" },
			new[] { "14", "Reset",         "button", "Backspace",              "Back" },
			new[] { "15", "SetResetPoint", "button", "Tab",                    "D-Pad Down" },
			new[] { "16", "HoldLook",      "button", "Mouse:Right Mouse Button", "Left Shoulder" },
			new[] { "17", "DropCamera",    "button", "V",                      "D-Pad Up" },
			new[] { "18", "Menu",          "button", "Escape",                 "Start" },
			new[] { "19", "NextTrack",     "button", "N",                      "D-Pad Right" },
			new[] { "20", "PrevTrack",     "button", "P",                      "D-Pad Left" },
			new[] { "21", "UIHorizontal",  "axis",   "Left Arrow|Right Arrow", "Left Stick X" },
			new[] { "22", "UIVertical",    "axis",   "Down Arrow|Up Arrow",    "Left Stick Y" },
			new[] { "23", "UISubmit",      "button", "Return",                 "A" },
			new[] { "24", "UICancel",      "button", "Escape",                 "B" },
			new[] { "25", "UINextTrack",   "button", "N",                      "D-Pad Right" },
			new[] { "26", "UIPrevTrack",   "button", "P",                      "D-Pad Left" },
			new[] { "27", "UINextPage",    "button", "Page Down",              "Right Shoulder" },
			new[] { "28", "UIPrevPage",    "button", "Page Up",                "Left Shoulder" },
			new[] { "29", "UINextGroup",   "button", "E",                      "Right Trigger" },
			new[] { "30", "UIPrevGroup",   "button", "Q",                      "Left Trigger" },
		};

		/// <summary>The layout rule set that swaps the gamepad's submit and cancel buttons.</summary>
		internal const string SwapConfirmCancelTag = "SwapConfirmCancel";

		static Dictionary<string, int> idsByName;

		internal static int Count { get { return Table.Length; } }

		internal static int IdOf(string name)
		{
			if (idsByName == null)
			{
				idsByName = new Dictionary<string, int>();
				for (int i = 0; i < Table.Length; i++)
					idsByName[Table[i][1]] = i;
			}
			int id;
			return name != null && idsByName.TryGetValue(name, out id) ? id : -1;
		}
	}
}
