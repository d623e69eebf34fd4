/*
 * Serializable data for a mission and its goals, set up in the inspector. A mission holds its
 * goals, the objects enabled while it runs, a time limit, and options for ordering goals, allowing
 * custom reset points and loading a scene afterwards. Each goal carries the fields for every goal
 * type side by side, and goalType decides which of them matter. Targets such as scoreGoal,
 * numTricksNeeded, soundsNeeded and resetsNeeded each sit beside a matching counter such as
 * accumulatedScore, numTricksBanked, soundsHeard or timesReset.
 */
using Skatebirb.Gameplay;
using Skatebirb.SkateControl;
using Skatebirb.Util;
using UnityEngine;

namespace Skatebirb.Menus
{
    [System.Serializable]
    public class MissionDef
    {
        public string missionName;
        [Tooltip("If true, the goals must be done in order, and won't register until the previous one is done. Also makes it possible for invalidated goal types to undo progress that happened after them.")]
        public bool doInOrder;
        // NOTE, would have enum values and function support as bool for allowCustomResetPoint, but using an actual enum is typed as a Int in the editor, which was fine but I didn't like it...
        [Tooltip("If true, player can set a custom reset point during the mission.")]
        public bool allowCustomResetPoint;
        [Tooltip("If non-null, upon mission completion, we'll load this scene")]
        public string loadOnCompletion;

        public MissionGoalDef[] goals;
        public GameObject[] enabledDuringMission;

        [Tooltip("Length of mission in seconds. 0 means no time limit, but be suuuuper careful with that.")]
        public float timeLimit = 120f;
    }
    [System.Serializable]
    public class MissionGoalDef
    {
        public bool wasCompleted;

        [Tooltip("(Optional) overrides the generated goal desc")]
        public string goalDescLocID;
        [Tooltip("(Optional) when goal completed, this clothing is worn by the birb during mission")]
        public string goalClothing;
        [Tooltip("(Optional) if this goal is completed, player resets will take you here instead of the mission start point")]
        public Transform resetOverride;

        public MissionGoalTypes goalType;

        public SkateCollectible[] collectionItems;
        [Tooltip("If non-zero, collect-in-order shows this many locked but visible targets ahead of the next gate, so you know where the path is going. If 0, shows all collectibles as locked except the next one.")]
        public int collectionGhosts;

        /// <summary>
        /// Returns true for exactly five goal types (StayNearPoint, CantTouchThis, StayBailed,
        /// StayInCombo and DontBail) and false for every other type.
        /// </summary>
        public bool CanBeInvalidated
        {
            get
            {
                if (goalType == MissionGoalTypes.StayNearPoint){ return true; }
                if (goalType == MissionGoalTypes.CantTouchThis){ return true; }
                if (goalType == MissionGoalTypes.StayBailed){ return true; }
                if (goalType == MissionGoalTypes.StayInCombo){ return true; }
                if (goalType == MissionGoalTypes.DontBail){ return true; }
                return false;
            }
        }
        // used to track change, store -1 to indicate "not yet reported"
        public int timeGoal = -1;
        /// <summary>
        /// Starts at -1, the same as timeGoal.
        /// </summary>
        public int lastSeenTotalScore = -1;
        public int scoreGoal;
        public int accumulatedScore;

        [Tooltip("If non-null, indicates this specific trick must be done")]
        public string targetTrickName;
        public int numTricksBanked;
        public int numTricksInCurCombo;

        /// <summary>
        /// The default of Invalid stands for no category.
        /// </summary>
        [Tooltip("If non-null, indicates we're listening for any trick within this category")]
        public PlayTrick.TrickCategory targetTrickCategory = PlayTrick.TrickCategory.Invalid;
        [Tooltip("The number of times you must do the trick")]
        public int numTricksNeeded = 1;

        public string targetGapName;
        public int twistDegrees;

        public string targetSoundGroup;
        public int soundsNeeded;
        public int soundsHeard;

        [Tooltip("If non-null, must be done within one of these zones to register")]
        public PlayerTrigger[] trickZone;
        public Transform targetPoint;
        /// <summary>
        /// A radius of 2 and a grounded time of 0.5 are the defaults unless they are changed in the
        /// inspector.
        /// </summary>
        public float targetPointRadius = 2f;
        public float groundedTimeReq = 0.5f;

        public bool whenBailed;

        public PlayerTrigger[] playerDetector;

        public MiveNix.Switch switchToToggle;

        /// <summary>
        /// Counter-and-target pairs for resets and for reset points made, all of which start at
        /// zero.
        /// </summary>
        public int timesReset;
        public int resetsNeeded;

        public int resetPointsMade;
        public int resetPointsNeeded;
    }
}
