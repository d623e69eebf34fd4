/*
 * Switches a wheel's trail renderer on or off every frame. While the rider has not bailed, the
 * front-wheel trail emits when RelativeFrontTruck is the rear truck, and the back-wheel trail
 * emits when it is the front truck. After a bail, both stop emitting.
 */
using UnityEngine;

namespace Skatebirb.SkateControl
{
    public class WheelTrailHandler : MonoBehaviour
    {
        #region Editor Variables
        [SerializeField]
        protected TrailRenderer ourTrail;

        [SerializeField]
        protected SkateboardGateway ourSkateboard;

        [SerializeField]
        protected bool isBackWheel;
        #endregion

        #region Unity Calls
        void Update()
        {
            bool shouldBeEmitting = false;

            if (ourSkateboard.RiderBailed == false)
            {
                if (isBackWheel == false && ourSkateboard.RelativeFrontTruck == ourSkateboard.TruckRear) shouldBeEmitting = true;
                if (isBackWheel == true && ourSkateboard.RelativeFrontTruck == ourSkateboard.TruckFront) shouldBeEmitting = true;
            }

            // The property is written only when the wanted state differs from the current one.
            if (ourTrail.emitting != shouldBeEmitting) { ourTrail.emitting = shouldBeEmitting; }
        }
        #endregion
    }
}
