/*
 * Applies torquePerSecond times the frame time to a Rigidbody every frame, as local or world
 * torque. A positive stopPushingAfter counts down and then stops it for good.
 */
using UnityEngine;

namespace MiveNix
{
	public class ApplyConstantTorque : MonoBehaviour
	{
		public bool localForce = true;
		public Rigidbody rigid;
		public Vector3 torquePerSecond;

		[Tooltip("If non-zero, we stop applying force after this many seconds")]
		public float stopPushingAfter;

		void Update()
		{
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
				rigid.AddRelativeTorque(torquePerSecond * delta);
			else
				rigid.AddTorque(torquePerSecond * delta);
		}

	}
}
