/*
 * Draws the live combo HUD by listening to ScoreControl events: each scored point rebuilds the
 * trick text, and a finished or broken combo blanks everything. It also polls every frame to drive
 * the combo-timeout and fancy gauges. Trick lines are rebuilt from the player's whole combo
 * history on each score rather than added one at a time. The newest trick is shown alone, with
 * older tricks and gaps stacked above it in TMP rich text and colour tags for each run. If
 * ScoreControl.singleton is missing at Start, no events are hooked, and only the gauges and the
 * clear logic run.
 */
using I2.Loc;
using Skatebirb.Gameplay;
using Skatebirb.Managers;
using Skatebirb.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Skatebirb.Gameplay.ScoreControl;
using static Skatebirb.SkateControl.ComboHistory;

namespace Skatebirb.Menus
{
    public class ComboScoreWindow : BasicWindow
    {
        [Header("Trick References")]
        [SerializeField]
        protected TMP_Text lastTrickNameTxt;

        [SerializeField]
        protected TMP_Text recentTrickNamesTxt;

        [SerializeField]
        protected TMP_Text comboMultTxt;

        [SerializeField]
        protected TMP_Text lastTrickScoreTxt;

        [SerializeField]
        protected TMP_Text comboScoreTxt;

        [Header("Gauge References")]
        [SerializeField]
        protected Image comboGauge;

        [SerializeField]
        protected Image fancyGauge;

        [Header("Gauge Polish")]
        [SerializeField]
        protected AnimationCurve fancyGaugeCurve;

        /// <summary>
        /// Rich-text colour tag template, where {0} takes one of the hex colours below.
        /// </summary>
        private const string ComboColor_FontColor = "<color=#{0}>";
        private const string ComboColor_FontColorEnd = "</color>";
        private const string ComboColor_Trick = "ffffff60";
        private const string ComboColor_Gap = "0a50ccd6";

        private const string pointsRefreshedLocID = "gaps_points_refreshed";

        protected override void Start()
        {
            base.Start();

            // These subscriptions are undone in OnDestroy so the singleton does not keep calling
            // into a destroyed window.
            if (ScoreControl.singleton != null)
            {
                ScoreControl.singleton.OnScoredPoints += OnScoredPoints;
                ScoreControl.singleton.OnComboFinished += OnComboFinished;
                ScoreControl.singleton.OnComboBroken += OnComboBroken;
            }

            ClearScoreUI();
        }

        private void OnDestroy()
        {
            if (ScoreControl.singleton != null)
            {
                ScoreControl.singleton.OnScoredPoints -= OnScoredPoints;
                ScoreControl.singleton.OnComboFinished -= OnComboFinished;
                ScoreControl.singleton.OnComboBroken -= OnComboBroken;
            }
        }

        private void LateUpdate()
        {
            // The previous frame's fill, used both to limit how fast the gauge rises and to detect
            // the frame on which the timeout runs out.
            float reportComboTimeoutPct = comboGauge.fillAmount;
            float newComboTimeoutPct = ScoreControl.ComboTimeoutRemaining;
            // The gauge rises by at most 3 fill units per second but drops at once; for example,
            // going from 0.2 toward 1.0 with a deltaTime of 0.016, it moves to 0.248.
            if (reportComboTimeoutPct < newComboTimeoutPct)
            {
                newComboTimeoutPct = Mathf.MoveTowards(comboGauge.fillAmount, newComboTimeoutPct, Time.deltaTime * 3f);
            }
            comboGauge.fillAmount = newComboTimeoutPct;
            // Requiring the old fill to be above zero makes this clear run only on the frame the
            // gauge first empties, not on every frame afterwards.
            if (newComboTimeoutPct <= 0f && ScoreControl.CurComboMult <= 0 && reportComboTimeoutPct > 0f)
            {
                ClearScoreUI();
            }

            float reportFancy = fancyGauge.fillAmount;
            // The raw fancy value is remapped through the curve, then given the same rise-limited
            // fill as the combo gauge.
            float newFancy = fancyGaugeCurve.Evaluate(ImportantStuff.PlayerSkateboard.Movement.CurFancy);
            if (reportFancy < newFancy)
            {
                newFancy = Mathf.MoveTowards(fancyGauge.fillAmount, newFancy, Time.deltaTime * 3f);
            }
            fancyGauge.fillAmount = newFancy;
        }

        private void ClearScoreUI()
        {
            recentTrickNamesTxt.text = null;
            lastTrickNameTxt.text = null;
            comboGauge.fillAmount = 0f;
            comboMultTxt.text = null;
            lastTrickScoreTxt.text = null;
            comboScoreTxt.text = null;
        }

        private void OnComboFinished(int scoreEarned)
        {
            ClearScoreUI();
        }

        private void OnComboBroken(int scoreLost)
        {
            ClearScoreUI();
        }

        private void OnScoredPoints(float addedPoints)
        {
            // stack trick names together
            recentTrickNamesTxt.text = "";
            lastTrickNameTxt.text = "";
            bool showingTricks = false;
            bool showingGaps = false;
            // Walks from the newest entry to the oldest and prepends each line, so older entries
            // end up higher in the list and the newest stacked entry sits at the bottom.
            for (var node = ImportantStuff.PlayerSkateboard.Combo.CurComboHistory.Last; node != null; node = node.Previous)
            {
                ComboEntry newEntry = node.Value;
                if (newEntry.theTrick != null)
                {
                    string trickStr = ImportantStuff.SkateboardTricks.GetLocalizedTrickName(newEntry.theTrick.Name);
                    if (string.IsNullOrEmpty(trickStr))
                    {
                        trickStr = "GHOST TRICK FIXME";
                    }
                    if (newEntry.twistDegrees > 0)
                    {
                        // For example, a twist of 360 turns the name into "360 Name".
                        trickStr = newEntry.twistDegrees + " " + trickStr;
                    }

                    // The first trick met, which is the newest, fills only the last-trick line and
                    // is not added to the stacked list.
                    if (string.IsNullOrEmpty(lastTrickNameTxt.text))
                    {
                        lastTrickNameTxt.text = trickStr;

                        // Gaps newer than this trick were already stacked without an opening tag,
                        // so the gap colour is opened for them here.
                        if (showingGaps)
                        {
                            recentTrickNamesTxt.text = string.Format(ComboColor_FontColor, ComboColor_Gap) + recentTrickNamesTxt.text;
                        }
                    }
                    else
                    {
                        int numDupes = 1;
                        // Folds a run of identical consecutive tricks into one line by advancing
                        // node past them; for example, three in a row become "Name (x3)".
                        while(node.Previous != null && node.Previous.Value.theTrick == newEntry.theTrick)
                        {
                            node = node.Previous;
                            ++numDupes;
                        }
                        if (numDupes > 1)
                        {
                            trickStr = trickStr + " (x" + numDupes + ")";
                        }

                        if (showingGaps)
                        {
                            // At the boundary where a trick sits above a gap run, this closes the
                            // trick's colour on its own line and opens the gap colour for the gap
                            // lines below it.
                            trickStr = trickStr + ComboColor_FontColorEnd + string.Format(ComboColor_FontColor, ComboColor_Gap);
                        }

                        if (string.IsNullOrEmpty(recentTrickNamesTxt.text))
                        {
                            // The first stacked line is the bottom one, so it carries the final
                            // closing tag.
                            recentTrickNamesTxt.text = trickStr + ComboColor_FontColorEnd;
                        }
                        else
                        {
                            recentTrickNamesTxt.text = trickStr + "\n" + recentTrickNamesTxt.text;
                        }

                    }
                    showingTricks = true;
                    showingGaps = false;
                }
                else if (newEntry.theGap != null)
                {
                    string gapStr = MissionManager.GetLocalizedGapName(newEntry.theGap.gapName);
                    if (string.IsNullOrEmpty(gapStr))
                    {
                        gapStr = "GHOST GAP FIXME";
                    }

                    // A decay near 1 marks the gap as refreshed, so the localized note is added as
                    // a smaller, tighter second line.
                    if (newEntry.lastCalculatedDecay > 0.99f)
                    {
                        gapStr = "<line-height=50%>" + gapStr + "\n<i><size=60%>" + LocalizationManager.GetTranslation(pointsRefreshedLocID) + "</line-height></size></i>";
                    }

                    if (showingTricks)
                    {
                        gapStr = gapStr + ComboColor_FontColorEnd + string.Format(ComboColor_FontColor, ComboColor_Trick);
                    }

                    if (string.IsNullOrEmpty(recentTrickNamesTxt.text))
                    {
                        recentTrickNamesTxt.text = gapStr + ComboColor_FontColorEnd;
                    }
                    else
                    {
                        recentTrickNamesTxt.text = gapStr + "\n" + recentTrickNamesTxt.text;
                    }

                    showingTricks = false;
                    showingGaps = true;
                }
            }
            // The top of the list still needs an opening tag, chosen by whether the oldest entry
            // walked was a trick or a gap.
            if (string.IsNullOrEmpty(recentTrickNamesTxt.text) == false)
            {
                if (showingTricks)
                {
                    recentTrickNamesTxt.text = string.Format(ComboColor_FontColor, ComboColor_Trick) + recentTrickNamesTxt.text;
                }
                else if (showingGaps)
                {
                    recentTrickNamesTxt.text = string.Format(ComboColor_FontColor, ComboColor_Gap) + recentTrickNamesTxt.text;
                }
            }

            // The n0 format adds thousands separators and no decimals.
            lastTrickScoreTxt.text = "+" + addedPoints.ToString("n0");

            // Hides the multiplier text rather than showing 0x.
            if (ScoreControl.CurComboMult > 0)
            {
                comboMultTxt.text = ScoreControl.CurComboMult + "x";
            }
            else
            {
                comboMultTxt.text = null;
            }

            comboScoreTxt.text = ScoreControl.CurComboScore.ToString("n0");
        }
    }
}
