using Skatebirb.Gameplay;
using Skatebirb.Managers;
using UnityEngine;

namespace Skatebirb
{
	// A gate zone you pass through to complete a gap in the gap gate checklist. Has all the specific functionality gaps need in order to work.
	public class ContinuousGapGateZone : GapGateZone
	{
		// things get weird fast when you're going this fast.
		// this actually makes the gap gate valid if you're just touching the thing! Generally speaking this below implementation is much safer.
		private BoxCollider ourBox;
		private SphereCollider ourSphere;

        /// <summary>
        /// Keeps checking each frame while the last rider's board still overlaps, so the gate can
        /// count while the board stays inside.
        /// </summary>
        protected virtual void Update()
        {
			if (lastEnteringRider == null)
            {
				return;
            }

			// small amount of performance improvement here.
			if (ourBox == null && ourSphere == null)
			{
				ourBox = GetComponent<BoxCollider>();
				if (ourBox == null)
				{
					ourSphere = GetComponent<SphereCollider>();
					if (ourSphere == null)
					{
						Debug.Log("Error: Gap Gate Zone '" + gameObject.name + "' is using a non-box/sphere collider, that won't work. Disabling gap gate zone. Gaps relying on this won't work.");
						gameObject.SetActive(false);
						return;
					}
				}
			}

			if (ourBox != null)
			{
				// Builds the world-space box from the collider's center and size times local
				// scale, tested only against the board's layer.
				if (!Physics.CheckBox(gameObject.transform.position + (gameObject.transform.rotation * Vector3.Scale(ourBox.center, ourBox.gameObject.transform.localScale)), (Vector3.Scale(ourBox.size, ourBox.gameObject.transform.localScale) * 0.5f), gameObject.transform.rotation, 1 << lastEnteringRider.OurSkateboard.gameObject.layer))
				{
					lastEnteringRider = null;
				}
			}
			else if (ourSphere != null)
			{
				// Sphere radius is scaled by the largest axis, as with a sphere collider under
				// uneven scale.
				if (!Physics.CheckSphere(gameObject.transform.position + (gameObject.transform.rotation * Vector3.Scale(ourSphere.center, ourSphere.gameObject.transform.localScale)), ourSphere.radius * Mathf.Max(ourSphere.gameObject.transform.localScale.x, ourSphere.gameObject.transform.localScale.y, ourSphere.gameObject.transform.localScale.z), 1 << lastEnteringRider.OurSkateboard.gameObject.layer))
				{
					lastEnteringRider = null;
				}
			}

			if (lastEnteringRider != null)
            {
				AttemptToTriggerGap(lastEnteringRider.OurSkateboard);
            }
		}
	}
}
