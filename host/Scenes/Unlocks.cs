using Skatebirb.Managers;
using Skatebirb.Menus;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Skatebirb.Util.ImportantStuff;

namespace Host
{
    /// <summary>
    /// The unlocks part of the title and every level: the UnlocksManager with the game's
    /// unlockable groups (every scene holds the full list), and the cheat window on the canvas.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// One group per type. The pre-order group is the one a cheat code unlocks; it is found in
        /// no level.
        /// </summary>
        public static UnlockableGroupDef[] UnlockableGroups()
        {
            return new[]
            {
                Group("Patreon Pre-Order", UnlockableGroupTypes.Clothing, GameLevels.Invalid, "patreon cap", "patreon scarf"),
                Group("Bedroom Species", UnlockableGroupTypes.Species, GameLevels.bedroom_1, "cockatiel"),
                Group("Bedroom Deck", UnlockableGroupTypes.Deck, GameLevels.bedroom_1, "checkered deck"),
                Group("Rooftop Tape", UnlockableGroupTypes.Music, GameLevels.rooftop, "Grave Danger - Rooftop Run"),
                Group("Office Wheels", UnlockableGroupTypes.WheelSet, GameLevels.office, "glow wheels"),
            };
        }

        static UnlockableGroupDef Group(string name, UnlockableGroupTypes type, GameLevels level, params string[] names)
        {
            return new UnlockableGroupDef { groupName = name, groupType = type, containingLevel = level, unlockedNames = names };
        }

        static partial void TitleUnlocks()
        {
            AddUnlocks();
        }

        static partial void LevelUnlocks(string scene)
        {
            AddUnlocks();
        }

        static void AddUnlocks()
        {
            ManagersObject.AddComponent<UnlocksManager>().Set("unlockableGroups", UnlockableGroups());
            if (UICanvas != null)
            {
                AddCheatWindow(UICanvas.gameObject);
            }
        }

        /// <summary>
        /// The cheat window: a readout of the digits typed and a keypad laid out as a phone's
        /// (1 2 3 / 4 5 6 / 7 8 9 / CLEAR 0 ENTER), moved through with the UI directions.
        /// </summary>
        static void AddCheatWindow(GameObject canvas)
        {
            GameObject window = Build.Object("Cheats", canvas);
            window.AddComponent<RectTransform>();
            TMP_Text readout = Build.Component<TextMeshProUGUI>("Readout", window);
            CheatWindow cheats = window.AddComponent<CheatWindow>().Set("exclusiveWindow", true).Set("readoutTxt", readout);
            GameObject keypad = Build.Object("Keypad", window);
            string[] labels = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "CLEAR", "0", "ENTER" };
            UnityAction[] presses =
            {
                cheats.ButtonPressed_1, cheats.ButtonPressed_2, cheats.ButtonPressed_3,
                cheats.ButtonPressed_4, cheats.ButtonPressed_5, cheats.ButtonPressed_6,
                cheats.ButtonPressed_7, cheats.ButtonPressed_8, cheats.ButtonPressed_9,
                cheats.ButtonPressed_Clear, cheats.ButtonPressed_0, cheats.ButtonPressed_Enter,
            };
            for (int i = 0; i < labels.Length; i++)
            {
                Button key = Build.Component<Button>("Key " + labels[i], keypad);
                key.transform.localPosition = new Vector3(i % 3 * 100f, -(i / 3) * 100f, 0f);
                key.onClick.AddPersistentListener(presses[i]);
                Build.Component<TextMeshProUGUI>("Label", key.gameObject).text = labels[i];
                if (i == 0)
                {
                    cheats.Set("initialSelection", key.gameObject);
                }
            }
        }
    }
}
