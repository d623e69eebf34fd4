/*
 * Shows or hides a target object when the base class reports the switch turning on or off. With
 * enableWhenSwitchedOn false the mapping inverts, so switching on hides the object.
 */
using UnityEngine;
using SimpleJSON;
using Skatebirb.Util;
using Skatebirb;

namespace MiveNix
{
    public class EnableDisableLogic : OnAndOffLogic
    {
        [SerializeField]
        protected bool enableWhenSwitchedOn = true;


        [SerializeField]
        protected GameObject switchedObj;
        

        protected override void SwitchTurnedOn()
        {
            // A missing target makes both edges do nothing.
            if(switchedObj == null)
            {
                return;
            }

            switchedObj.SetActive(enableWhenSwitchedOn);
        }
        protected override void SwitchTurnedOff()
        {
            if(switchedObj == null)
            {
                return;
            }

            switchedObj.SetActive(!enableWhenSwitchedOn);
        }

    }
}
