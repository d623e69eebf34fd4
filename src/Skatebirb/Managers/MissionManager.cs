/*
 * Runs a level's missions and detects named gaps. Awake registers one scene-wide instance, and
 * Start indexes the mission definitions by name, hides every goal object and caches the givers and
 * toggled objects before applying unlock rules. StartMission, called with a giver, resets that
 * mission's goals and either plays an intro cutscene or starts the timer. Update then checks each
 * goal every frame and calls EndMission after a short pause once all are done, or when the mission
 * is cancelled or runs out of time. The ending cutscene's stopped callback runs success or failure
 * handling, and completion is saved through PersistenceManager, where it drives which givers and
 * toggled objects appear. Each frame, Update also matches the gate log of each skateboard against
 * the named gap sequences.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Playables;

using PixelCrushers.DialogueSystem;

using I2.Loc;

using ReflexCLI.Attributes;

using static Skatebirb.Util.ImportantStuff;
using Skatebirb.Menus;
using Skatebirb.SkateControl;
using static Skatebirb.SkateControl.ComboHistory;
using Skatebirb.Gameplay;
using Skatebirb.Util;

namespace Skatebirb.Managers
{
    /// <summary>
    /// Meant to exist once per scene; nearly every static member goes through singleton, so the
    /// static helpers return defaults or do nothing until Awake has run.
    /// </summary>
    public class MissionManager : MonoBehaviour
    {
        /// <summary>
        /// Set by Awake; a second instance overwrites it after logging an error, so the last one to
        /// wake wins.
        /// </summary>
        public static MissionManager singleton { get; protected set; } = null;

        /// <summary>
        /// Raised from MissionSuccess with lastMission, after the mission's scene objects are
        /// hidden and the music stops, and before the completion is saved.
        /// </summary>
        public delegate void MissionCompletedAction(MissionDef theMission);

        public event MissionCompletedAction OnMissionCompleted;

        /// <summary>
        /// Raised from MissionFailure with lastMission, after cleanup and before the givers are
        /// re-evaluated.
        /// </summary>
        public delegate void MissionFailedAction(MissionDef theMission);

        public event MissionFailedAction OnMissionFailed;

        /// <summary>
        /// True from the moment an intro, success or failure director is assigned until its stopped
        /// callback clears it, so it also covers ending cutscenes after curMission is already null.
        /// </summary>
        public static bool MissionCutsceneActive
        {
            get
            {
                if (singleton == null) return false;

                return singleton.activeMissionCutscene != null;
            }
        }

        /// <summary>
        /// True during the intro cutscene as well, because StartMission sets curMission before the
        /// cutscene plays.
        /// </summary>
        public static bool MissionActive
        {
            get
            {
                if (singleton == null) return false;

                return singleton.curMission != null;
            }
        }

        public static string CurMissionName
        {
            get
            {
                if (singleton == null) return null;

                if (singleton.curMission == null) return null;

                return singleton.curMission.missionName;
            }
        }

        /// <summary>
        /// Computed as start time plus limit minus now, clamped at zero. Example: started at 10,
        /// limit 60, now 30 gives 40. During an intro cutscene, or when timers are disabled, the
        /// start time is pushed ahead by InfiniteMissionTime, so the value comes out very large.
        /// </summary>
        public static float CurMissionTimeRemaining
        {
            get
            {
                if (singleton == null) return 0.0f;

                if (singleton.curMission == null) return 0.0f;

                // if we completed the mission, we're not really spending time anymore
                if (singleton.completeMissionAt > 0.0f) return singleton.curMission.timeLimit;

                // A limit of 0 gives zero at once, even though Update treats a limit of 0 as
                // having no time limit.
                return Mathf.Max((singleton.curMissionStartedAt +
                    singleton.curMission.timeLimit) - Time.timeSinceLevelLoad, 0.0f);
            }
        }

        /// <summary>
        /// Reads singleton and curMission without checks, so call it only while MissionActive is
        /// true.
        /// </summary>
        public static float CurMissionTimeLimit => singleton.curMission.timeLimit;

        /// <summary>
        /// Non-null from StartMission, including its intro cutscene, until EndMission; Update
        /// evaluates goals only while this is set and no cutscene is active.
        /// </summary>
        protected MissionDef curMission = null;

        /// <summary>
        /// Set by EndMission before any ending cutscene plays, so MissionSuccess, MissionFailure
        /// and MissionCleanup still know which mission ended after curMission is cleared.
        /// </summary>
        protected MissionDef lastMission = null;

        /// <summary>
        /// The giver that started the current mission; it supplies the cutscene position, the
        /// ending cutscenes and the default reset point. MissionSuccess clears it, while failure
        /// keeps it so the retry window can offer the same giver.
        /// </summary>
        protected MissionGiver lastMissionGiver = null;

        /// <summary>
        /// The director currently playing; while set, Update pins the player in place and skips
        /// goal checks, and SoundPlayedDuringMission, ResetDuringMission and
        /// ResetPointSetDuringMission ignore their calls.
        /// </summary>
        protected PlayableDirector activeMissionCutscene = null;

        /// <summary>
        /// Set by the skip console commands; while set, Update marks each goal it reaches as
        /// complete. It is cleared only by an idle Update, which runs with no mission active.
        /// </summary>
        protected bool skipThisMission = false;

        /// <summary>
        /// Set by CancelMission; the next goal check ends the mission as a failure whatever the
        /// combo state. StartMission and EndMission both clear it.
        /// </summary>
        protected bool cancelThisMission = false;

        /// <summary>
        /// Time.timeSinceLevelLoad at which the timer started; -1000 while idle. It is moved
        /// forward by InfiniteMissionTime while the intro plays or when timers are disabled.
        /// </summary>
        protected float curMissionStartedAt = -1000.0f;

        /// <summary>
        /// Positive once every goal is done, holding the time at which Update calls
        /// EndMission(true); -1 otherwise.
        /// </summary>
        protected float completeMissionAt = -1.0f;

        /// <summary>
        /// Seconds between the frame all goals complete and EndMission(true).
        /// </summary>
        protected const float MissionCompletionPause = 0.75f;

        /// <summary>
        /// Added to the start time to hold the timer off. Example: a start of 20 becomes 400020, so
        /// a 60 second limit would only run out at 400080.
        /// </summary>
        protected const float InfiniteMissionTime = 400000.0f;

        /// <summary>
        /// Active givers keyed by mission name, rebuilt by UpdateMissionGivers; if two active
        /// givers share a name, the first one in the cached array is kept. GetNearbyMission
        /// searches only this set.
        /// </summary>
        protected Dictionary<string, MissionGiver> trackedMissionGivers = new Dictionary<string, MissionGiver>();

        /// <summary>
        /// Seconds the player must be back on the ground before a HighScore goal may complete.
        /// </summary>
        public const float GroundedTimeUntilGoalTriggers = 0.5f;

        /// <summary>
        /// Filled by CheckMissionPreReqs with a key for every cached giver's mission name, so the
        /// console commands also use it to test whether a mission name exists in the scene.
        /// </summary>
        protected Dictionary<string, bool> missionGiverEnabledStates = new Dictionary<string, bool>();

        [HeaderAttribute("Missions")]

        [SerializeField]
        protected MissionDef[] missionDefs = null;

        [SerializeField]
        protected float missionGivingRadius = 5.0f;

        /// <summary>
        /// Stays null when missionDefs is empty; every lookup helper then returns its default.
        /// </summary>
        protected Dictionary<string, MissionDef> missionsByName = null;

        /// <summary>
        /// Pieces of the localization IDs for missions. Example: mission "x" gives
        /// "mission_x_name", and its goal 2 gives "mission_x_goals_2".
        /// </summary>
        protected const string MissionPrefix = "mission_";

        protected const string MissionNameSuffix = "_name";

        protected const string MissionGoalsSuffix = "_goals_";

        /// <summary>
        /// Fallback localization keys, one per goal type, that GetMissionGoalDesc uses when a goal
        /// has no goalDescLocID of its own; most are formatted with the goal's target value.
        /// </summary>
        protected const string MissionGoals_Collect = "missions_goals_collect";

        protected const string MissionGoals_DoAThing = "missions_goals_do a thing";

        protected const string MissionGoals_DoAThingPlural = "missions_goals_do a thing plural";

        protected const string MissionGoals_DoAGap = "missions_goals_do a gap";

        protected const string MissionGoals_DoTwist = "missions_goals_do twist";

        protected const string MissionGoals_MakeNoise = "missions_goals_make noise";

        protected const string MissionGoals_GetAScoreOf = "missions_goals_get a score of";

        protected const string MissionGoals_DoAComboWorth = "missions_goals_do a combo worth";

        protected const string MissionGoals_DoAComboFor = "missions_goals_do a combo for";

        protected const string MissionGoals_DoATrickWorth = "missions_goals_do a trick worth";

        protected const string MissionGoals_StayInCombo = "missions_goals_stay in combo";

        protected const string MissionGoals_EndCombo = "missions_goals_endcombo";

        protected const string MissionGoals_LandIt = "missions_goals_land it";

        protected const string MissionGoals_Bail = "missions_goals_bail";

        protected const string MissionGoals_StayBailed = "missions_goals_stay bailed";

        protected const string MissionGoals_SkateThrough = "missions_goals_skatethrough";

        protected const string MissionGoals_ReachPoint = "missions_goals_reach point";

        protected const string MissionGoals_StayNearPoint = "missions_goals_stay near point";

        protected const string MissionGoals_TouchThis = "missions_goals_touch this";

        protected const string MissionGoals_CantTouchThis = "missions_goals_cant touch this";

        protected const string MissionGoals_ToggleSwitch = "missions_goals__custom__hit the switch";

        protected const string MissionGoals_Reset = "missions_goals_reset";

        protected const string MissionGoals_SetResetPoint = "missions_goals_set reset point";

        protected const string MissionGoals_DontBail = "missions_goals_dont bail";

        /// <summary>
        /// Sound group played once, on the frame a goal changes from incomplete to complete.
        /// </summary>
        private const string Sound_CompletedGoal = "checkbox check";

        /// <summary>
        /// StartMissionGoals adds a 1-based counter to this name, giving "target_amount1",
        /// "target_amount2" and so on as Lua variables for the dialogue.
        /// </summary>
        public const string DialogVariable_TargetAmount = "target_amount";

        /// <summary>
        /// Both dialogue variables are reset to an empty string whenever a mission starts.
        /// </summary>
        public const string DialogVariable_Mood = "mood";

        public const string DialogVariable_Reaction = "reaction";

        /// <summary>
        /// The running MonitoringForDialogCompletion coroutine; while it is non-null,
        /// ResumeCutsceneAfterDialog ignores further requests.
        /// </summary>
        private Coroutine waitingForDialogCompletion = null;

        [SerializeField]
        protected MissionPreReq[] missionPreReqs = null;

        /// <summary>
        /// Cached once in Start. Unity's FindObjectsOfType returns only active objects, so keeping
        /// the array lets givers hidden later, by the unlock rules or by StartMission, be shown
        /// again.
        /// </summary>
        protected MissionGiver[] storedMissionGivers = null;

        /// <summary>
        /// Objects whose visibility follows a mission's saved completion, cached once in Start and
        /// updated by UpdateMissionToggled.
        /// </summary>
        protected MissionToggled[] storedMissionToggled = null;

        /// <summary>
        /// A mission's saved flag uses this prefix plus the lower-cased mission name;
        /// ClearAllMissionProgress removes all values with either prefix.
        /// </summary>
        public const string Missions_SaveHeader = "__mission_progress_";

        public const string Completion_SaveHeader = "__completion_progress_";

        /// <summary>
        /// Suffixes for the per-level summary that SaveMissionCompletion writes and
        /// GetLevelProgress reads back for any level.
        /// </summary>
        protected const string CompletionData_FinishedMissionsInLevel = "_finished_missions";

        protected const string CompletionData_TotalMissionsInLevel = "_total_missions";

        protected const string CompletionData_StoryBeatenInLevel = "_story_beaten";

        [Serializable]
        protected class MissionPreReq
        {
            public string[] primaryReqs;

            public string[] secondaryReqs;

            public int secondariesNeeded;

            public string[] missionToEnable;

            /// <summary>
            /// Builds a readable summary. Example: unlock {A, B}, primary {C}, secondary {D, E},
            /// needed 1 gives "unlocks: A, B", then "needs: C" and "needs 1 of: D, E" on separate
            /// lines.
            /// </summary>
            protected string GetDescription()
            {
                string theDesc = "unlocks: ";
                if (missionToEnable != null && missionToEnable.Length > 0)
                {
                    theDesc += missionToEnable[0];
                    for (int ToEnableName = 1; ToEnableName < missionToEnable.Length; ++ToEnableName)
                    {
                        theDesc += ", " + missionToEnable[ToEnableName];
                    }
                }

                if ((primaryReqs != null && primaryReqs.Length > 0) ||
                    (secondaryReqs != null && secondaryReqs.Length > 0))
                {
                    if (primaryReqs != null && primaryReqs.Length > 0)
                    {
                        theDesc += "\n";
                        theDesc += "needs: ";
                        theDesc += primaryReqs[0];
                        for (int primaryName = 1; primaryName < primaryReqs.Length; ++primaryName)
                        {
                            theDesc += ", " + primaryReqs[primaryName];
                        }
                    }
                    if (secondaryReqs != null && secondaryReqs.Length > 0)
                    {
                        theDesc += "\n";
                        theDesc += "needs " + secondariesNeeded + " of: ";
                        theDesc += secondaryReqs[0];
                        for (int secondaryName = 1; secondaryName < secondaryReqs.Length; ++secondaryName)
                        {
                            theDesc += ", " + secondaryReqs[secondaryName];
                        }
                    }
                }

                return theDesc;
            }
        }

        [Serializable]
        public class GapGateSequence
        {
            public string gapName;
            public int score;
            [Tooltip("The absolute maximum amount of time allowed to complete this gap")]
            public float timeLimit;
            [Tooltip("The maximum amount of time you can be grounded and not manualling while completing this gap")]
            public float maxNotManualling;
            [Tooltip("The maximum amount of time you can be grounded and not grinding while completing this gap")]
            public float maxNotGrinding;
            /// <summary>
            /// Passed in this order, or in reverse as well when bothWays is set.
            /// </summary>
            public GapGateZone[] gates;
            public bool bothWays = true;
            /// <summary>
            /// Unlike the other limits, this one defaults to one second, so a sequence checks time
            /// on the ground unless it is set to zero or less.
            /// </summary>
            [Tooltip("The maximum amount of time you can be grounded while completing this gap")]
            public float maxGrounded = 1.0f;
        }

        [HeaderAttribute("Gaps")]

        [SerializeField]
        protected GapGateSequence[] namedGaps = null;

        /// <summary>
        /// Ordered log, oldest first, of the gates one skateboard has passed, which EvaluateGaps
        /// scans for complete gap sequences.
        /// </summary>
        protected class SkateboardGapTracker
        {
            /// <summary>
            /// Snapshots the board's running totals of grounded, not-manualling and not-grinding
            /// time, so CheckGap can take differences between consecutive entries. Passing the gate
            /// at the end of the log again refreshes that entry instead of adding a new one, so
            /// passes A, A, B are logged as A, B, with A holding its latest time.
            /// </summary>
            public CompletedGapGate Log(GapGateZone theGapGate, ISkateboardGateway performingBoard)
            {
                CompletedGapGate theEntry = null;

                // checking this enables a gapper to get on a move train and let it roll them down the rail
                //   the train lets them keep grinding, which will keep the log updated, so they'll just loop forever
                // keeping it this way for now
                LinkedListNode<CompletedGapGate> lastLoggedGap = gapGateLog.Last;
                if (lastLoggedGap != null && lastLoggedGap.Value.theGapGate == theGapGate)
                {
                    theEntry = lastLoggedGap.Value;
                }
                else
                {
                    theEntry = new CompletedGapGate();
                    gapGateLog.AddLast(theEntry);
                }
                // Every field is overwritten, so a refreshed entry reflects only its most recent
                // pass.
                theEntry.theGapGate = theGapGate;
                theEntry.timeGapCompleted = Time.timeSinceLevelLoad;
                theEntry.groundedTime = performingBoard.Movement.TotalTimeGrounded;
                theEntry.notManuallingTime = performingBoard.Movement.TotalTimeNotManualling;
                theEntry.notGrindingTime = performingBoard.Movement.TotalTimeNotGrinding;
                return theEntry;
            }
            /// <summary>
            /// Appended in time order; PruneGapGateLogs trims old entries from the front, and
            /// EvaluateGaps clears the whole list after a match.
            /// </summary>
            public LinkedList<CompletedGapGate> gapGateLog = new LinkedList<CompletedGapGate>();
        }

        /// <summary>
        /// One logged gate pass; -1 marks values that have not been recorded.
        /// </summary>
        protected class CompletedGapGate
        {
            public GapGateZone theGapGate;
            public float timeGapCompleted = -1.0f;
            public float groundedTime = -1.0f;
            public float notManuallingTime = -1.0f;
            public float notGrindingTime = -1.0f;
        }

        /// <summary>
        /// One tracker per skateboard, created by GapGatePassed on that board's first gate pass.
        /// </summary>
        protected Dictionary<ISkateboardGateway, SkateboardGapTracker> completedGapLog =
            new Dictionary<ISkateboardGateway, SkateboardGapTracker>();

        /// <summary>
        /// Receives arrowTarget at the end of every Update; it is given null when no goal supplies
        /// a target.
        /// </summary>
        protected MissionObjectiveArrow objectiveArrow = null;

        /// <summary>
        /// Gap localization IDs are this prefix plus the lower-cased gap name.
        /// </summary>
        protected const string GapLocPrefix = "gaps_";

        /// <summary>
        /// Gate passes older than this many seconds are removed by PruneGapGateLogs, so a gap has
        /// to be completed within this window.
        /// </summary>
        const float GapCompletionTimeout = 120f;

        /// <summary>
        /// Does nothing before a manager has registered.
        /// </summary>
        public static void AssignObjectArrow(MissionObjectiveArrow newArrow)
        {
            if (singleton == null) return;
            singleton.objectiveArrow = newArrow;
        }

        /// <summary>
        /// Static and does not need the manager: it reads the summary saved under the level's scene
        /// name, so it works for levels that are not loaded; values that were never saved come back
        /// as whatever PersistenceManager's loaders return by default.
        /// </summary>
        public static void GetLevelProgress(GameLevels levelToCheck, out bool beatStory, out int finishedMissions, out int totalMissions)
        {
            // load completion data
            string sceneName = GetLevelScene(levelToCheck);

            beatStory = PersistenceManager.LoadBool(Completion_SaveHeader + CompletionData_StoryBeatenInLevel,
                true, sceneName);

            finishedMissions = PersistenceManager.LoadInt(Completion_SaveHeader + CompletionData_FinishedMissionsInLevel,
                true, sceneName);

            totalMissions = PersistenceManager.LoadInt(Completion_SaveHeader + CompletionData_TotalMissionsInLevel,
                true, sceneName);
        }

        /// <summary>
        /// Registers this instance; a duplicate is logged and then replaces the earlier one.
        /// </summary>
        protected void Awake()
        {
            if (singleton != null)
            {
                Debug.LogError("You have multiple MissionManager in the scene. Knock that crap off, or shit gunna get weird.");
            }

            singleton = this;
        }

        /// <summary>
        /// The order matters: goal objects and mission-only objects are hidden before anything
        /// else, and CollectMissionInfluenced must fill the cached arrays before
        /// UpdateMissionGivers iterates them.
        /// </summary>
        protected void Start()
        {
            if (missionDefs != null && missionDefs.Length > 0)
            {
                missionsByName = new Dictionary<string, MissionDef>();
                foreach (MissionDef curDef in missionDefs)
                {
                    // Throws on a duplicate mission name, which stops the rest of Start.
                    missionsByName.Add(curDef.missionName, curDef);
                    foreach (MissionGoalDef goalDef in curDef.goals)
                    {
                        // Hides the goal's scene objects until StartMissionGoals shows them for a
                        // run.
                        InitializeGoal(goalDef);
                    }

                    foreach (GameObject curObject in curDef.enabledDuringMission)
                    {
                        if (curObject == null)
                        {
                            Debug.Log("WARNING: Mission '" + curDef.missionName + "' has a NULL in their Enabled During Mission set");
                        }
                        else
                        {
                            // Mission-only objects stay hidden until StartMission activates them;
                            // MissionCleanup hides them again.
                            curObject.SetActive(false);
                        }
                    }
                }
            }
            CollectMissionInfluenced();
            UpdateMissionGivers();
        }

        /// <summary>
        /// Each frame does one of three things: pins the player while a mission cutscene plays,
        /// checks goals or waits out the completion pause while a mission runs, or clears the skip
        /// flag while idle. Gap evaluation, log pruning and the objective arrow then run every
        /// frame in any of these states.
        /// </summary>
        protected void Update()
        {
            // The first goal that offers a target usually wins; CollectItem can replace an earlier
            // target with a nearer item.
            Transform arrowTarget = null;

            if (activeMissionCutscene != null)
            {
                if (lastMissionGiver != null && lastMissionGiver.PlayerCutscenePos != null)
                {
                    // Done every frame while the cutscene plays, so the player stays at the
                    // giver's cutscene spot.
                    PlayerSkateboard.Teleport(lastMissionGiver.PlayerCutscenePos.position, lastMissionGiver.PlayerCutscenePos.rotation);
                }
            }
            else if (curMission != null)
            {
                // Once all goals are done, evaluation stops and only the pause countdown runs.
                if (completeMissionAt > 0.0f)
                {
                    if (completeMissionAt <= Time.timeSinceLevelLoad)
                    {
                        // Cleared before EndMission so the completion fires only once.
                        completeMissionAt = -1.0f;
                        EndMission(true);
                    }
                }
                else
                {
                    ISkateboardGateway player = PlayerSkateboard;
                    // allGoalsComplete falls on the first incomplete goal. anyGoalsInvalidated
                    // marks a lost goal in an unordered mission. skippingGoals, in an ordered
                    // mission, marks that an earlier goal was lost, so every later goal is reset.
                    bool allGoalsComplete = true;
                    bool anyGoalsInvalidated = false;
                    bool skippingGoals = false;
                    foreach (MissionGoalDef curGoal in curMission.goals)
                    {
                        // Goals after a lost goal in an ordered mission lose their progress and
                        // are not checked this frame.
                        if (skippingGoals)
                        {
                            ResetGoalDueToOtherGoal(curGoal);
                            continue;
                        }

                        // Completed goals stay completed unless their type can be invalidated;
                        // those are checked again every frame.
                        if (curGoal.wasCompleted && !curGoal.CanBeInvalidated) continue;

                        // Taken before the invalidatable reset below, so a goal that was complete
                        // last frame and stays complete does not play the sound again.
                        bool needToPlayCompletedGoalSound = !curGoal.wasCompleted;

                        if (curGoal.CanBeInvalidated)
                        {
                            // just re-set it every time, we'll evaluate it below
                            curGoal.wasCompleted = false;
                        }

                        if (skipThisMission)
                        {
                            // Skipping marks each goal reached as complete; ordered-mission stops
                            // still apply only to goals found incomplete.
                            curGoal.wasCompleted = true;
                        }
                        else switch (curGoal.goalType)
                            {
                                // Complete when every non-null item has been collected; all items
                                // are unlocked every frame. The arrow goes to the nearest
                                // uncollected item, with one unit of hysteresis: if the current
                                // target is 10 away, an item 9.5 away does not take over, because
                                // 10 - 1 = 9 is not greater than 9.5, but one 8.9 away does.
                                case MissionGoalTypes.CollectItem:
                                    
                                    curGoal.wasCompleted = true;
                                    foreach (SkateCollectible curItem in curGoal.collectionItems)
                                    {
                                        if (curItem == null) continue;

                                        curItem.SetLocked(false);

                                        if (!curItem.HasBeenCollected())
                                        {
                                            curGoal.wasCompleted = false;

                                            if (arrowTarget == null)
                                            {
                                                arrowTarget = curItem.transform;
                                            }
                                            else if (Vector3.Distance(PlayerSkateboard.Movement.transform.position, arrowTarget.position) - 1.0f >
                                                Vector3.Distance(PlayerSkateboard.Movement.transform.position, curItem.transform.position))
                                            {
                                                arrowTarget = curItem.transform;
                                            }
                                        }
                                    }
                                    break;
                                // The first check snapshots the session score; later frames add
                                // the change since the last frame to accumulatedScore. Example:
                                // goal 1000, snapshot 5000, session 5600 gives 600, and 6500 gives
                                // 1500. The goal then completes once the player is off any trick,
                                // not airborne and has been grounded for at least 0.5 seconds.
                                case MissionGoalTypes.HighScore:
                                    if (curGoal.lastSeenTotalScore < 0)
                                    {
                                        curGoal.lastSeenTotalScore = ScoreControl.ScoreSessionAccum;
                                    }
                                    else
                                    {
                                        // Only points earned after the snapshot count, and
                                        // accumulatedScore is not reset here, so points banked by
                                        // ResetGoalDueToOtherGoal carry over.
                                        curGoal.accumulatedScore += ScoreControl.ScoreSessionAccum - curGoal.lastSeenTotalScore;
                                        curGoal.lastSeenTotalScore = ScoreControl.ScoreSessionAccum;

                                        if (curGoal.accumulatedScore < curGoal.scoreGoal || player.Trick.IsBusy() ||
                                            player.IsOnAir || player.Movement.TimeSinceOnAir < GroundedTimeUntilGoalTriggers)
                                        {
                                            break;
                                        }
                                        curGoal.wasCompleted = true;
                                    }
                                    break;
                                // The first check snapshots the score and clears recent scores.
                                // After that, the current combo must reach scoreGoal when that is
                                // positive, and must have lasted timeGoal seconds when that is
                                // positive. Example: timeGoal 10 with a combo that began at 50
                                // fails at 58 and passes at 60 or later, provided the player is
                                // neither doing a trick nor airborne.
                                case MissionGoalTypes.HighCombo:
                                    if (curGoal.lastSeenTotalScore < 0)
                                    {
                                        curGoal.lastSeenTotalScore = ScoreControl.ScoreSessionAccum;
                                        ScoreControl.ClearRecentScores();
                                    }
                                    else
                                    {
                                        curGoal.lastSeenTotalScore = ScoreControl.ScoreSessionAccum;

                                        if ((curGoal.scoreGoal > 0 && ScoreControl.CurComboScore < curGoal.scoreGoal) ||
                                            (curGoal.timeGoal > 0 && (ScoreControl.CurComboScore <= 0 ||
                                            ScoreControl.ComboBeganAt <= 0.0f || Time.timeSinceLevelLoad - ScoreControl.ComboBeganAt < curGoal.timeGoal)) ||
                                            player.Trick.IsBusy() || player.IsOnAir)
                                        {
                                            break;
                                        }

                                        curGoal.wasCompleted = true;
                                    }
                                    break;
                                // The first check clears recent scores; after that, the goal
                                // completes when the last trick's score reaches scoreGoal, with no
                                // grounded or landing condition.
                                case MissionGoalTypes.BigTrick:
                                    if (curGoal.lastSeenTotalScore < 0)
                                    {
                                        curGoal.lastSeenTotalScore = ScoreControl.ScoreSessionAccum;
                                        ScoreControl.ClearRecentScores();
                                    }
                                    else
                                    {
                                        curGoal.lastSeenTotalScore = ScoreControl.ScoreSessionAccum;

                                        if (ScoreControl.LastTrickScore < curGoal.scoreGoal) break;

                                        curGoal.wasCompleted = true;
                                    }
                                    break;
                                // The first check clears the combo. A match is the named trick, or
                                // any trick of targetTrickCategory when that is not Invalid.
                                // Counting is allowed when the goal has no zones or the player is
                                // inside one; isIgnored holds that permission. Matches in the
                                // current combo are counted into numTricksInCurCombo and moved
                                // into numTricksBanked when the combo ends. Example: three needed
                                // and no zones; a combo with two matches ends with 2 banked, and
                                // one more match in the next combo makes 3.
                                case MissionGoalTypes.DoTrick:
                                    if (curGoal.lastSeenTotalScore < 0)
                                    {
                                        curGoal.lastSeenTotalScore = ScoreControl.ScoreSessionAccum;
                                        ScoreControl.ClearCombo();
                                    }
                                    else
                                    {
                                        curGoal.lastSeenTotalScore = ScoreControl.ScoreSessionAccum;
                                        bool isIgnored = true;

                                        // A null entry in the zone array is skipped, and if no
                                        // entry blocks, counting is refused.
                                        if (curGoal.trickZone != null && curGoal.trickZone.Length > 0)
                                        {
                                            isIgnored = false;
                                            for (int trickZoneID = 0; trickZoneID < curGoal.trickZone.Length; ++trickZoneID)
                                            {
                                                if (curGoal.trickZone[trickZoneID] == null) continue;

                                                if (curGoal.trickZone[trickZoneID].IsBlocked())
                                                {
                                                    isIgnored = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if (player.Combo.IsMidCombo())
                                        {
                                            if (isIgnored)
                                            {
                                                // recount the matching tricks in this combo
                                                curGoal.numTricksInCurCombo = 0;
                                                // Counted from scratch every frame from the full
                                                // combo history, so numTricksInCurCombo always
                                                // equals the matches currently in that history.
                                                for (LinkedListNode<ComboEntry> exerciseKid = player.Combo.CurComboHistory.Last; exerciseKid != null; exerciseKid = exerciseKid.Previous)
                                                {
                                                    if (exerciseKid.Value.theTrick == null) continue;

                                                    if (curGoal.targetTrickCategory != PlayTrick.TrickCategory.Invalid)
                                                    {
                                                        if (player.Trick.GetLastTrickCategory(exerciseKid.Value.theTrick) != curGoal.targetTrickCategory)
                                                        {
                                                            continue;
                                                        }
                                                        ++curGoal.numTricksInCurCombo;

                                                        // The history is cleared, so the single flip just
                                                        // found is banked at once; it would otherwise be
                                                        // lost on the next recount.
                                                        if (curGoal.targetTrickCategory == PlayTrick.TrickCategory.Flip)
                                                        {
                                                            // wipe out and bank any kickflips in combo
                                                            player.Combo.ClearComboHistory();
                                                            curGoal.numTricksBanked += curGoal.numTricksInCurCombo;
                                                            curGoal.numTricksInCurCombo = 0;
                                                            break;
                                                        }
                                                    }
                                                    else if (exerciseKid.Value.theTrick.Name == curGoal.targetTrickName)
                                                    {
                                                        ++curGoal.numTricksInCurCombo;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // bank any counted so far and reset the history
                                                if (curGoal.numTricksInCurCombo > 0)
                                                {
                                                    curGoal.numTricksBanked += curGoal.numTricksInCurCombo;
                                                    curGoal.numTricksInCurCombo = 0;
                                                }
                                                player.Combo.ClearComboHistory();
                                            }
                                        }
                                        else if (isIgnored && curGoal.numTricksInCurCombo > 0)
                                        {
                                            // combo ended, bank what we got
                                            curGoal.numTricksBanked += curGoal.numTricksInCurCombo;
                                            curGoal.numTricksInCurCombo = 0;
                                        }

                                        // Example: 2 banked and 1 in the current combo meets a
                                        // need of 3.
                                        curGoal.wasCompleted = (curGoal.numTricksInCurCombo + curGoal.numTricksBanked) >= curGoal.numTricksNeeded;

                                        if (curGoal.wasCompleted) break;

                                        // The arrow goes to the first zone only while the player
                                        // is outside every zone.
                                        if (isIgnored) break;

                                        if (curGoal.trickZone == null || curGoal.trickZone.Length == 0) break;

                                        if (arrowTarget == null)
                                        {
                                            arrowTarget = curGoal.trickZone[0].gameObject.transform;
                                        }
                                    }
                                    break;
                                // The first check clears the combo. After that, only the most
                                // recent gap in the combo history matters: the goal completes if
                                // its name equals targetGapName. Once true, the latch at the top
                                // of the loop keeps it, unless the goal type can be invalidated.
                                case MissionGoalTypes.DoGap:
                                    if (curGoal.lastSeenTotalScore < 0)
                                    {
                                        curGoal.lastSeenTotalScore = ScoreControl.ScoreSessionAccum;
                                        ScoreControl.ClearCombo();
                                    }
                                    else
                                    {
                                        curGoal.lastSeenTotalScore = ScoreControl.ScoreSessionAccum;
                                        LinkedListNode<ComboEntry> exerciseKid = player.Combo.CurComboHistory.Last;
                                        while (exerciseKid != null)
                                        {
                                            if (exerciseKid.Value.theGap != null)
                                            {
                                                curGoal.wasCompleted = (exerciseKid.Value.theGap.gapName == curGoal.targetGapName);
                                                break;
                                            }
                                            exerciseKid = exerciseKid.Previous;
                                        }

                                        if (arrowTarget != null || curGoal.wasCompleted)
                                        {
                                            break;
                                        }

                                        // Points the arrow at the first gate of the first named
                                        // gap whose name matches; nothing is set if that gap has
                                        // no gates.
                                        for (int gapID = 0; gapID < namedGaps.Length; ++gapID)
                                        {
                                            if (namedGaps[gapID].gapName == curGoal.targetGapName)
                                            {
                                                if (namedGaps[gapID].gates == null || namedGaps[gapID].gates.Length == 0) break;
                                                arrowTarget = namedGaps[gapID].gates[0].gameObject.transform;
                                                break;
                                            }
                                        }
                                    }
                                    break;
                                // Reads the newest combo entry with a trick; its twist must reach
                                // twistDegrees. If the goal has zones, the player must also be
                                // inside one of them on that frame. Unlike the score-based goals,
                                // there is no first-frame snapshot or clear.
                                case MissionGoalTypes.DoTwist:
                                    {
                                        LinkedListNode<ComboEntry> exerciseKid = player.Combo.CurComboHistory.Last;
                                        while (exerciseKid != null)
                                        {
                                            if (exerciseKid.Value.theTrick != null)
                                            {
                                                curGoal.wasCompleted = exerciseKid.Value.twistDegrees >= curGoal.twistDegrees;
                                                break;
                                            }
                                            exerciseKid = exerciseKid.Previous;
                                        }

                                        if (curGoal.wasCompleted && curGoal.trickZone != null && curGoal.trickZone.Length > 0)
                                        {
                                            curGoal.wasCompleted = false;
                                            for (int trickZoneID = 0; trickZoneID < curGoal.trickZone.Length; ++trickZoneID)
                                            {
                                                if (curGoal.trickZone[trickZoneID] == null) continue;

                                                if (curGoal.trickZone[trickZoneID].IsBlocked())
                                                {
                                                    curGoal.wasCompleted = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if (curGoal.wasCompleted) break;

                                        if (curGoal.trickZone == null || curGoal.trickZone.Length == 0) break;

                                        if (arrowTarget == null)
                                        {
                                            arrowTarget = curGoal.trickZone[0].gameObject.transform;
                                        }
                                    }
                                    break;
                                // soundsHeard is counted by SoundPlayedDuringMission; here it is
                                // only compared. Example: 3 of 5 needed keeps the arrow on the
                                // first zone.
                                case MissionGoalTypes.MakeNoise:

                                    curGoal.wasCompleted = (curGoal.soundsHeard >= curGoal.soundsNeeded);

                                    if (curGoal.wasCompleted) break;

                                    if (curGoal.trickZone == null || curGoal.trickZone.Length == 0) break;

                                    if (arrowTarget == null)
                                    {
                                        arrowTarget = curGoal.trickZone[0].gameObject.transform;
                                    }
                                    break;
                                // Complete once the player is off any trick, not airborne and the
                                // combo timeout has run down to zero or close to it.
                                case MissionGoalTypes.EndCombo:
                                    if (player.Trick.IsBusy() || player.IsOnAir ||
                                        !MathHelper.IsNearOrUnderZero(ScoreControl.ComboTimeoutRemaining)) break;

                                    curGoal.wasCompleted = true;
                                    break;
                                // Both types use the same distance test. When whenBailed is set
                                // and the rider has bailed, the crash body is measured instead of
                                // the board. Example: radius 3 at distance 2.5 completes; at 3.5
                                // the arrow points at the target if no earlier goal set one.
                                case MissionGoalTypes.ReachPoint:
                                case MissionGoalTypes.StayNearPoint:
                                    Vector3 comparePos = player.Movement.transform.position;
                                    if(curGoal.whenBailed && player.RiderBailed)
                                    {
                                        comparePos = player.Rider.CrashBody.position;
                                    }

                                    if (Vector3.Distance(comparePos, curGoal.targetPoint.position) > curGoal.targetPointRadius)
                                    {
                                        if (arrowTarget == null)
                                        {
                                            arrowTarget = curGoal.targetPoint;
                                        }
                                    }
                                    else
                                    {
                                        curGoal.wasCompleted = true;
                                    }

                                    // The marker is visible only while the goal is incomplete;
                                    // StartMissionGoals hides it, and it first shows on the first
                                    // check.
                                    curGoal.targetPoint.gameObject.SetActive(!(curGoal.wasCompleted));
                                    break;
                                // Completes as soon as any non-null detector is blocked. The arrow
                                // fallback uses the first detector, so that entry should not be
                                // null.
                                case MissionGoalTypes.TouchThis:
                                    if (curGoal.playerDetector == null) break;

                                    for (int detectorID = 0; detectorID < curGoal.playerDetector.Length; ++detectorID)
                                    {
                                        if (curGoal.playerDetector[detectorID] == null) continue;

                                        if (curGoal.playerDetector[detectorID].IsBlocked())
                                        {
                                            curGoal.wasCompleted = true;
                                            break;
                                        }
                                    }

                                    if (curGoal.wasCompleted) break;

                                    if (arrowTarget == null)
                                    {
                                        arrowTarget = curGoal.playerDetector[0].gameObject.transform;
                                    }
                                    break;
                                // Holds only while no detector is blocked; a null detector array
                                // leaves it incomplete, and entering a detector clears it again.
                                case MissionGoalTypes.CantTouchThis:
                                    if (curGoal.playerDetector == null) break;

                                    curGoal.wasCompleted = true;
                                    for (int detectorID = 0; detectorID < curGoal.playerDetector.Length; ++detectorID)
                                    {
                                        if (curGoal.playerDetector[detectorID] == null) continue;

                                        if (curGoal.playerDetector[detectorID].IsBlocked())
                                        {
                                            curGoal.wasCompleted = false;
                                            break;
                                        }
                                    }
                                    break;
                                // Walks the items in order. An uncollected item that comes first,
                                // or directly after a collected one, is the live item: active,
                                // unlocked and the arrow target. The next collectionGhosts - 1
                                // uncollected items are shown but locked. Example: five items with
                                // 1 collected and collectionGhosts 3: item 2 is live, items 3 and
                                // 4 are locked previews, and item 5 is left untouched. With
                                // collectionGhosts 0 only the live item is changed here.
                                case MissionGoalTypes.CollectInOrder:
                                    curGoal.wasCompleted = true;
                                    
                                    bool useThisOne = true;
                                    int ghostsInFront = 0;
                                    foreach (SkateCollectible curItem in curGoal.collectionItems)
                                    {
                                        if (curItem == null) continue;

                                        if (curItem.HasBeenCollected())
                                        {
                                            // A collected item lets the next uncollected one be
                                            // live, even when an earlier uncollected item is
                                            // already live.
                                            useThisOne = true;
                                            continue;
                                        }

                                        curGoal.wasCompleted = false;
                                        if (useThisOne || ghostsInFront > 0)
                                        {
                                            // don't lock it if it's part of the ghosts in front
                                            curItem.gameObject.SetActive(true);
                                            if (ghostsInFront > 0)
                                            {
                                                curItem.SetLocked(true);
                                            }
                                            else
                                            {
                                                curItem.SetLocked(false);

                                                if (arrowTarget == null)
                                                {
                                                    arrowTarget = curItem.gameObject.transform;
                                                }
                                            }
                                        }

                                        if (useThisOne)
                                        {
                                            useThisOne = false;
                                            // Starts the preview count. With collectionGhosts 0 or
                                            // 1 this is 0 or less, so no previews are shown.
                                            ghostsInFront = curGoal.collectionGhosts - 1;
                                        }
                                        else
                                        {
                                            ghostsInFront = Mathf.Max(ghostsInFront - 1, 0);
                                        }
                                    }
                                    break;
                                // Holds while the rider is bailed.
                                case MissionGoalTypes.Bail:
                                case MissionGoalTypes.StayBailed:
                                    if (!player.RiderBailed)
                                    {
                                        break;
                                    }

                                    curGoal.wasCompleted = true;
                                    break;
                                // Holds while a combo is in progress.
                                case MissionGoalTypes.StayInCombo:
                                    if (!player.Combo.IsMidCombo())
                                    {
                                        break;
                                    }

                                    curGoal.wasCompleted = true;
                                    break;
                                // Needs at least groundedTimeReq seconds on the ground since the
                                // last time airborne, and no trick playing.
                                case MissionGoalTypes.LandIt:
                                    if (player.Movement.TimeSinceOnAir < curGoal.groundedTimeReq ||
                                        player.Trick.IsPlayingTrick()) break;

                                    curGoal.wasCompleted = true;
                                    break;
                                // Completes while the switch is on. An earlier goal's arrow target
                                // is kept, and switchToToggle must be assigned.
                                case MissionGoalTypes.ToggleSwitch:
                                    if (!curGoal.switchToToggle.SwitchState)
                                    {
                                        if (arrowTarget != null) break;

                                        arrowTarget = curGoal.switchToToggle.gameObject.transform;
                                        break;
                                    }
                                    curGoal.wasCompleted = true;
                                    break;
                                // timesReset is counted by ResetDuringMission; here it is only
                                // compared.
                                case MissionGoalTypes.Reset:
                                    
                                    curGoal.wasCompleted = (curGoal.timesReset >= curGoal.resetsNeeded);

                                    if (curGoal.wasCompleted) break;

                                    if (curGoal.trickZone == null || curGoal.trickZone.Length == 0) break;

                                    if (arrowTarget == null)
                                    {
                                        arrowTarget = curGoal.trickZone[0].gameObject.transform;
                                    }
                                    break;
                                // resetPointsMade is counted by ResetPointSetDuringMission; here
                                // it is only compared.
                                case MissionGoalTypes.SetResetPoint:
                                    
                                    curGoal.wasCompleted = (curGoal.resetPointsMade >= curGoal.resetPointsNeeded);

                                    if (curGoal.wasCompleted) break;

                                    if (curGoal.trickZone == null || curGoal.trickZone.Length == 0) break;

                                    if (arrowTarget == null)
                                    {
                                        arrowTarget = curGoal.trickZone[0].gameObject.transform;
                                    }
                                    break;
                                // Holds while the rider has not bailed.
                                case MissionGoalTypes.DontBail:
                                    if(player.RiderBailed)
                                    {
                                        break;
                                    }

                                    curGoal.wasCompleted = true;
                                    break;
                            }

                        // A goal that can be invalidated and fails this frame resets every later
                        // goal in an ordered mission, and stops the loop in an unordered one so
                        // every goal can be reset below.
                        if (curGoal.CanBeInvalidated && !curGoal.wasCompleted)
                        {
                            if (curMission.doInOrder)
                            {
                                skippingGoals = true;
                            }
                            else
                            {
                                anyGoalsInvalidated = true;
                                allGoalsComplete = false;
                                break;
                            }
                        }

                        // when doing goals in order, stop at the first one that isn't done yet
                        if(!curGoal.wasCompleted)
                        {
                            // In an ordered mission the loop stops at the first incomplete goal,
                            // so later goals are neither checked nor given a sound. While
                            // skipping, the loop continues so the resets reach every later goal.
                            allGoalsComplete = false;

                            if (curMission.doInOrder && !skippingGoals)
                            {
                                break;
                            }
                            else
                            {
                                continue;
                            }
                        }

                        // Reached only by goals complete after this frame's check.
                        if (needToPlayCompletedGoalSound)
                        {
                            SoundManager.PlaySoundGroup(Sound_CompletedGoal, SoundManager.SoundCategories.UI, SoundManager.SoundEmitters.PC);
                        }
                    }

                    // Only unordered missions get here, since ordered ones reset later goals
                    // through skippingGoals instead. Every goal is reset, including completed ones
                    // that would otherwise stay completed.
                    if (anyGoalsInvalidated && !allGoalsComplete)
                    {
                        // a goal was thrown off, saw it was throw off this frame, but want to reset all the other goals in case
                        //   the fail condition was a precursor to a future completion
                        foreach (MissionGoalDef curGoal in curMission.goals)
                        {
                            ResetGoalDueToOtherGoal(curGoal);
                        }
                    }

                    // Completion is only scheduled here; the branch at the top of this block ends
                    // the mission after MissionCompletionPause.
                    if (allGoalsComplete)
                    {
                        completeMissionAt = Time.timeSinceLevelLoad + MissionCompletionPause;
                    }
                    // A time limit of 0 means no limit, so only a cancel ends such a mission.
                    else if ((cancelThisMission || (curMission.timeLimit > 0.0f && curMissionStartedAt + curMission.timeLimit <= Time.timeSinceLevelLoad)) && (cancelThisMission ||
                        MathHelper.IsNearOrUnderZero(ScoreControl.ComboTimeoutRemaining)))
                    {
                        EndMission(false);
                    }
                }
            }
            else
            {
                // The skip flag lasts only until the mission ends, so it never carries into the
                // next one.
                skipThisMission = false;
            }

            // Gaps are matched and old log entries pruned every frame, whether or not a mission is
            // active.
            EvaluateGaps();
            PruneGapGateLogs();

            if (objectiveArrow != null)
            {
                // A null target is passed on unchanged when no goal offers one.
                objectiveArrow.PointAtThis(arrowTarget);
            }
        }

        /// <summary>
        /// Run once from Start; objects that are inactive at that moment are not found, and objects
        /// spawned later are not added.
        /// </summary>
        protected void CollectMissionInfluenced()
        {
            storedMissionGivers = FindObjectsOfType<MissionGiver>();
            storedMissionToggled = FindObjectsOfType<MissionToggled>();
        }

        /// <summary>
        /// CheckMissionPreReqs runs first so each giver's activeInHierarchy reflects the new unlock
        /// state before the tracked set is rebuilt from the givers that are now active.
        /// </summary>
        protected void UpdateMissionGivers()
        {
            // should already be checked, but just be safe
            if (singleton == null) return;

            CheckMissionPreReqs();
            UpdateMissionToggled();

            singleton.trackedMissionGivers.Clear();
            foreach (MissionGiver curMission in storedMissionGivers)
            {
                if (curMission.gameObject.activeInHierarchy && !trackedMissionGivers.ContainsKey(curMission.MissionName))
                {
                    trackedMissionGivers.Add(curMission.MissionName, curMission);
                }
            }
        }

        /// <summary>
        /// Linear search for the tracked giver nearest to nearTo; if even the nearest is farther
        /// than missionGivingRadius, the result is null. Example: radius 5, nearest at 4.2 returns
        /// that giver; nearest at 6 returns null.
        /// </summary>
        public static MissionGiver GetNearbyMission(Transform nearTo)
        {
            if (singleton == null) return null;

            if (nearTo == null) return null;

            float nearestDist = float.PositiveInfinity;
            MissionGiver nearestGiver = null;

            foreach(KeyValuePair<string, MissionGiver> curMission in singleton.trackedMissionGivers)
            {
                float distance = Vector3.Distance(nearTo.position, curMission.Value.gameObject.transform.position);
                if (distance < nearestDist)
                {
                    nearestDist = distance;
                    nearestGiver = curMission.Value;
                }
            }

            if (nearestDist > singleton.missionGivingRadius) return null;

            return nearestGiver;
        }

        /// <summary>
        /// Builds the ID even for names that are not defined; it only requires that the manager
        /// exists and has definitions.
        /// </summary>
        public static string GetMissionNameLocID(string missionName)
        {
            if (singleton == null || singleton.missionsByName == null) return null;

            if (string.IsNullOrEmpty(missionName)) return null;

            return MissionPrefix + missionName + MissionNameSuffix;
        }

        /// <summary>
        /// As with the name ID, neither the mission nor the goal index is checked.
        /// </summary>
        public static string GetMissionGoalLocID(string missionName, int goalIndex)
        {
            if (singleton == null || singleton.missionsByName == null) return null;

            if (string.IsNullOrEmpty(missionName)) return null;

            return MissionPrefix + missionName + MissionGoalsSuffix + goalIndex;
        }

        /// <summary>
        /// Returns 0 for an unknown name, for a mission with no goal array, and when the manager is
        /// not ready.
        /// </summary>
        public static int GetNumMissionGoals(string missionName)
        {
            if (singleton == null || singleton.missionsByName == null) return 0;

            if (string.IsNullOrEmpty(missionName)) return 0;

            MissionDef theDef;
            if (!(singleton.missionsByName.TryGetValue(missionName, out theDef))) return 0;

            if (theDef.goals == null) return 0;

            return theDef.goals.Length;
        }

        /// <summary>
        /// Returns the shared definition object, so changes to its goals affect the live mission
        /// state.
        /// </summary>
        public static MissionDef GetMissionDefinition(string missionName)
        {
            if (singleton == null || singleton.missionsByName == null) return null;

            if (string.IsNullOrEmpty(missionName)) return null;

            MissionDef theDef;
            if (!(singleton.missionsByName.TryGetValue(missionName, out theDef))) return null;

            return theDef;
        }

        /// <summary>
        /// Null for an unknown mission or an index at or past the end of the goal array.
        /// </summary>
        public static MissionGoalDef GetMissionGoalDef(string missionName, int goalIndex)
        {
            if (singleton == null || singleton.missionsByName == null) return null;

            if (string.IsNullOrEmpty(missionName)) return null;

            MissionDef theDef;
            if (!(singleton.missionsByName.TryGetValue(missionName, out theDef))) return null;

            if (theDef.goals == null || goalIndex >= theDef.goals.Length) return null;

            return theDef.goals[goalIndex];
        }

        /// <summary>
        /// Reads the live per-run flag, not saved progress, so it describes the current or most
        /// recent run of that mission.
        /// </summary>
        public static bool IsMissionGoalCompleted(string missionName, int goalIndex)
        {
            if (singleton == null || singleton.missionsByName == null) return false;

            if (string.IsNullOrEmpty(missionName)) return false;

            MissionDef theDef;
            if (!(singleton.missionsByName.TryGetValue(missionName, out theDef))) return false;

            if (theDef.goals == null || theDef.goals.Length <= goalIndex) return false;

            return theDef.goals[goalIndex].wasCompleted;
        }

        /// <summary>
        /// Uses the goal's own localization ID when set; otherwise the type's fallback key. The
        /// text is then formatted with the goal's target values as "n0" strings, which use the
        /// current culture's digit grouping: a score goal of 25000 fills {0} with "25,000" in an
        /// English culture. A text that is still empty becomes a marker string.
        /// </summary>
        public static string GetMissionGoalDesc(string missionName, int goalIndex)
        {
            if (singleton == null || singleton.missionsByName == null) return null;

            if (string.IsNullOrEmpty(missionName)) return null;

            MissionDef theDef;
            if (!(singleton.missionsByName.TryGetValue(missionName, out theDef))) return null;

            if (theDef.goals == null || theDef.goals.Length <= goalIndex) return null;

            string theDesc = null;
            if (!string.IsNullOrEmpty(theDef.goals[goalIndex].goalDescLocID))
            {
                theDesc = LocalizationManager.GetTranslation(theDef.goals[goalIndex].goalDescLocID);
                if (string.IsNullOrEmpty(theDesc))
                {
                    // The marker has no placeholders, so the string.Format calls below return it
                    // unchanged.
                    theDesc = "INVALID LOC ID GIVEN";
                }
            }

            switch (theDef.goals[goalIndex].goalType)
            {
                case MissionGoalTypes.HighScore:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_GetAScoreOf);
                    }

                    theDesc = string.Format(theDesc, theDef.goals[goalIndex].scoreGoal.ToString("n0"));
                    break;
                case MissionGoalTypes.HighCombo:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        if (theDef.goals[goalIndex].scoreGoal <= 0 && theDef.goals[goalIndex].timeGoal > 0)
                        {
                            theDesc = LocalizationManager.GetTranslation(MissionGoals_DoAComboFor);
                        }
                        else
                        {
                            theDesc = LocalizationManager.GetTranslation(MissionGoals_DoAComboWorth);
                        }
                    }

                    // Both the score and time values are passed, so a template may use {0}, {1} or
                    // both.
                    theDesc = string.Format(theDesc, theDef.goals[goalIndex].scoreGoal.ToString("n0"),
                        theDef.goals[goalIndex].timeGoal.ToString("n0"));

                    
                    break;
                case MissionGoalTypes.BigTrick:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_DoATrickWorth);
                    }

                    theDesc = string.Format(theDesc, theDef.goals[goalIndex].scoreGoal.ToString("n0"));
                    break;
                case MissionGoalTypes.DoTrick:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        // The singular template is used only when exactly one trick is needed.
                        if (theDef.goals[goalIndex].numTricksNeeded == 1)
                        {
                            theDesc = LocalizationManager.GetTranslation(MissionGoals_DoAThing);
                        }
                        else
                        {
                            theDesc = LocalizationManager.GetTranslation(MissionGoals_DoAThingPlural);
                        }
                    }

                    // The category or trick name fills {0} and the needed count fills {1}.
                    if (theDef.goals[goalIndex].targetTrickCategory != PlayTrick.TrickCategory.Invalid)
                    {
                        theDesc = string.Format(theDesc, SkateboardTricks.GetLocalizedTrickCategoryName(theDef.goals[goalIndex].targetTrickCategory), theDef.goals[goalIndex].numTricksNeeded);
                    }
                    else
                    {
                        theDesc = string.Format(theDesc, SkateboardTricks.GetLocalizedTrickName(theDef.goals[goalIndex].targetTrickName), theDef.goals[goalIndex].numTricksNeeded);
                    }
                    break;
                case MissionGoalTypes.DoGap:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_DoAGap);
                    }

                    theDesc = string.Format(theDesc, GetLocalizedGapName(theDef.goals[goalIndex].targetGapName));
                    break;
                case MissionGoalTypes.DoTwist:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_DoTwist);
                    }

                    theDesc = string.Format(theDesc, theDef.goals[goalIndex].twistDegrees.ToString("n0"));
                    break;
                case MissionGoalTypes.MakeNoise:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_MakeNoise);
                    }

                    theDesc = string.Format(theDesc, theDef.goals[goalIndex].soundsNeeded.ToString("n0"));
                    break;
                case MissionGoalTypes.StayInCombo:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_StayInCombo);
                    }
                    break;
                case MissionGoalTypes.EndCombo:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_EndCombo);
                    }
                    break;
                case MissionGoalTypes.LandIt:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_LandIt);
                    }
                    break;
                case MissionGoalTypes.CollectItem:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_Collect);
                    }

                    // The count is the array length, null entries included.
                    theDesc = string.Format(theDesc, theDef.goals[goalIndex].collectionItems.Length.ToString("n0"));
                    break;
                case MissionGoalTypes.CollectInOrder:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_SkateThrough);
                    }
                    break;
                case MissionGoalTypes.Bail:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_Bail);
                    }
                    break;
                case MissionGoalTypes.StayBailed:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_StayBailed);
                    }
                    break;
                case MissionGoalTypes.ReachPoint:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_ReachPoint);
                    }
                    break;
                case MissionGoalTypes.StayNearPoint:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_StayNearPoint);
                    }
                    break;
                case MissionGoalTypes.TouchThis:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_TouchThis);
                    }
                    break;
                case MissionGoalTypes.CantTouchThis:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_CantTouchThis);
                    }
                    break;
                case MissionGoalTypes.ToggleSwitch:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_ToggleSwitch);
                    }
                    break;
                case MissionGoalTypes.Reset:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_Reset);
                    }

                    theDesc = string.Format(theDesc, theDef.goals[goalIndex].resetsNeeded.ToString("n0"));
                    break;
                case MissionGoalTypes.SetResetPoint:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_SetResetPoint);
                    }

                    theDesc = string.Format(theDesc, theDef.goals[goalIndex].resetPointsNeeded.ToString("n0"));
                    break;
                case MissionGoalTypes.DontBail:
                    if (string.IsNullOrEmpty(theDesc))
                    {
                        theDesc = LocalizationManager.GetTranslation(MissionGoals_DontBail);
                    }
                    break;
            }

            if (string.IsNullOrEmpty(theDesc))
            {
                theDesc = "NO DESC LOC ID GIVEN";
            }

            return theDesc;
        }

        /// <summary>
        /// Joins with commas the clothing codes of completed goals, in goal order. Example: goals 0
        /// and 2 completed with codes "a" and "b" give "a,b". Returns null with no mission, during
        /// any mission cutscene, or when no completed goal has a code.
        /// </summary>
        public static string GetCurMissionGoalClothing()
        {
            if (singleton == null || singleton.curMission == null || singleton.activeMissionCutscene != null) return null;

            string clothingCodes = null;

            for (int goalID = 0; goalID < singleton.curMission.goals.Length; ++goalID)
            {
                if (!singleton.curMission.goals[goalID].wasCompleted || string.IsNullOrEmpty(singleton.curMission.goals[goalID].goalClothing)) continue;

                if (string.IsNullOrEmpty(clothingCodes))
                {
                    clothingCodes = singleton.curMission.goals[goalID].goalClothing;
                }
                else
                {
                    clothingCodes += "," + singleton.curMission.goals[goalID].goalClothing;
                }
            }

            return clothingCodes;
        }

        /// <summary>
        /// Starts from the giver's cutscene position, and each completed goal with a resetOverride
        /// replaces it, so the last such goal in array order wins. It reads lastMissionGiver
        /// without a check, which StartMission sets for the running mission.
        /// </summary>
        public static Transform GetCurMissionResetPoint()
        {
            if (singleton == null || singleton.curMission == null) return null;

            Transform defaultResetPoint = singleton.lastMissionGiver.PlayerCutscenePos;

            for (int goalID = 0; goalID < singleton.curMission.goals.Length; ++goalID)
            {
                if (!singleton.curMission.goals[goalID].wasCompleted || singleton.curMission.goals[goalID].resetOverride == null) continue;

                defaultResetPoint = singleton.curMission.goals[goalID].resetOverride;
            }

            return defaultResetPoint;
        }

        /// <summary>
        /// False with no mission running; otherwise the mission definition's setting.
        /// </summary>
        public static bool CurMissionAllowsCustomResets()
        {
            if (singleton == null || singleton.curMission == null) return false;

            return singleton.curMission.allowCustomResetPoint;
        }

        /// <summary>
        /// Hides a goal's scene objects at load. StartMissionGoals shows them when the mission
        /// starts, and CleanupMissionGoals hides them again at the end.
        /// </summary>
        protected void InitializeGoal(MissionGoalDef goalDef)
        {
            if (goalDef.goalType == MissionGoalTypes.CollectItem || goalDef.goalType == MissionGoalTypes.CollectInOrder)
            {
                foreach (SkateCollectible curCollectible in goalDef.collectionItems)
                {
                    if (curCollectible == null) continue;

                    curCollectible.gameObject.SetActive(false);
                }
            }
            else if (goalDef.goalType == MissionGoalTypes.TouchThis || goalDef.goalType == MissionGoalTypes.CantTouchThis)
            {
                if (goalDef.playerDetector != null)
                {
                    for (int zoneID = 0; zoneID < goalDef.playerDetector.Length; ++zoneID)
                    {
                        if (goalDef.playerDetector[zoneID] == null)
                        {
                            Debug.LogWarning("WARNING: GoalDef has a NULL in their PlayerDetector set");
                        }
                        else
                        {
                            goalDef.playerDetector[zoneID].gameObject.SetActive(false);
                        }
                    }
                }
            }
            else if (goalDef.goalType == MissionGoalTypes.DoTrick || goalDef.goalType == MissionGoalTypes.DoTwist || goalDef.goalType == MissionGoalTypes.MakeNoise ||
                goalDef.goalType == MissionGoalTypes.Reset || goalDef.goalType == MissionGoalTypes.SetResetPoint)
            {
                if (goalDef.trickZone != null)
                {
                    for (int zoneID = 0; zoneID < goalDef.trickZone.Length; ++zoneID)
                    {
                        if (goalDef.trickZone[zoneID] == null)
                        {
                            Debug.LogWarning("WARNING: GoalDef has a NULL in their TrickZone set");
                        }
                        else
                        {
                            goalDef.trickZone[zoneID].gameObject.SetActive(false);
                        }
                    }
                }
            }
            else if (goalDef.goalType == MissionGoalTypes.ReachPoint || goalDef.goalType == MissionGoalTypes.StayNearPoint)
            {
                if (goalDef.targetPoint == null)
                {
                    Debug.LogWarning("WARNING: GoalDef has a NULL in their TargetPoint");
                    return;
                }

                goalDef.targetPoint.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Clears a goal's progress; setting lastSeenTotalScore to -1 makes the next check take a
        /// new snapshot. For score and combo goals, the current combo's points are moved into
        /// accumulatedScore and removed from the combo. Example: a combo worth 800 adds 800 to the
        /// goal and takes 800 from the combo. accumulatedScore itself is not cleared.
        /// </summary>
        protected void ResetGoalDueToOtherGoal(MissionGoalDef goalDef)
        {
            goalDef.wasCompleted = false;
            goalDef.lastSeenTotalScore = -1;
            if (goalDef.goalType == MissionGoalTypes.HighCombo || goalDef.goalType == MissionGoalTypes.HighScore)
            {
                goalDef.accumulatedScore += ScoreControl.CurComboScore;
                ScoreControl.EatPointsFromCombo(ScoreControl.CurComboScore);
            }

            goalDef.soundsHeard = 0;
            goalDef.timesReset = 0;
            goalDef.resetPointsMade = 0;
            goalDef.numTricksBanked = 0;
            goalDef.numTricksInCurCombo = 0;
        }

        /// <summary>
        /// Resets every goal's counters, shows its scene objects and numbers the dialogue target
        /// variables in goal order, but only for collect, high-score and high-combo goals. Example:
        /// goals HighScore 5000, TouchThis, CollectItem with 4 items give target_amount1 = "5,000"
        /// and target_amount2 = "4".
        /// </summary>
        protected void StartMissionGoals()
        {
            int dialogVarNum = 1;
            string dialogVarName = null;
            foreach (MissionGoalDef goalDef in singleton.curMission.goals)
            {
                goalDef.wasCompleted = false;
                goalDef.soundsHeard = 0;
                goalDef.timesReset = 0;
                goalDef.resetPointsMade = 0;
                goalDef.numTricksBanked = 0;
                goalDef.numTricksInCurCombo = 0;
                goalDef.lastSeenTotalScore = -1;
                goalDef.accumulatedScore = 0;
                // Every item is marked uncollected first, so progress from an earlier run does not
                // carry over.
                if (goalDef.goalType == MissionGoalTypes.CollectItem || goalDef.goalType == MissionGoalTypes.CollectInOrder)
                {
                    // With ghosts, only the first collectionGhosts items start visible. Example: 6
                    // items and 2 ghosts show the first two and hide the rest; Update then reveals
                    // more as items are collected.
                    int numToActivate = goalDef.collectionItems.Length;
                    bool firstCollectible = true;
                    if (goalDef.collectionGhosts > 0)
                    {
                        numToActivate = goalDef.collectionGhosts;
                    }

                    foreach (SkateCollectible curCollectible in goalDef.collectionItems)
                    {
                        if (curCollectible == null) continue;

                        curCollectible.SetCollected(false);

                        if (goalDef.goalType == MissionGoalTypes.CollectInOrder)
                        {
                            // An ordered mission locks every item at the start; otherwise only the
                            // first non-null item of a CollectInOrder goal starts unlocked. Update
                            // unlocks items as the goal comes up.
                            if (singleton.curMission.doInOrder)
                            {
                                curCollectible.SetLocked(true);
                            }
                            else if (firstCollectible)
                            {
                                curCollectible.SetLocked(false);
                            }
                            else
                            {
                                curCollectible.SetLocked(true);
                            }

                            if (goalDef.collectionGhosts == 0)
                            {
                                curCollectible.gameObject.SetActive(true);
                            }
                            else if (numToActivate > 0)
                            {
                                curCollectible.gameObject.SetActive(true);
                                numToActivate = Mathf.Max(numToActivate - 1, 0);
                            }
                            else
                            {
                                curCollectible.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            if (singleton.curMission.doInOrder)
                            {
                                curCollectible.SetLocked(true);
                            }
                            else
                            {
                                curCollectible.SetLocked(false);
                            }
                            curCollectible.gameObject.SetActive(true);
                        }
                        firstCollectible = false;
                    }

                    dialogVarName = DialogVariable_TargetAmount + dialogVarNum;
                    // The dialogue count includes null entries, as in the goal description.
                    int numNeeded = goalDef.collectionItems.Length;
                    DialogueLua.SetVariable(dialogVarName, numNeeded.ToString("n0"));
                    ++dialogVarNum;
                }
                else if (goalDef.goalType == MissionGoalTypes.TouchThis || goalDef.goalType == MissionGoalTypes.CantTouchThis)
                {
                    if (goalDef.playerDetector != null)
                    {

                        for (int zoneID = 0; zoneID < goalDef.playerDetector.Length; ++zoneID)
                        {
                            if (goalDef.playerDetector[zoneID] == null)
                            {
                                Debug.LogWarning("WARNING: GoalDef has a NULL in their PlayerDetector set");
                            }
                            else
                            {
                                goalDef.playerDetector[zoneID].gameObject.SetActive(true);
                            }
                        }
                    }
                }
                else if (goalDef.goalType == MissionGoalTypes.DoTrick || goalDef.goalType == MissionGoalTypes.DoTwist || goalDef.goalType == MissionGoalTypes.MakeNoise ||
                    goalDef.goalType == MissionGoalTypes.Reset || goalDef.goalType == MissionGoalTypes.SetResetPoint)
                {
                    if (goalDef.trickZone != null)
                    {
                        for (int zoneID = 0; zoneID < goalDef.trickZone.Length; ++zoneID)
                        {
                            if (goalDef.trickZone[zoneID] == null)
                            {
                                Debug.LogWarning("WARNING: GoalDef has a NULL in their TrickZone set");
                            }
                            else
                            {
                                goalDef.trickZone[zoneID].gameObject.SetActive(true);
                            }
                        }
                    }
                }
                else if (goalDef.goalType == MissionGoalTypes.ReachPoint || goalDef.goalType == MissionGoalTypes.StayNearPoint)
                {
                    if (goalDef.targetPoint == null)
                    {
                        Debug.LogWarning("WARNING: GoalDef has a NULL in their TargetPoint");
                        continue;
                    }

                    // Target markers start hidden; Update shows them on the goal's first check
                    // while it is incomplete.
                    goalDef.targetPoint.gameObject.SetActive(false);
                }
                else if (goalDef.goalType == MissionGoalTypes.HighScore || goalDef.goalType == MissionGoalTypes.HighCombo)
                {
                    // Only the score target is exposed; a high-combo goal's time target is not.
                    dialogVarName = DialogVariable_TargetAmount + dialogVarNum;
                    DialogueLua.SetVariable(dialogVarName, goalDef.scoreGoal.ToString("n0"));
                    ++dialogVarNum;
                }
            }
        }

        /// <summary>
        /// Hides every goal object of the current mission. EndMission calls it before clearing
        /// curMission, since this reads curMission.goals.
        /// </summary>
        protected void CleanupMissionGoals()
        {
            foreach (MissionGoalDef goalDef in singleton.curMission.goals)
            {
                if (goalDef.goalType == MissionGoalTypes.CollectItem || goalDef.goalType == MissionGoalTypes.CollectInOrder)
                {
                    foreach (SkateCollectible curCollectible in goalDef.collectionItems)
                    {
                        if (curCollectible == null) continue;

                        curCollectible.gameObject.SetActive(false);
                    }
                }
                else if (goalDef.goalType == MissionGoalTypes.TouchThis || goalDef.goalType == MissionGoalTypes.CantTouchThis)
                {
                    if (goalDef.playerDetector != null)
                    {
                        for (int zoneID = 0; zoneID < goalDef.playerDetector.Length; ++zoneID)
                        {
                            if (goalDef.playerDetector[zoneID] == null)
                            {
                                Debug.LogWarning("WARNING: GoalDef has a NULL in their PlayerDetector set");
                            }
                            else
                            {
                                goalDef.playerDetector[zoneID].gameObject.SetActive(false);
                            }
                        }
                    }
                }
                else if (goalDef.goalType == MissionGoalTypes.DoTrick || goalDef.goalType == MissionGoalTypes.DoTwist || goalDef.goalType == MissionGoalTypes.MakeNoise ||
                    goalDef.goalType == MissionGoalTypes.Reset || goalDef.goalType == MissionGoalTypes.SetResetPoint)
                {
                    if (goalDef.trickZone != null)
                    {
                        for (int zoneID = 0; zoneID < goalDef.trickZone.Length; ++zoneID)
                        {
                            if (goalDef.trickZone[zoneID] == null)
                            {
                                Debug.LogWarning("WARNING: GoalDef has a NULL in their TrickZone set");
                            }
                            else
                            {
                                goalDef.trickZone[zoneID].gameObject.SetActive(false);
                            }
                        }
                    }
                }
                else if (goalDef.goalType == MissionGoalTypes.ReachPoint || goalDef.goalType == MissionGoalTypes.StayNearPoint)
                {
                    if (goalDef.targetPoint == null)
                    {
                        Debug.LogWarning("WARNING: GoalDef has a NULL in their TargetPoint");
                        continue;
                    }

                    goalDef.targetPoint.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Called with the name of each sound group played. It adds to soundsHeard for MakeNoise
        /// goals that want that group, when the goal has no zones or the player is inside one. It
        /// uses singleton without a null check and ignores calls during mission cutscenes.
        /// </summary>
        public static void SoundPlayedDuringMission(string soundGroup)
        {
            if (singleton.activeMissionCutscene != null || singleton.curMission == null ) return;

            foreach (MissionGoalDef goalDef in singleton.curMission.goals)
            {
                switch (goalDef.goalType)
                {
                    case MissionGoalTypes.MakeNoise:

                        bool isIgnored = true;

                        if (goalDef.trickZone != null && goalDef.trickZone.Length > 0)
                        {
                            isIgnored = false;
                            for (int trickZoneID = 0; trickZoneID < goalDef.trickZone.Length; ++trickZoneID)
                            {
                                if (goalDef.trickZone[trickZoneID] == null) continue;

                                if (goalDef.trickZone[trickZoneID].IsBlocked())
                                {
                                    isIgnored = true;
                                    break;
                                }
                            }
                        }

                        if(isIgnored && soundGroup == goalDef.targetSoundGroup)
                        {
                            ++(goalDef.soundsHeard);
                        }
                        break;
                }

                // In an ordered mission the first incomplete goal is still processed before the
                // loop stops, so only goals up to the current one can count.
                if (!(goalDef.wasCompleted) && singleton.curMission.doInOrder) break;
            }
        }

        /// <summary>
        /// Adds one to timesReset for Reset goals that have no zones or whose zones hold the
        /// player; ordered missions stop after the first incomplete goal, as for sounds.
        /// </summary>
        public static void ResetDuringMission()
        {
            if (singleton.activeMissionCutscene != null || singleton.curMission == null) return;

            foreach (MissionGoalDef goalDef in singleton.curMission.goals)
            {
                switch (goalDef.goalType)
                {
                    case MissionGoalTypes.Reset:

                        bool isIgnored = true;

                        if (goalDef.trickZone != null && goalDef.trickZone.Length > 0)
                        {
                            isIgnored = false;
                            for (int trickZoneID = 0; trickZoneID < goalDef.trickZone.Length; ++trickZoneID)
                            {
                                if (goalDef.trickZone[trickZoneID] == null) continue;

                                if (goalDef.trickZone[trickZoneID].IsBlocked())
                                {
                                    isIgnored = true;
                                    break;
                                }
                            }
                        }

                        if (isIgnored)
                        {
                            ++(goalDef.timesReset);
                        }
                        break;
                }

                if (!(goalDef.wasCompleted) && singleton.curMission.doInOrder) break;
            }
        }

        /// <summary>
        /// Adds one to resetPointsMade for SetResetPoint goals, with the same zone and
        /// ordered-mission rules as ResetDuringMission.
        /// </summary>
        public static void ResetPointSetDuringMission()
        {
            if (singleton.activeMissionCutscene != null || singleton.curMission == null) return;

            foreach (MissionGoalDef goalDef in singleton.curMission.goals)
            {
                switch (goalDef.goalType)
                {
                    case MissionGoalTypes.SetResetPoint:

                        bool isIgnored = true;

                        if (goalDef.trickZone != null && goalDef.trickZone.Length > 0)
                        {
                            isIgnored = false;
                            for (int trickZoneID = 0; trickZoneID < goalDef.trickZone.Length; ++trickZoneID)
                            {
                                if (goalDef.trickZone[trickZoneID] == null) continue;

                                if (goalDef.trickZone[trickZoneID].IsBlocked())
                                {
                                    isIgnored = true;
                                    break;
                                }
                            }
                        }

                        if (isIgnored)
                        {
                            ++(goalDef.resetPointsMade);
                        }
                        break;
                }

                if (!(goalDef.wasCompleted) && singleton.curMission.doInOrder) break;
            }
        }

        /// <summary>
        /// Only sets a flag; Update fails the mission on its next goal check, which does not happen
        /// during a cutscene or the completion pause.
        /// </summary>
        public static void CancelMission()
        {
            if (!MissionActive) return;

            singleton.cancelThisMission = true;
        }

        /// <summary>
        /// Returns false if the manager or its definitions are missing, the giver or its mission
        /// name is empty, a mission is already running, or the name is unknown. It turns off every
        /// dialogue actor except the giver's and the player-position one and clears the combo
        /// before looking up the name, so those steps happen even when the lookup fails. It then
        /// sets up the mission and either plays the intro cutscene or starts the timer.
        /// </summary>
        public static bool StartMission(MissionGiver missionGiver)
        {
            if (singleton == null || singleton.missionsByName == null || missionGiver == null || String.IsNullOrEmpty(missionGiver.MissionName)) return false;

            if (singleton.curMission != null) return false;

            singleton.cancelThisMission = false;

            // kill all the mission giver convos, re-enable the one for this mission
            foreach(DialogueActor curActor in FindObjectsOfType<DialogueActor>())
            {
                curActor.enabled = false;
            }

            DialogueActor missionSaver = missionGiver.GetComponent<DialogueActor>();
            if (missionSaver != null)
            {
                missionSaver.enabled = true;
            }

            if(missionGiver.PlayerCutscenePos != null)
            {
                DialogueActor playerActor = missionGiver.PlayerCutscenePos.gameObject.GetComponent<DialogueActor>();
                if (playerActor != null)
                {
                    playerActor.enabled = true;
                }
            }

            ScoreControl.ClearCombo();

            MissionDef newMission;
            if (!(singleton.missionsByName.TryGetValue(missionGiver.MissionName, out newMission))) return false;

            singleton.curMission = newMission;
            singleton.lastMissionGiver = missionGiver;

            foreach(GameObject curObject in newMission.enabledDuringMission)
            {
                if (curObject == null)
                {
                    Debug.LogWarning("WARNING: Mission '" + newMission.missionName + "' has a NULL in their Enabled During Mission set");
                    continue;
                }

                curObject.SetActive(true);
            }

            // Hides every other cached giver; they come back when UpdateMissionGivers runs after
            // success or failure.
            foreach (MissionGiver curMission in singleton.storedMissionGivers)
            {
                if (curMission != missionGiver)
                {
                    curMission.gameObject.SetActive(false);
                }
            }

            DialogueLua.SetVariable(DialogVariable_Mood, "");
            DialogueLua.SetVariable(DialogVariable_Reaction, "");

            singleton.StartMissionGoals();

            if (missionGiver.MissionCutscene != null)
            {
                // needed so you don't end up in the mission with a weird reset point
                if (missionGiver.PlayerCutscenePos != null)
                {
                    PlayerSkateboard.Teleport(missionGiver.PlayerCutscenePos.position, missionGiver.PlayerCutscenePos.rotation);
                }

                singleton.activeMissionCutscene = missionGiver.MissionCutscene;
                // IntroCutsceneEnded removes this handler when the director stops, so a reused
                // director does not call it again.
                singleton.activeMissionCutscene.stopped += singleton.IntroCutsceneEnded;
                singleton.activeMissionCutscene.Play();

                // The timer is held back while the intro plays; IntroCutsceneEnded sets the real
                // start time.
                singleton.curMissionStartedAt = Time.timeSinceLevelLoad + InfiniteMissionTime;
                // Run after curMission and the cutscene are set, so toggled objects switch to
                // their cutscene or mission states.
                singleton.UpdateMissionToggled();
            }
            else
            {
                if (singleton.curMission.allowCustomResetPoint)
                {
                    // Without an intro, the reset position is saved right away; with one,
                    // IntroCutsceneEnded saves it after the cutscene.
                    PlayerSkateboard.SaveResetPosition(true);
                }

                singleton.curMissionStartedAt = Time.timeSinceLevelLoad;
                if (OptionsManager.DisableMissionTimers)
                {
                    singleton.curMissionStartedAt += InfiniteMissionTime; 
                }

                singleton.UpdateMissionToggled();
            }

            // the actor on the mission giver picks the mission music
            if (missionSaver != null && OptionsManager.EnableMissionMusic)
            {
                SoundManager.MissionMusicPlaylist.Play(missionSaver.actor);
            }

            return true;
        }

        /// <summary>
        /// Ends the running mission; returns false if none is running. A success or failure
        /// cutscene on the giver plays first and its stopped handler runs the result; otherwise the
        /// result runs now. In every case the goal objects are hidden and the mission state is
        /// cleared before this returns, even while an ending cutscene is still playing.
        /// </summary>
        public static bool EndMission(bool completedGoals)
        {
            if (singleton == null) return false;

            if (singleton.curMission == null) return false;

            // Must be set before the result handlers run, because they read lastMission, not
            // curMission.
            singleton.lastMission = singleton.curMission;

            DialogueActor savingActor = singleton.lastMissionGiver.GetComponent<DialogueActor>();
            if (completedGoals && singleton.lastMissionGiver.SuccessCutscene != null)
            {
                // needed so you don't end up out in a level with a weird reset point
                if (singleton.lastMissionGiver.PlayerCutscenePos != null)
                {
                    PlayerSkateboard.Teleport(singleton.lastMissionGiver.PlayerCutscenePos.position, singleton.lastMissionGiver.PlayerCutscenePos.rotation);
                }

                singleton.activeMissionCutscene = singleton.lastMissionGiver.SuccessCutscene;
                singleton.activeMissionCutscene.stopped += singleton.DelayedMissionSuccess;
                singleton.activeMissionCutscene.Play();

                // Completion is saved when the success cutscene starts, and MissionSuccess saves
                // it again when the cutscene stops.
                SaveMissionCompletion(singleton.lastMission.missionName, true);
            }
            else if (!completedGoals && singleton.lastMissionGiver.FailureCutscene != null)
            {
                // needed so you don't end up out in a level with a weird reset point
                if (singleton.lastMissionGiver.PlayerCutscenePos != null)
                {
                    PlayerSkateboard.Teleport(singleton.lastMissionGiver.PlayerCutscenePos.position, singleton.lastMissionGiver.PlayerCutscenePos.rotation);
                }

                singleton.activeMissionCutscene = singleton.lastMissionGiver.FailureCutscene;
                singleton.activeMissionCutscene.stopped += singleton.DelayedMissionFailure;
                singleton.activeMissionCutscene.Play();
            }
            else
            {
                // No ending cutscene, so the handlers run immediately; they also use
                // lastMissionGiver, which must still be set.
                singleton.activeMissionCutscene = null;
                if (completedGoals)
                {
                    singleton.MissionSuccess();
                }
                else
                {
                    singleton.MissionFailure();
                }
            }

            // Must run while curMission is still set, since it walks that mission's goals.
            singleton.CleanupMissionGoals();

            singleton.curMission = null;
            // Restores the idle start-time value.
            singleton.curMissionStartedAt = -1000.0f;
            singleton.cancelThisMission = false;
            // Run after curMission is cleared, so toggled objects take their outside-mission
            // state, or their cutscene state while an ending cutscene plays.
            singleton.UpdateMissionToggled();
            
            return true;
        }

        /// <summary>
        /// Stopped handler for the intro: unsubscribes, clears the cutscene and starts the mission
        /// timer now, still pushing it out when timers are disabled. It then refreshes toggled
        /// objects and saves the reset position if custom resets are allowed.
        /// </summary>
        public void IntroCutsceneEnded(PlayableDirector theCutscene)
        {
            activeMissionCutscene.stopped -= IntroCutsceneEnded;
            activeMissionCutscene = null;
            curMissionStartedAt = Time.timeSinceLevelLoad;
            if (OptionsManager.DisableMissionTimers)
            {
                curMissionStartedAt += InfiniteMissionTime;
            }
            UpdateMissionToggled();
            if (curMission.allowCustomResetPoint)
            {
                PlayerSkateboard.SaveResetPosition(true);
            }
        }

        /// <summary>
        /// Stopped handler for the success cutscene; it unsubscribes and clears the cutscene before
        /// MissionSuccess so MissionCutsceneActive reads false there.
        /// </summary>
        public void DelayedMissionSuccess(PlayableDirector theCutscene)
        {
            activeMissionCutscene.stopped -= DelayedMissionSuccess;
            activeMissionCutscene = null;
            MissionSuccess();
        }

        /// <summary>
        /// Stopped handler for the failure cutscene, handled the same way as the success one.
        /// </summary>
        public void DelayedMissionFailure(PlayableDirector theCutscene)
        {
            activeMissionCutscene.stopped -= DelayedMissionFailure;
            activeMissionCutscene = null;
            MissionFailure();
        }

        /// <summary>
        /// Hides the last mission's mission-only objects and stops the mission music.
        /// </summary>
        private void MissionCleanup()
        {
            foreach (GameObject curObject in singleton.lastMission.enabledDuringMission)
            {
                if (curObject == null)
                {
                    Debug.Log("WARNING: Mission '" + singleton.lastMission.missionName + "' has a NULL in their Enabled During Mission set");
                    continue;
                }

                curObject.SetActive(false);
            }

            SoundManager.MissionMusicPlaylist.Stop();
        }

        /// <summary>
        /// Does nothing while IsExiting is set. It cleans up, raises the event, shows the
        /// completion UI and saves the completion before re-running the unlock rules, so missions
        /// this one unlocks appear at once. Last, it clears the giver and loads the mission's next
        /// scene if one is named.
        /// </summary>
        private void MissionSuccess()
        {
            if (singleton == null || IsExiting) return;

            MissionCleanup();

            OnMissionCompleted?.Invoke(singleton.lastMission);

            UIManager.ShowMissionCompletion(singleton.lastMission.missionName);

            SaveMissionCompletion(singleton.lastMission.missionName, true);
            UpdateMissionGivers();
            this.lastMissionGiver = null;

            if (!String.IsNullOrEmpty(singleton.lastMission.loadOnCompletion))
            {
                LoadingManager.LoadScene(singleton.lastMission.loadOnCompletion);
            }
        }

        /// <summary>
        /// Keeps lastMissionGiver so the retry window can offer the same giver; no completion is
        /// saved.
        /// </summary>
        private void MissionFailure()
        {
            if (singleton == null || IsExiting) return;

            MissionCleanup();

            OnMissionFailed?.Invoke(singleton.lastMission);

            UpdateMissionGivers();
            if (this.lastMissionGiver != null)
            {
                UIManager.ShowMissionRetryWindow(this.lastMissionGiver);
            }
        }

        /// <summary>
        /// Saves one mission's flag, then recomputes the level summary from every unlock rule. The
        /// total counts the missionToEnable names, the finished count is those whose saved flag is
        /// set, and a rule with no unlocks and one primary mission sets the story flag. Example:
        /// rules {A, B}, {C} and {nothing, primary F} give a total of 3; with A and C saved, 2
        /// finished; story beaten equals F's flag.
        /// </summary>
        public static void SaveMissionCompletion(string missionName, bool isComplete, string sceneName = null)
        {
            if (String.IsNullOrEmpty(missionName))
            {
                Debug.LogWarning("You're trying to save the completion of a NULL mission. Might wanna see to that.");
                return;
            }

            // The key is lower-cased, so names that differ only in case share one saved flag.
            PersistenceManager.SaveBool(Missions_SaveHeader + missionName.ToLowerInvariant(), isComplete, true, sceneName);

            GetCurLevel();

            int numMissionsInScene = 0;
            int numCompletedInScene = 0;
            for (int prereqID = 0; prereqID < singleton.missionPreReqs.Length; ++prereqID)
            {
                MissionPreReq curPrereq = singleton.missionPreReqs[prereqID];
                numMissionsInScene += curPrereq.missionToEnable.Length;

                if (curPrereq.missionToEnable.Length == 0)
                {
                    // a pre-req that unlocks nothing and has a single primary req marks the story being beaten
                    if(curPrereq.primaryReqs.Length == 1)
                    {
                        bool beenBeaten = (LoadMissionCompletion(curPrereq.primaryReqs[0]));
                        PersistenceManager.SaveBool(Completion_SaveHeader + CompletionData_StoryBeatenInLevel, beenBeaten, true, sceneName);
                    }
                    continue;
                }

                for(int unlockID = 0; unlockID < curPrereq.missionToEnable.Length; ++unlockID)
                {
                    if (LoadMissionCompletion(curPrereq.missionToEnable[unlockID]))
                    {
                        ++numCompletedInScene;
                    }
                }
            }

            PersistenceManager.SaveInt(Completion_SaveHeader + CompletionData_TotalMissionsInLevel, numMissionsInScene, true, sceneName);
            PersistenceManager.SaveInt(Completion_SaveHeader + CompletionData_FinishedMissionsInLevel, numCompletedInScene, true, sceneName);

            UnlocksManager.UpdateAchievementCompletion();
        }

        /// <summary>
        /// Lower-cases the name the same way as SaveMissionCompletion, so lookups ignore case; an
        /// empty name is logged and returns false.
        /// </summary>
        public static bool LoadMissionCompletion(string missionName, string sceneName = null)
        {
            if (String.IsNullOrEmpty(missionName))
            {
                Debug.LogWarning("You're trying to load the completion of a NULL mission. Might wanna see to that.");
                return false;
            }

            return PersistenceManager.LoadBool(Missions_SaveHeader + missionName.ToLowerInvariant(), true, sceneName);
        }

        /// <summary>
        /// Removes every saved mission flag and level summary, whatever its scene.
        /// </summary>
        public static void ClearAllMissionProgress()
        {
            PersistenceManager.ClearValuesOfType(Completion_SaveHeader);
            PersistenceManager.ClearValuesOfType(Missions_SaveHeader);
        }

        /// <summary>
        /// Console command. During a mission it sets the skip flag, unless the mission is a primary
        /// prerequisite. Otherwise it marks complete the first cached giver, in FindObjectsOfType
        /// order, that is not saved as complete, is active and is not a primary prerequisite, then
        /// re-runs the unlock rules.
        /// </summary>
        [ConsoleCommand("")]
        public static void SkipNextMission()
        {
            if (singleton == null) return;

            if (singleton.storedMissionGivers == null) return;

            if(MissionActive)
            {
                if (IsThisMissionPrimaryReq(singleton.curMission.missionName))
                {
                    return;
                }
                singleton.skipThisMission = true;
                return;
            }

            string missionToSkip = null;
            // first one here will be the one after the last one we've completed
            for (int missionID = 0; missionID < singleton.storedMissionGivers.Length; ++missionID)
            {
                missionToSkip = singleton.storedMissionGivers[missionID].MissionName;
                if (LoadMissionCompletion(singleton.storedMissionGivers[missionID].MissionName))
                {
                    // already completed, nothing to skip
                    missionToSkip = null;
                    continue;
                }
                // if we can't do it (because we have to do others first), continue
                if (!(singleton.storedMissionGivers[missionID].gameObject.activeInHierarchy))
                {
                    missionToSkip = null;
                    continue;
                }


                // if it's a prereq for a bunch of other missions, don't just skip to that one
                if (IsThisMissionPrimaryReq(singleton.storedMissionGivers[missionID].MissionName))
                {
                    missionToSkip = null;
                    continue;
                }

                break;
            }

            if(!String.IsNullOrEmpty(missionToSkip) && singleton.missionGiverEnabledStates.ContainsKey(missionToSkip))
            {
                SaveMissionCompletion(missionToSkip, true);
                singleton.UpdateMissionGivers();
                Debug.Log("Unlocking mission: " + missionToSkip);
                return;
            }
            
            Debug.Log("No missions remaining to unlock");
        }

        /// <summary>
        /// Starts one coroutine that resumes the director after dialogue ends; calls made while one
        /// is already waiting are ignored, not queued.
        /// </summary>
        public static void ResumeCutsceneAfterDialog(PlayableDirector directorToResume)
        {
            if (singleton == null || singleton.waitingForDialogCompletion != null) return;

            singleton.waitingForDialogCompletion = singleton.StartCoroutine(singleton.MonitoringForDialogCompletion(directorToResume));
        }

        /// <summary>
        /// Waits one second of unscaled time, then polls once per fixed step while a conversation
        /// is active. It resumes the director only if it still exists and is paused, and finally
        /// clears the handle so another request can start.
        /// </summary>
        IEnumerator MonitoringForDialogCompletion(PlayableDirector directorToResume)
        {
            yield return new WaitForSecondsRealtime(1.0f);

            while (Application.isPlaying && DialogueManager.IsConversationActive)
            {
                yield return new WaitForFixedUpdate();
            }

            if(Application.isPlaying && directorToResume != null && directorToResume.state == PlayState.Paused)
            {
                directorToResume.Play();
            }

            waitingForDialogCompletion = null;
        }

        /// <summary>
        /// Looks up "gaps_" plus the lower-cased name. Example: "Big Gap" is looked up as "gaps_big
        /// gap"; with no translation, the raw name with a marker and the ID is returned and logged.
        /// </summary>
        public static string GetLocalizedGapName(string gapName)
        {
            if (String.IsNullOrEmpty(gapName)) return null;

            string gapLocID = GapLocPrefix + gapName.ToLowerInvariant();
            string gapNameOut = LocalizationManager.GetTranslation(gapLocID);
           
            if(String.IsNullOrEmpty(gapNameOut))
            {
                gapNameOut = gapName + " ::LOCALIZE:" + gapLocID;
                Debug.Log("Gap loc missing, locID: " + gapLocID);
            }

            return gapNameOut;
        }

        /// <summary>
        /// Records a skateboard passing a gate, creating that board's log on its first pass;
        /// matching happens later in EvaluateGaps.
        /// </summary>
        public static void GapGatePassed(ISkateboardGateway performingBoard, GapGateZone theGapGate)
        {
            if (singleton == null) return;

            SkateboardGapTracker theTracking = null;
            if(!(singleton.completedGapLog.TryGetValue(performingBoard, out theTracking)))
            {
                theTracking = new SkateboardGapTracker();
                singleton.completedGapLog.Add(performingBoard, theTracking);
            }

            theTracking.Log(theGapGate, performingBoard);
        }

        /// <summary>
        /// For each board, tries every log entry from the oldest as a start point against each
        /// named gap, forward and, when bothWays is set, in reverse. The first match adds that gap
        /// to the board's combo and clears the board's whole log, so at most one gap per board is
        /// awarded each frame and its gates cannot score again.
        /// </summary>
        protected void EvaluateGaps()
        {
            foreach (KeyValuePair<ISkateboardGateway, SkateboardGapTracker> curTrick in completedGapLog)
            {
                LinkedListNode<CompletedGapGate> cursor = curTrick.Value.gapGateLog.First;

                while(cursor != null)
                {
                    for (int gapID = 0; gapID < namedGaps.Length; ++gapID)
                    {
                        GapGateSequence checkGap = namedGaps[gapID];

                        // A gap with a null gate array is skipped; an empty one passes CheckGap at
                        // once, because its loop never runs.
                        if (checkGap.gates == null) continue;

                        bool checkResult = CheckGap(cursor, checkGap);

                        if (!checkResult && checkGap.bothWays)
                        {
                            checkResult = CheckGap(cursor, checkGap, true);
                        }

                        if (checkResult)
                        {
                            curTrick.Key.Combo.AddGap(namedGaps[gapID]);
                            // Setting the cursor to null ends the walk and selects the clear
                            // below.
                            cursor = null;
                            break;
                        }
                    }
                    if (cursor != null)
                    {
                        cursor = cursor.Next;
                    }
                    else
                    {
                        curTrick.Value.gapGateLog.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Walks the log from the given entry, requiring the gates in order, or from last to first
        /// when reverseOrder is set. An entry that does not match starts the sequence over from the
        /// first gate at the next entry; the entry that failed is not tried again as a start,
        /// though EvaluateGaps tries every start itself. It succeeds once the gate index runs off
        /// the end and fails if the log runs out first or a positive limit is exceeded. Example: a
        /// 5 second limit with matches at 10, 12 and 16 fails at the third gate, since 6 &gt; 5.
        /// </summary>
        protected bool CheckGap(LinkedListNode<CompletedGapGate> loggedGateNode, GapGateSequence gapSequence, bool reverseOrder = false)
        {
            int gateID = 0;
            int direction = 1;
            
            if(reverseOrder)
            {
                gateID = gapSequence.gates.Length - 1;
                direction = -1;
            }
            
            float lastGapCompleted = -1.0f;
            float totalGapTime = 0.0f;
            float lastGroundedTime = -1.0f;
            float totalGroundedTime = 0.0f;
            float lastNotManuallingTime = -1.0f;
            float totalNotManuallingTime = 0.0f;
            float lastNotGrindingTime = -1.0f;
            float totalNotGrindingTime = 0.0f;

            bool success = true;
            while (gateID < gapSequence.gates.Length && gateID >= 0)
            {
                if (loggedGateNode == null)
                {
                    success = false;
                    break;
                }

                if (loggedGateNode.Value.theGapGate != gapSequence.gates[gateID])
                {
                    // Every running total is cleared along with the gate index, so time spent on a
                    // broken attempt does not count against the next one.
                    gateID = (reverseOrder) ? gapSequence.gates.Length - 1 : 0;
                    totalNotGrindingTime = totalNotManuallingTime = totalGroundedTime = totalGapTime = 0.0f;
                    lastNotGrindingTime = lastNotManuallingTime = lastGroundedTime = lastGapCompleted = -1.0f;
                    loggedGateNode = loggedGateNode.Next;
                    
                    continue;
                }

                // we don't need to check the amount for the starting cap, and this logic is confusing
                // doesn't need to be perfect, we can bail if timers get too long anyways
                if (loggedGateNode != null)
                {
                    // The first matched gate only sets the baseline; each later gate adds the time
                    // since the previous one, clamped so a counter that went down adds nothing.
                    if (lastGapCompleted >= 0.0f)
                    {
                        totalGapTime += Mathf.Max(loggedGateNode.Value.timeGapCompleted - lastGapCompleted, 0.0f);
                    }
                    lastGapCompleted = loggedGateNode.Value.timeGapCompleted;

                    // groundedTime and the two other totals are the board's running counters, so
                    // the differences give what accumulated between gates.
                    if (lastGroundedTime >= 0.0f)
                    {
                        totalGroundedTime += Mathf.Max(loggedGateNode.Value.groundedTime - lastGroundedTime, 0.0f);
                    }
                    lastGroundedTime = loggedGateNode.Value.groundedTime;

                    if (lastNotManuallingTime >= 0.0f)
                    {
                        totalNotManuallingTime += Mathf.Max(loggedGateNode.Value.notManuallingTime - lastNotManuallingTime, 0.0f);
                    }
                    lastNotManuallingTime = loggedGateNode.Value.notManuallingTime;

                    if (lastNotGrindingTime >= 0.0f)
                    {
                        totalNotGrindingTime += Mathf.Max(loggedGateNode.Value.notGrindingTime - lastNotGrindingTime, 0.0f);
                    }
                    lastNotGrindingTime = loggedGateNode.Value.notGrindingTime;

                    loggedGateNode = loggedGateNode.Next;
                }
                gateID += direction;

                // Checked after every gate, the last one included.
                if (gapSequence.timeLimit > 0.0f && totalGapTime > gapSequence.timeLimit)
                {
                    success = false;
                    break;
                }

                if (gapSequence.maxGrounded > 0.0f && totalGroundedTime > gapSequence.maxGrounded)
                {
                    success = false;
                    break;
                }

                if (gapSequence.maxNotManualling > 0.0f && totalNotManuallingTime > gapSequence.maxNotManualling)
                {
                    success = false;
                    break;
                }

                if (gapSequence.maxNotGrinding > 0.0f && totalNotGrindingTime > gapSequence.maxNotGrinding)
                {
                    success = false;
                    break;
                }
            }

            return success;
        }

        /// <summary>
        /// Removes entries older than GapCompletionTimeout from the front of each log and stops at
        /// the first recent one, which relies on each log being in time order.
        /// </summary>
        protected void PruneGapGateLogs()
        {
            foreach (KeyValuePair<ISkateboardGateway, SkateboardGapTracker> curTrick in completedGapLog)
            {
                LinkedListNode<CompletedGapGate> cursor = curTrick.Value.gapGateLog.First;

                while (cursor != null)
                {
                    if (Time.timeSinceLevelLoad - cursor.Value.timeGapCompleted < GapCompletionTimeout) break;

                    curTrick.Value.gapGateLog.RemoveFirst();
                    cursor = curTrick.Value.gapGateLog.First;
                }
            }
        }

        /// <summary>
        /// True if any unlock rule lists the name as a primary prerequisite; the comparison is
        /// exact and case-sensitive, unlike the saved-flag lookup.
        /// </summary>
        public static bool IsThisMissionPrimaryReq(string missionName)
        {
            if (singleton == null) return false;

            foreach (MissionPreReq curPreReq in singleton.missionPreReqs)
            {
                if (curPreReq.primaryReqs == null || curPreReq.primaryReqs.Length == 0) continue;

                for (int reqID = 0; reqID < curPreReq.primaryReqs.Length; ++reqID)
                {
                    if (curPreReq.primaryReqs[reqID] == missionName) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Every cached giver starts disabled. Each rule that unlocks something sets its missions
        /// to the rule's result, so a later rule for the same mission overwrites an earlier one.
        /// Completed missions are then forced off, and each giver is set active or inactive.
        /// Example: secondary {A, B, C} with 2 needed and A and C complete enables the rule. Givers
        /// named by no rule stay hidden, and a null rule array returns before any of this.
        /// </summary>
        protected void CheckMissionPreReqs()
        {
            if (missionPreReqs == null) return;

            missionGiverEnabledStates.Clear();
            foreach(MissionGiver curMission in storedMissionGivers)
            {
                // Assigned by indexer, so givers with the same mission name share one entry.
                missionGiverEnabledStates[curMission.MissionName] = false;
            }

            foreach(MissionPreReq curPreReq in missionPreReqs)
            {
                if (curPreReq.missionToEnable == null || curPreReq.missionToEnable.Length == 0) continue;

                bool enableMission = true;

                if(curPreReq.primaryReqs != null && curPreReq.primaryReqs.Length > 0)
                {
                    for (int reqID = 0; reqID < curPreReq.primaryReqs.Length; ++reqID)
                    {
                        // A primary name that matches no giver is only logged; its saved flag is
                        // still checked.
                        if (!(missionGiverEnabledStates.ContainsKey(curPreReq.primaryReqs[reqID])))
                        {
                            string warningMessage = "Warning, primary pre-req '" + curPreReq.primaryReqs[reqID] + "' doesn't seem to exist. Defined on pre-req that enables: ";
                            warningMessage += curPreReq.missionToEnable[0];
                            for (int enableID = 1; enableID < curPreReq.missionToEnable.Length; ++enableID)
                            {
                                warningMessage += ", " + curPreReq.missionToEnable[enableID];
                            }
                            Debug.Log(warningMessage);
                        }

                        // One incomplete primary mission is enough to fail the rule.
                        if (!(LoadMissionCompletion(curPreReq.primaryReqs[reqID])))
                        {
                            enableMission = false;
                            break;
                        }
                    }
                }

                // Secondary missions are counted only if the primaries passed.
                if (enableMission && curPreReq.secondaryReqs != null && curPreReq.secondaryReqs.Length > 0)
                {
                    int completedSecondaries = 0;

                    for (int reqID = 0; reqID < curPreReq.secondaryReqs.Length; ++reqID)
                    {
                        if (!(missionGiverEnabledStates.ContainsKey(curPreReq.secondaryReqs[reqID])))
                        {
                            string warningMessage = "Warning, secondary pre-req '" + curPreReq.secondaryReqs[reqID] + "' doesn't seem to exist. Defined on pre-req that enables: ";
                            warningMessage += curPreReq.missionToEnable[0];
                            for (int enableID = 1; enableID < curPreReq.missionToEnable.Length; ++enableID)
                            {
                                warningMessage += ", " + curPreReq.missionToEnable[enableID];
                            }
                            Debug.Log(warningMessage);
                        }

                        if (!(LoadMissionCompletion(curPreReq.secondaryReqs[reqID]))) continue;

                        ++completedSecondaries;
                    }

                    if(completedSecondaries < curPreReq.secondariesNeeded)
                    {
                        enableMission = false;
                    }
                }

                for (int enableID = 0; enableID < curPreReq.missionToEnable.Length; ++enableID)
                {
                    // A mission name with no giver cannot be enabled; it is logged and skipped.
                    if (!(missionGiverEnabledStates.ContainsKey(curPreReq.missionToEnable[enableID])))
                    {
                        Debug.Log("Warning, mission to enable '" + curPreReq.missionToEnable[enableID] + "' isn't defined on a mission giver.");
                        continue;
                    }

                    missionGiverEnabledStates[curPreReq.missionToEnable[enableID]] = enableMission;
                }
            }

            foreach(MissionGiver curMission in storedMissionGivers)
            {
                if(LoadMissionCompletion(curMission.MissionName))
                {
                    // A completed mission's giver is hidden, whatever the rules say.
                    missionGiverEnabledStates[curMission.MissionName] = false;
                }
                curMission.gameObject.SetActive(missionGiverEnabledStates[curMission.MissionName]);
            }
        }

        /// <summary>
        /// A base state comes from the saved completion: on when completed if EnabledWhenCompleted
        /// is set, else on when not completed. A base of on is then narrowed by context: during any
        /// mission cutscene it uses EnabledDuringCutscene, while its own mission runs
        /// EnabledDuringMission, otherwise EnabledOutsideMission. SetActive is called only on a
        /// change.
        /// </summary>
        protected void UpdateMissionToggled()
        {
            if (storedMissionToggled == null || storedMissionToggled.Length == 0) return;

            foreach(MissionToggled curMission in storedMissionToggled)
            {
                bool interimToggleState = false;

                bool completed = LoadMissionCompletion(curMission.MissionName);
                if (curMission.EnabledWhenCompleted)
                {
                    if(completed)
                    {
                        interimToggleState = true;
                    }
                    else
                    {
                        interimToggleState = false;
                    }
                }
                else
                {
                    if(completed)
                    {
                        interimToggleState = false;
                    }
                    else
                    {
                        interimToggleState = true;
                    }
                }

                // An object whose base state is off stays off in every context.
                if (interimToggleState)
                {
                    // Compared with CurMissionName, which is null when no mission runs, so the
                    // outside-mission setting applies then.
                    if (CurMissionName == curMission.MissionName)
                    {
                        if (MissionCutsceneActive)
                        {
                            interimToggleState = curMission.EnabledDuringCutscene;
                        }
                        else
                        {
                            interimToggleState = curMission.EnabledDuringMission;
                        }
                    }
                    else
                    {
                        if (MissionCutsceneActive)
                        {
                            interimToggleState = curMission.EnabledDuringCutscene;
                        }
                        else
                        {
                            interimToggleState = curMission.EnabledOutsideMission;
                        }
                    }
                }

                if (curMission.ThingToToggle.activeSelf != interimToggleState)
                {
                    curMission.ThingToToggle.SetActive(interimToggleState);
                }
            }
        }

        /// <summary>
        /// Console command. With no name it skips the running mission or lists the scene's missions
        /// marked done or locked. Otherwise underscores become spaces, and a name known from the
        /// unlock rules is saved as complete and the givers re-evaluated.
        /// </summary>
        [ConsoleCommand("")]
        public static string SkipMission(string missionName)
        {
            if(String.IsNullOrEmpty(missionName))
            {
                if(MissionActive)
                {
                    singleton.skipThisMission = true;
                    return "Skipping current mission";
                }

                string errorMsg = "Usage: SkipMission <mission_name>(put underscores instead of spaces), and if <mission_name> is empty, attempts to skip the currently-active mission (or does nothing if no mission is in progress)\n";
                errorMsg += "missions in scene: \n";
                for(int missionID = 0; missionID < singleton.storedMissionGivers.Length; ++missionID)
                {
                    errorMsg += singleton.storedMissionGivers[missionID].MissionName;
                    if(LoadMissionCompletion(singleton.storedMissionGivers[missionID].MissionName))
                    {
                        errorMsg += " (done)";
                    }
                    else if (!(singleton.storedMissionGivers[missionID].gameObject.activeInHierarchy))
                    {
                        errorMsg += " (locked)";
                    }
                    errorMsg += "\n";
                }
                return errorMsg;
            }

            // Example: "a_b_c" becomes "a b c"; the result must match a giver's mission name
            // exactly, case included.
            string[] words = missionName.Split('_');
            missionName = words[0];
            for(int wordID = 1; wordID < words.Length; ++wordID)
            {
                missionName += " " + words[wordID];
            }

            if (singleton.missionGiverEnabledStates.ContainsKey(missionName))
            {
                SaveMissionCompletion(missionName, true);
                singleton.UpdateMissionGivers();
                return "Skipping mission '" + missionName + "'";
            }

            return "No mission found under '" + missionName + "', call is ignored.";
        }

        /// <summary>
        /// Console command that saves every cached giver's mission as complete; each save
        /// recomputes the level summary, and the unlock rules run once at the end.
        /// </summary>
        [ConsoleCommand("")]
        public static string SkipAllMissions()
        {
            if (singleton == null) return "No mission manager, can't skip shit yo";

            for(int missionID = 0; missionID < singleton.storedMissionGivers.Length; ++missionID)
            {
                SaveMissionCompletion(singleton.storedMissionGivers[missionID].MissionName, true);
            }

            singleton.UpdateMissionGivers();
            return "Skipping all missions in the map";
        }

        /// <summary>
        /// Console command mirroring SkipMission, but saves the mission as not complete so the
        /// unlock rules can show its giver again.
        /// </summary>
        [ConsoleCommand("")]
        public static string ResetMission(string missionName)
        {
            if(String.IsNullOrEmpty(missionName))
            {
                string errorMsg = "Usage: ResetMission <mission_name>(put underscores instead of spaces)\n";
                errorMsg += "missions in scene: \n";
                for (int missionID = 0; missionID < singleton.storedMissionGivers.Length; ++missionID)
                {
                    errorMsg += singleton.storedMissionGivers[missionID].MissionName;
                    if (LoadMissionCompletion(singleton.storedMissionGivers[missionID].MissionName))
                    {
                        errorMsg += " (done)";
                    }
                    else if (!(singleton.storedMissionGivers[missionID].gameObject.activeInHierarchy))
                    {
                        errorMsg += " (locked)";
                    }
                    errorMsg += "\n";
                }
                return errorMsg;
            }

            string[] words = missionName.Split('_');
            missionName = words[0];
            for (int wordID = 1; wordID < words.Length; ++wordID)
            {
                missionName += " " + words[wordID];
            }

            if (singleton.missionGiverEnabledStates.ContainsKey(missionName))
            {
                SaveMissionCompletion(missionName, false);
                singleton.UpdateMissionGivers();
                return "Resetting mission '" + missionName + "'";
            }

            return "No mission found under '" + missionName + "', call is ignored.";
        }

        /// <summary>
        /// Console command. With no argument it clears the current scene's saved values; otherwise
        /// the argument must parse as a GameLevels name or number. A bad value lists the levels; a
        /// parsed value below NumLevels clears that level's scene; anything else falls through to
        /// the final message. The givers are re-evaluated when a manager exists.
        /// </summary>
        [ConsoleCommand("")]
        public static string ResetAllMissionsForLevel(string levelName)
        {
            if (String.IsNullOrEmpty(levelName))
            {
                PersistenceManager.ClearValuesForScene(null);
                if(singleton != null)
                {
                    singleton.UpdateMissionGivers();
                }
                return "Clearing all mission progress for current level";
            }

            GameLevels specLevel = GameLevels.Invalid;
            try
            {
                // Enum.Parse is case-sensitive here and throws on an unknown name, which the catch
                // turns into the usage text.
                specLevel = (GameLevels)System.Enum.Parse(typeof(GameLevels), levelName);
            }
            catch
            {
                string errorMsg = "Usage: ResetAllMissionsForLevel <(optional) level_name>\n";
                errorMsg += "If no argument specified, we just clear the currently loaded level. Otherwise, valid levels: \n";
                errorMsg += GameLevels.bedroom_1.ToString();
                for (int levelID = 2; levelID < (int)GameLevels.NumLevels; ++levelID)
                {
                    errorMsg += ", " + ((GameLevels)levelID).ToString();
                }
                return errorMsg;
            }

            if (specLevel < GameLevels.NumLevels)
            {
                PersistenceManager.ClearValuesForScene(GetLevelScene(specLevel));
                if (singleton != null)
                {
                    singleton.UpdateMissionGivers();
                }
                return "Clearing values for scene: " + GetLevelScene(specLevel);
            }

            return "did you really type 'Invalid' or 'NumLevels'? Come on, yo";
        }

        /// <summary>
        /// Console command that parses a GameLevels value the same way as ResetAllMissionsForLevel
        /// and loads that level's scene; bad input returns the usage text, and values at or past
        /// NumLevels are refused.
        /// </summary>
        [ConsoleCommand("")]
        public static string LoadLevel(string levelName)
        {
            GameLevels specLevel = GameLevels.Invalid;
            try
            {
                specLevel = (GameLevels)System.Enum.Parse(typeof(GameLevels), levelName);
            }
            catch
            {
                string errorMsg = "Usage: LoadLevel <level_name>\n";
                errorMsg += "valid levels: \n";
                errorMsg += GameLevels.bedroom_1.ToString();
                for (int levelID = 2; levelID < (int)GameLevels.NumLevels; ++levelID)
                {
                    errorMsg += ", " + ((GameLevels)levelID).ToString();
                }
                return errorMsg;
            }

            if(specLevel < GameLevels.NumLevels)
            {
                LoadingManager.LoadScene(GetLevelScene(specLevel));
                return "Loading scene: " + GetLevelScene(specLevel);
            }

            return "did you really type 'Invalid' or 'NumLevels'? Come on, yo";
        }
    }
}
