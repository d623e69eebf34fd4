using UnityEngine;

namespace Skatebirb.Menus
{
    //Types of groups that we use for unlockables
    public enum UnlockableGroupTypes
    {
        Clothing,
        Species,
        Music,
        Deck,
        WheelSet,
        /// <summary>
        /// NumTypes sits right after the last real group, so it equals the group count; new groups
        /// go above it, and Invalid is pinned at 1000 so it stays out of that range.
        /// </summary>
        NumTypes,
        Invalid = 1000
    }
}
