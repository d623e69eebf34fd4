/*
 * Pushes a Rigidbody each frame by forcePerSecond times the frame time, in its local or world
 * frame, either forever or for a limited time.
 */
using UnityEngine;

namespace MiveNix
{
	public class ApplyConstantForce : MonoBehaviour
	{
		public bool localForce = true;
		public Rigidbody rigid;
		public Vector3 forcePerSecond;

		[Tooltip("If non-zero, we stop applying force after this many seconds")]
		public float stopPushingAfter;

		void Update()
		{
			// Negative means the countdown has run out. Zero means push forever.
			if (stopPushingAfter < 0)
				return;

			var delta = Time.deltaTime;

			if (stopPushingAfter > 0)
			{
				stopPushingAfter -= delta;

				if (stopPushingAfter <= 0)
				{
					stopPushingAfter = -1;
				}
			}

			if (localForce)
				rigid.AddRelativeForce(forcePerSecond * delta);
			else
				rigid.AddForce(forcePerSecond * delta);
		}
	}
}
