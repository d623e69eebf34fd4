/*
 * Each frame, shifts a target's local position by driftPerSec times frame time and the credits
 * window's speed ratio.
 */
using UnityEngine;
using Skatebirb.Menus;

namespace MiveNix
{
    public class CreditsCameraPosDrift : MonoBehaviour
    {
        public Transform target;
        public Vector3 driftPerSec = Vector3.zero;

        private void Update()
        {
            // With no target assigned, the drift moves this object's own transform.
            if (target == null)
            {
                target = gameObject.transform;
			}

            float dt = Time.deltaTime;
            target.localPosition += dt * driftPerSec * CreditsWindow.CreditsSpeedRatio;
        }
    }
}
