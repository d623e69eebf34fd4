using UnityEngine;

namespace MiveNix
{
	public class ApplyConstantPosDriftUntil : MonoBehaviour
	{
		public Transform target;
		public Vector3 driftPerSec = Vector3.zero;
		public float timeLimit;
		protected float runningTime;

		void Update()
		{
			// If we aren't using a separate target, use our current position
			if(target == null)
			{
				target = gameObject.transform;
			}

			var delta = Time.deltaTime;

			// The timer keeps counting after the limit, and it never resets, so re-enabling does
			// not restart the drift.
			runningTime += delta;
			// A limit of zero or less means no drift at all.
			if(runningTime >= timeLimit)
			{
				return;
			}

			target.localPosition += ( driftPerSec * delta);
		}
	}
}
