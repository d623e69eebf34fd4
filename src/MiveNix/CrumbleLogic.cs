/*
 * Hides a target object a set time after its switch goes from off to on, then shows it again after
 * a second delay. Optional sounds play at each change. The work runs in a coroutine that Update
 * starts.
 */
using System.Collections;
using UnityEngine;
using SimpleJSON;
using Skatebirb.Util;
using Skatebirb;

namespace MiveNix
{

    public class CrumbleLogic : SwitchLogic
    {
        [Header("References")]
        [Tooltip("The switch that controls this trap")]
        public Switch parentSwitch;

        [Tooltip("The object that will break apart")]
        public GameObject objToCrumble;
        /// <summary>
        /// Holds the switch state from the previous frame, so only an off-to-on change starts a
        /// crumble.
        /// </summary>
        private bool lastSwitchState;

        [Header("Tweaks")]
        [Tooltip("The time in seconds to wait before the floor breaks apart")]
        public float initialDelay = 1f;

        [Tooltip("The time in seconds to wait before the floor breaks apart")]
        public float resetDelay = 3f;


        [Header("Effects")]
        [Tooltip("(optional) the origin point for sounds and FX")]
        public Transform fxOrigin;

        [Tooltip("The sound to play on crumble")]
        public AudioClip crumbleSound;

        [Tooltip("The sound to play when reversing the crumble")]
        public AudioClip deCrumbleSound;

        public override void Update()
        {
            base.Update();

            if (parentSwitch != null)
            {
                if (!lastSwitchState && parentSwitch.SwitchState)
                {
                    // Each rising edge starts its own coroutine, so a second edge before the first
                    // finishes runs another sequence alongside it.
                    StartCoroutine(Crumble());
                }

                lastSwitchState = parentSwitch.SwitchState;
            }


        }

        private IEnumerator Crumble()
        {
            yield return new WaitForSeconds(initialDelay);
            Transform actualFXOrigin = fxOrigin;
            // Without an fxOrigin, sounds play at the crumbling object's own position.
            if(actualFXOrigin == null)
            {
                actualFXOrigin = objToCrumble.transform;
            }

            objToCrumble.SetActive(false);
            if(crumbleSound != null)
            {
                AudioSource.PlayClipAtPoint(crumbleSound, actualFXOrigin.position);
            }
            // resetDelay is how long the object stays hidden before it is re-enabled.
            yield return new WaitForSeconds(resetDelay);
            objToCrumble.SetActive(true);
            if(deCrumbleSound != null)
            {
                AudioSource.PlayClipAtPoint(deCrumbleSound, actualFXOrigin.position);
            }
        }

    }
}
