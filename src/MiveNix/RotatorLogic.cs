/*
 * Spins an object about a fixed axis every frame while active. Active follows the parent switch
 * when one is assigned and otherwise stays at defaultState.
 */
using UnityEngine;
using SimpleJSON;
using Skatebirb.Util;
using Skatebirb;

namespace MiveNix
{
    public class RotatorLogic : SwitchLogic
    {
        [Header("References")]
        [Tooltip("The switch that controls this trap")]
        public Switch parentSwitch;

        [Tooltip("The object we want to rotate")]
        public GameObject objToRotate;

        [Tooltip("(optional) The default state of this trap if it has no parent switch")]
        public bool defaultState;

        private bool activated;

        [Header("Tweaks")]
        [Tooltip("The rotation speed of this trap")]
        public float speed = 2f;

        [Tooltip("The axis we're rotating around for this trap")]
        public Vector3 axis = Vector3.up;

        public override void Awake()
        {
            base.Awake();

            // Only matters without a parent switch, since Update overwrites it from the switch
            // each frame.
            activated = defaultState;
        }

        public override void Update()
        {
            base.Update();

            if(parentSwitch != null)
            {
                activated = parentSwitch.SwitchState;
            }

            if(activated)
            {
                // Rotate(axis, angle) works in local space and degrees, so speed 90 gives a
                // quarter turn per second.
                objToRotate.transform.Rotate(axis, Time.deltaTime * speed);
            }
        }
    }
}
