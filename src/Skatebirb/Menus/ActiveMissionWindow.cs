/*
 * Shows the current mission's goals as toggle rows, with a countdown above them. It builds the
 * rows when a mission starts and tears them down when it ends. The timer object's active state
 * doubles as the "goals are displayed" flag: UpdateWindow calls DisplayGoals only on the frame the
 * timer goes from inactive to active, and calls ClearGoals on the reverse. While a mission runs,
 * every frame re-polls MissionManager for each goal's completion by index, so row order must match
 * the goal order DisplayGoals built.
 */
using MiveNix;
using I2.Loc;
using Skatebirb.Managers;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Skatebirb.Menus
{
    public class ActiveMissionWindow : BasicWindow
    {
        /// <summary>
        /// Ordinary goals use missionGoal. Collect-item goals that have no description loc ID use
        /// the collectionGoal prefab instead.
        /// </summary>
        [Header("Prefabs")]
        [SerializeField]
        private ToggleAndString missionGoal = null;
        [SerializeField]
        private ToggleAndCollectibles collectionGoal = null;

        [Header("References")]
        [SerializeField]
        private RectTransform missionGoalsParent = null;
        [SerializeField]
        private TMP_Text missionTimer = null;

        /// <summary>
        /// Completion lookups use this stored name rather than re-reading CurMissionName each
        /// frame.
        /// </summary>
        private string displayedMission = "";
        /// <summary>
        /// Rows are kept in goal-index order, so position i is queried as goal i.
        /// </summary>
        private List<ToggleAndString> displayedGoals = new List<ToggleAndString>();

        public override void UpdateWindow(float deltaTime)
        {
            base.UpdateWindow(deltaTime);

            if (MissionManager.MissionActive)
            {
                if (!missionTimer.gameObject.activeSelf)
                {
                    missionTimer.gameObject.SetActive(true);
                    DisplayGoals(MissionManager.CurMissionName);
                }
                // Remaining time at or above the limit, e.g. 60 of 60, shows a blank space.
                // Otherwise "n0" rounds to a whole number with group separators, so 12.6 shows as
                // 13.
                if (MissionManager.CurMissionTimeRemaining >= MissionManager.CurMissionTimeLimit)
                {
                    missionTimer.text = " ";
                }
                else
                {
                    missionTimer.text = MissionManager.CurMissionTimeRemaining.ToString("n0");
                }
                int i = 0;
                foreach (ToggleAndString goal in displayedGoals)
                {
                    goal.SetToggle(MissionManager.IsMissionGoalCompleted(displayedMission, i));
                    i++;
                }
            }
            else
            {
                if (missionTimer.gameObject.activeSelf)
                {
                    missionTimer.gameObject.SetActive(false);
                    ClearGoals();
                }
            }
        }


        /// <summary>
        /// Stores the name first, then clears the old rows and adds one row per goal in index
        /// order. A count of zero leaves the list empty.
        /// </summary>
        public void DisplayGoals(string missionName)
        {
            displayedMission = missionName;
            ClearGoals();
            int numGoals = MissionManager.GetNumMissionGoals(missionName);
            for (int i = 0; i < numGoals; i++)
            {
                MissionGoalDef goal = MissionManager.GetMissionGoalDef(missionName, i);
                AddGoal(MissionManager.GetMissionGoalDesc(missionName, i), goal);
            }
        }

        private void AddGoal(string goalLabel, MissionGoalDef goalDef)
        {
            ToggleAndString newGoal = null;
            // The collectibles row is configured from the goal def itself. Every other goal gets
            // the plain string row. Both are parented under missionGoalsParent.
            if (goalDef.goalType == MissionGoalTypes.CollectItem && String.IsNullOrEmpty(goalDef.goalDescLocID))
            {
                // automate an instance for collecting yeah
                GameObject newGoalGO = GameObject.Instantiate(collectionGoal.gameObject, missionGoalsParent.transform);
                ToggleAndCollectibles someKindOfBullshit = newGoalGO.GetComponent<ToggleAndCollectibles>();
                someKindOfBullshit.SetCollectibleGoal(goalDef);
                newGoal = someKindOfBullshit;
            }
            else
            {
                GameObject newGoalGO = GameObject.Instantiate(missionGoal.gameObject, missionGoalsParent.transform);
                newGoal = newGoalGO.GetComponent<ToggleAndString>();
            }
            
            

            // text
            newGoal.SetString(goalLabel);

            // toggle state
            newGoal.SetToggle(false);

            // add to list
            displayedGoals.Add(newGoal);
        }

        private void ClearGoals()
        {
            // Walking backwards means RemoveAt never shifts an entry that hasn't been visited yet.
            // Each row's GameObject is destroyed after it leaves the list.
            for (int i = displayedGoals.Count-1; i >= 0; i--)
            {
                ToggleAndString goalToRemove = displayedGoals[i];
                displayedGoals.RemoveAt(i);
                GameObject.Destroy(goalToRemove.gameObject);
            }
            displayedGoals.Clear();
        }

    }
}
