/*
 * Mission offer popup that lists a mission giver's name and goals and starts that mission on the
 * "Screm" button. DisplayMission clears any earlier goal rows, keeps the giver for later
 * acceptance, and creates one row per goal reported by MissionManager, using a collectibles row
 * for collect goals that have no description term. AcceptMission starts the stored mission only
 * when no other mission is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Skatebirb.Managers;
using Skatebirb.Gameplay;

namespace Skatebirb.Menus
{
    public class MissionOfferWindow : BasicWindow
    {
        [Header("Prefabs")]
        [SerializeField] private ToggleAndString missionGoal = null;
        [SerializeField] private ToggleAndCollectibles collectionGoal = null;
        [Header("References")]
        [SerializeField] private RectTransform missionGoalsParent = null;
        [SerializeField] private Localize missionName = null;

        /// <summary>
        /// Rows owned by this window; ClearGoals destroys them before each new mission is shown.
        /// </summary>
        private List<ToggleAndString> displayedGoals = new List<ToggleAndString>();

        /// <summary>
        /// Giver from the last DisplayMission call; AcceptMission passes it to
        /// MissionManager.StartMission.
        /// </summary>
        private MissionGiver ourMissionGiver = null;

        protected override void Awake()
        {
            base.Awake();
        }

        public override void HandleInput(float deltaTime, Rewired.Player playerInput)
        {
            base.HandleInput(deltaTime, playerInput);
            // The accept button is checked on every input update, and AcceptMission's own check is
            // what prevents a second mission from starting.
            if (playerInput.GetButtonDown("Screm"))
            {
                this.AcceptMission();
                return;
            }
        }

        public void DisplayMission(MissionGiver missionGiver)
        {
            ClearGoals();

            ourMissionGiver = missionGiver;
            // A null giver still clears the previous rows and stored giver, leaving an empty
            // window.
            if (missionGiver == null)
            { return; }

            SetMissionName(MissionManager.GetMissionNameLocID(missionGiver.MissionName));

            int numGoals = MissionManager.GetNumMissionGoals(missionGiver.MissionName);
            for (int i = 0; i < numGoals; i++)
            {
                MissionGoalDef curDef = MissionManager.GetMissionGoalDef(missionGiver.MissionName, i);

                // Goal index i is used for both the definition and the description, so each row
                // pairs a goal's label with its own definition.
                AddGoal(MissionManager.GetMissionGoalDesc(missionGiver.MissionName, i), curDef);
            }
        }

        private void AddGoal(string goalLabel, MissionGoalDef goalDef)
        {
            ToggleAndString newGoal = null;
            // Only collect goals without their own description term get the collectibles row;
            // collect goals that have a description term use the plain text row.
            if (goalDef.goalType == MissionGoalTypes.CollectItem && string.IsNullOrEmpty(goalDef.goalDescLocID))
            {
                ToggleAndCollectibles newCollGoal = Instantiate(collectionGoal.gameObject, missionGoalsParent.transform).GetComponent<ToggleAndCollectibles>();
                newCollGoal.SetCollectibleGoal(goalDef);
                newGoal = newCollGoal;
            }
            else
            {
                newGoal = Instantiate(missionGoal.gameObject, missionGoalsParent.transform).GetComponent<ToggleAndString>();
            }

            newGoal.SetString(goalLabel);
            newGoal.SetToggle(false);
            // Every row ends unchecked; rows for goals that can be invalidated are set to true
            // first and then back to false.
            if (goalDef.CanBeInvalidated)
            {
                newGoal.SetToggle(true);
                newGoal.SetToggle(false);
            }
            displayedGoals.Add(newGoal);
        }

        private void ClearGoals()
        {
            // Walks backward so RemoveAt does not shift the indices still to be visited.
            for (int i = displayedGoals.Count - 1; i >= 0; i--)
            {
                ToggleAndString curGoal = displayedGoals[i];
                displayedGoals.RemoveAt(i);
                Destroy(curGoal.gameObject);
            }
            displayedGoals.Clear();
        }

        private void SetMissionName(string locID)
        {
            if (missionName == null)
            { return; }
            missionName.SetTerm(locID);
        }

        public void AcceptMission()
        {
            // Accepting while a mission is already running does nothing.
            if (!MissionManager.MissionActive)
            {
                MissionManager.StartMission(this.ourMissionGiver);
                // Calls the UI manager with a null giver once the mission has been started.
                UIManager.ShowMissionOfferWindow(null);
            }
        }
    }
}
