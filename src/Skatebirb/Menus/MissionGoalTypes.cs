/*
 * Lists the goal kinds a mission can set, from collecting items and reaching points to combo,
 * trick and bail conditions. Invalid is the zero default and NumTypes is the count.
 */
using UnityEngine;

namespace Skatebirb.Menus
{
    public enum MissionGoalTypes
    {
        Invalid,
        CollectItem,
        CollectInOrder,
        ToggleSwitch,
        HighScore,
        HighCombo,
        BigTrick,
        DoTrick,
        DoTwist,
        DoGap,
        StayInCombo,
        EndCombo,
        LandIt,
        ReachPoint,
        StayNearPoint,
        TouchThis,
        CantTouchThis,
        Bail,
        StayBailed,
        MakeNoise,
        Reset,
        SetResetPoint,
        DontBail,
        NumTypes
    }
}
