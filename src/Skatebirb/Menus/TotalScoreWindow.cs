/*
 * Each frame after all Update calls, shows either the score panel or the mission panel, depending
 * on whether a mission is active, then fills in the text of whichever panel is visible. The score
 * panel reads the latest combo and session totals from ScoreControl. The mission panel looks up
 * the current mission's definition, finds the first unfinished goal, and formats a localized
 * progress line chosen by that goal's type. The two panel roots are used without null checks, so
 * both must be assigned; each text field is optional and skipped when null.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using Skatebirb.Managers;
using Skatebirb.Gameplay;


namespace Skatebirb.Menus
{
    /// <summary>
    /// Displays the current level score and the current mission goal.
    /// </summary>
    public class TotalScoreWindow : BasicWindow
    {
        #region member variables
        /// <summary>
        /// The two display roots below are switched against each other by LateUpdate, so at most
        /// one of them should be left active.
        /// </summary>
        [Header("Standard Display")]
        [SerializeField]
        protected GameObject scoreOverallDisplay;
        [SerializeField]
        protected TMP_Text scoreLatestComboTxt;
        [SerializeField]
        protected TMP_Text scoreSessionTxt;

        [Header("Mission Display")]
        [SerializeField]
        protected GameObject missionDisplay;
        [SerializeField]
        protected TMP_Text missionCurrentGoalTxt;
        [SerializeField]
        protected TMP_Text missionTargetNumbersTxt;
        #endregion

        #region localization variables
        /// <summary>
        /// Each translation is used as a string.Format pattern: the session score fills only {0},
        /// while every mission key gets the current count as {0} and the target as {1}.
        /// </summary>
        const string SessionScore_Display = "score_session";
        const string Mission_ProgressToDoATrick = "score_mission_do_a_trick";
        const string Mission_ProgressToHighScore = "score_mission_high_score";
        const string Mission_ProgressToBigTrick = "score_mission_big_trick";
        const string Mission_ProgressToMakeNoise = "score_mission_make_noise";
        const string Mission_ProgressToReset = "score_mission_reset";
        const string Mission_ProgressToSetResetPoint = "score_mission_set_reset_point";
        const string Mission_ProgressToCombo = "score_mission_combo";
        const string Mission_ProgressToComboTime = "score_mission_combo_time";
        const string Mission_ProgressOfCollection = "score_mission_collect";
        #endregion
       


        #region functionality
        /// <summary>
        /// Running in LateUpdate means score and mission values changed during this frame's Update
        /// calls are already current when the text is written.
        /// </summary>
        void LateUpdate ()
        {
            // handle displays
            if (MissionManager.MissionActive)
            {
                // SetActive is only called when the state is wrong, which also corrects the case
                // where both panels are on or both are off.
                if (scoreOverallDisplay.activeSelf || !missionDisplay.activeSelf)
                {
                    missionDisplay.SetActive(true);
                    scoreOverallDisplay.SetActive(false);
                }
            }
            else
            {
                if (missionDisplay.activeSelf || !scoreOverallDisplay.activeSelf)
                {
                    scoreOverallDisplay.SetActive(true);
                    missionDisplay.SetActive(false);
                }
            }

            // display info from score controller
            if (scoreOverallDisplay.activeInHierarchy)
            {
                // Reached only when the score panel and all of its parents are active in the
                // hierarchy; if the whole window is hidden, neither branch runs.
                if (scoreLatestComboTxt != null)
                {
                    // "n0" gives digit grouping and no decimals in the current culture, so 12345
                    // shows as "12,345" under en-US.
                    scoreLatestComboTxt.text = ScoreControl.ScoreLatestCombo.ToString("n0");
                }
                if (scoreSessionTxt != null)
                {
                    scoreSessionTxt.text = string.Format(LocalizationManager.GetTranslation(SessionScore_Display), ScoreControl.ScoreSessionAccum.ToString("n0"));
                }
            }
            // display info from mission manager
            else if (missionDisplay.activeInHierarchy)
            {
                // get the mission def for the current mission
                MissionDef missionDef = MissionManager.GetMissionDefinition(MissionManager.CurMissionName);

                // skip past completed goals
                int goalIdx = 0;
                // Scan goals in order and stop at the first one not completed. For example, goals
                // [done, done, open] leave goalIdx at 2 with curGoalDef on the third goal; an
                // empty goal array leaves curGoalDef null and nothing is written.
                MissionGoalDef curGoalDef = null;

                for (; goalIdx < missionDef.goals.Length; goalIdx++)
                {
                    curGoalDef = missionDef.goals[goalIdx];
                    if (!curGoalDef.wasCompleted)
                    {
                        break;
                    }
                }

                if (curGoalDef != null)
                {
                    if (missionCurrentGoalTxt != null)
                    {
                        // goalIdx comes from the scan above, so the description matches the goal
                        // whose numbers are shown below.
                        missionCurrentGoalTxt.text = MissionManager.GetMissionGoalDesc(MissionManager.CurMissionName, goalIdx);
                    }

                    if (missionTargetNumbersTxt != null)
                    {

                        // Each goal type takes its current and target numbers from a different
                        // source: some from counters on the goal definition, others live from
                        // ScoreControl.
                        switch (curGoalDef.goalType)
                        {
                            case MissionGoalTypes.DoTrick:
                                // Tricks in the combo still running are added to those already
                                // banked. For example, 2 current plus 3 banked against 10 needed
                                // shows 5 and 10.
                                missionTargetNumbersTxt.text = string.Format(LocalizationManager.GetTranslation(Mission_ProgressToDoATrick)
                                                                             , (curGoalDef.numTricksInCurCombo + curGoalDef.numTricksBanked).ToString("n0")
                                                                             , curGoalDef.numTricksNeeded.ToString("n0"));
                                break;
                            case MissionGoalTypes.BigTrick:
                                // Progress is the score of the last single trick from
                                // ScoreControl, compared with the goal's scoreGoal.
                                missionTargetNumbersTxt.text = string.Format(LocalizationManager.GetTranslation(Mission_ProgressToBigTrick), ScoreControl.LastTrickScore.ToString("n0"), curGoalDef.scoreGoal.ToString("n0"));
                                break;

                            case MissionGoalTypes.HighCombo:
                                // A combo goal is score-based when it has a positive score target
                                // or no positive time target; otherwise it is timed. For example,
                                // scoreGoal 0 with timeGoal 30 takes the timed branch.
                                if (curGoalDef.scoreGoal > 0
                                    || curGoalDef.timeGoal <= 0)
                                {
                                    // While a combo is scoring, its live score is shown; otherwise
                                    // the score of the last finished combo is shown instead.
                                    if (ScoreControl.CurComboScore > 0)
                                    {
                                        missionTargetNumbersTxt.text = string.Format(LocalizationManager.GetTranslation(Mission_ProgressToCombo), ScoreControl.CurComboScore.ToString("n0"), curGoalDef.scoreGoal.ToString("n0"));

                                    }
                                    else
                                    {
                                        missionTargetNumbersTxt.text = string.Format(LocalizationManager.GetTranslation(Mission_ProgressToCombo), ScoreControl.ScoreLatestCombo.ToString("n0"), curGoalDef.scoreGoal.ToString("n0"));
                                    }
                                }
                                else
                                {
                                    int timeDisplay = 0;
                                    // A ComboBeganAt of zero or less is treated as no combo in
                                    // progress and shows 0. Otherwise the elapsed seconds are
                                    // truncated, so now 47.8 and start 40.2 gives 7.
                                    if (ScoreControl.ComboBeganAt > 0)
                                    {
                                        timeDisplay = (int)(Time.timeSinceLevelLoad - ScoreControl.ComboBeganAt);
                                    }
                                    missionTargetNumbersTxt.text = string.Format(LocalizationManager.GetTranslation(Mission_ProgressToComboTime), timeDisplay.ToString("n0"), curGoalDef.timeGoal.ToString("n0"));
                                }
                                break;

                            case MissionGoalTypes.HighScore:
                                // High-score progress comes from accumulatedScore stored on the
                                // goal definition rather than from ScoreControl.
                                missionTargetNumbersTxt.text = string.Format(LocalizationManager.GetTranslation(Mission_ProgressToHighScore), curGoalDef.accumulatedScore.ToString("n0"), curGoalDef.scoreGoal.ToString("n0"));
                                break;


                            case MissionGoalTypes.MakeNoise:
                                // This goal type and the two after it read counter fields kept on
                                // the goal definition, passing the current count first and the
                                // required count second.
                                missionTargetNumbersTxt.text = string.Format(LocalizationManager.GetTranslation(Mission_ProgressToMakeNoise), curGoalDef.soundsHeard.ToString("n0"), curGoalDef.soundsNeeded.ToString("n0"));
                                break;


                            case MissionGoalTypes.Reset:
                                missionTargetNumbersTxt.text = string.Format(LocalizationManager.GetTranslation(Mission_ProgressToReset), curGoalDef.timesReset.ToString("n0"), curGoalDef.resetsNeeded.ToString("n0"));
                                break;

                            case MissionGoalTypes.SetResetPoint:
                                missionTargetNumbersTxt.text = string.Format(LocalizationManager.GetTranslation(Mission_ProgressToSetResetPoint), curGoalDef.resetPointsMade.ToString("n0"), curGoalDef.resetPointsNeeded.ToString("n0"));
                                break;

                            case MissionGoalTypes.CollectItem:
                            // Both collection goal types share one display, which counts the items
                            // reporting HasBeenCollected against the array length, so collection
                            // order is not shown.
                            case MissionGoalTypes.CollectInOrder:
                                int itemsCollected = 0;
                                for (int collIdx = 0; collIdx < curGoalDef.collectionItems.Length; collIdx++)
                                {
                                    if (curGoalDef.collectionItems[collIdx].HasBeenCollected())
                                    {
                                        itemsCollected++;
                                    }
                                }

                                // The target is passed as a plain int rather than an "n0" string,
                                // so string.Format applies its default formatting to it.
                                missionTargetNumbersTxt.text = string.Format(LocalizationManager.GetTranslation(Mission_ProgressOfCollection), itemsCollected.ToString("n0"), curGoalDef.collectionItems.Length);
                                break;

                            default:
                                // Goal types without a case of their own clear the progress text.
                                missionTargetNumbersTxt.text = null;
                                break;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
