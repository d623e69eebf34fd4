/*
 * Cycles through an array of switches, keeping one on at a time and moving to the next after an
 * equal share of switchLoopTime, so a full loop lasts switchLoopTime seconds. An optional parent
 * switch gates the cycle. While the parent is off the sequence pauses. With resetSequenceOnOff,
 * the pause also turns every switch off and returns the index to 0.
 */
using UnityEngine;
using SimpleJSON;
using Skatebirb.Util;
using Skatebirb;

namespace MiveNix
{
    public class SequenceLogic : SwitchLogic
    {
        public Switch[] switchSet;

        public float switchLoopTime = 1f;
        public bool resetSequenceOnOff;

        private float timeUntilChange;
        /// <summary>
        /// Starts at 0 with a zero timer, so the first frame turns switch 0 off and switch 1 on.
        /// </summary>
        private int curSwitchIndex;

        public Switch parentSwitch;

        public override void Awake()
        {
            base.Awake();
        }

        public override void Update()
        {
            base.Update();

            if(switchSet == null || switchSet.Length == 0)
            {
                return;
            }

            timeUntilChange -= Time.deltaTime;

            if(timeUntilChange <= 0f)
            {
                // Example: switchLoopTime 1 with 4 switches gives a step every 0.25 seconds.
                timeUntilChange = switchLoopTime / (float)switchSet.Length;

                bool parSwitch = true;
                if(parentSwitch != null)
                {
                    parSwitch = parentSwitch.SwitchState;
                }

                if(parSwitch)
                {
                    // turn off last switch
                    if(switchSet[curSwitchIndex] != null)
                    {
                        switchSet[curSwitchIndex].SwitchState = false;
                    }

                    // next switch
                    ++curSwitchIndex;
                    // Wraps after the last switch back to index 0.
                    if(curSwitchIndex >= switchSet.Length)
                    {
                        curSwitchIndex = 0;
                    }

                    // turn new switch on
                    if(switchSet[curSwitchIndex] != null)
                    {
                        switchSet[curSwitchIndex].SwitchState = true;
                    }
                }
                else
                {
                    if(resetSequenceOnOff)
                    {
                        for(int i = 0; i < switchSet.Length; i++)
                        {
                            if(switchSet[i] != null)
                            {
                                switchSet[i].SwitchState = false;
                            }
                        }
                        curSwitchIndex = 0;
                    }
                    // A zero timer makes the check run every frame while paused, so the cycle
                    // resumes on the first frame the parent turns back on.
                    timeUntilChange = 0f;
                }
            }
        }
    }
}
