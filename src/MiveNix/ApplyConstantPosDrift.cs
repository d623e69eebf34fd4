using UnityEngine;

namespace MiveNix
{
	public class ApplyConstantPosDrift : MonoBehaviour
	{
		public Transform target;
		public Vector3 driftPerSec = Vector3.zero;

		void Update()
		{
			// If we aren't using a separate target, use our current position
			if(target == null)
			{
				// Falls back to this object's own transform; the fallback then sticks.
				target = gameObject.transform;
			}

			var delta = Time.deltaTime;

			// Moves in the parent's space, e.g. (0,1,0) per second rises one unit a second.
			target.localPosition += ( driftPerSec * delta);
		}
	}
}
