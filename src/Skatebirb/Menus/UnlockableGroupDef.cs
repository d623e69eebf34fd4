/*
 * Serializable data for unlocks: DoubleStringArrayHelper pairs one primary string with a list of
 * secondary strings. UnlockableGroupDef names an unlock group, lists what it unlocks and records
 * its level and kind, both of which start as Invalid until set.
 */
using Skatebirb.Util;
using UnityEngine;

namespace Skatebirb.Menus
{
    [System.Serializable]
    public class DoubleStringArrayHelper
    {
        public string primary;
        public string[] secondaries;
    }

    [System.Serializable]
    public class UnlockableGroupDef
    {
        [Tooltip("This is what you put in the collectible, so it knows what to unlock")]
        public string groupName;
        public string[] unlockedNames;
        [Tooltip("This is for book-keeping, make sure it's right, because it isn't enforced but is needed in UI/etc")]
        public ImportantStuff.GameLevels containingLevel = ImportantStuff.GameLevels.Invalid;
        [Tooltip("Sets what the unlockedNames are referring to")]
        public UnlockableGroupTypes groupType = UnlockableGroupTypes.Invalid;
    }
}
