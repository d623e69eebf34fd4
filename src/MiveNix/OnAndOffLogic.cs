/*
 * Watches one switch each frame and turns its off-to-on and on-to-off changes into calls to
 * overridable hooks for subclasses.
 */
using UnityEngine;
using SimpleJSON;
using Skatebirb.Util;
using Skatebirb;

namespace MiveNix
{
    public class OnAndOffLogic : SwitchLogic
    {
        /// <summary>
        /// Set by the base off hook; once it is set and oneShot is true, Update stops checking the
        /// switch at all.
        /// </summary>
        private bool hasBeenTriggered;

        [Tooltip("If true, this ONLY fires the first time the switch is thrown - after that, the logic won't activate (useful for one-off cinematic cameras, etc")]
        public bool oneShot = true;

        private bool lastSwitchState;

        public Switch logicSwitch;

        public override void Update()
        {
            base.Update();

            if(logicSwitch != null)
            {
                if(!hasBeenTriggered || !oneShot)
                {
                
                    if (!lastSwitchState && logicSwitch.SwitchState)
                    {
                        SwitchTurnedOn();
                    }
                    else if (lastSwitchState && !logicSwitch.SwitchState)
                    {
                        SwitchTurnedOff();
                    }

                    // Updated only while checking is allowed, so it freezes once a one-shot stops.
                    lastSwitchState = logicSwitch.SwitchState;
                }
            }
        }

        protected override void SwitchInitialState()
        {
            base.SwitchInitialState();

            if(logicSwitch != null)
            {
                // Seeding from the starting state means a switch that begins on is not read as a
                // rising edge.
                lastSwitchState = logicSwitch.SwitchState;
            }
        }


        protected virtual void SwitchTurnedOn()
        {

        }
        /// <summary>
        /// Overrides that skip base.SwitchTurnedOff leave hasBeenTriggered false, so oneShot never
        /// stops them.
        /// </summary>
        protected virtual void SwitchTurnedOff()
        {
            hasBeenTriggered = true;
        }

    }
}
