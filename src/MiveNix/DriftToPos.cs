/*
 * Sets speed from distance: minSpeed at or under minSpeedDistance, maxSpeed at or beyond
 * maxSpeedDistance, and a linear blend in between. If a step overshoots, the object snaps onto the
 * target.
 */
using UnityEngine;

namespace MiveNix
{
	/// <summary>
	/// Moves this object towards the target transform until it's within a small distance of it
	/// </summary>
	public class DriftToPos : MonoBehaviour
	{
		public Transform target;
		public float minSpeed;
		public float maxSpeed;
		public float minSpeedDistance;
		public float maxSpeedDistance;

		private const float OkVelocityDeviation = .95f;
		private const float OkSpeedDeviation = .01f;
		/// <summary>
		/// A distance at or below this counts as arrived, and Update stops moving the object.
		/// </summary>
		private const float OkDistanceDeviation = .1f;

		void Update()
		{
			if (target == null)
			{
				return;
			}

			var delta = Time.deltaTime;

			Vector3 trueTargetPos = target.position;
			Vector3 selfPos = gameObject.transform.position;

			Vector3 dirToTarget = trueTargetPos - selfPos;
			float distanceToTarget = dirToTarget.magnitude;

			if (distanceToTarget > OkDistanceDeviation)
			{
				dirToTarget.Normalize();

				float currentSpeed = minSpeed;

				if(distanceToTarget > minSpeedDistance)
				{
					if(distanceToTarget >= maxSpeedDistance)
					{
						currentSpeed = maxSpeed;
					}
					else
					{
						// For minSpeedDistance 1, maxSpeedDistance 5 and distance 3, t = (5−3)/4 =
						// 0.5, which gives a speed halfway between maxSpeed and minSpeed.
						currentSpeed = Mathf.Lerp(maxSpeed, minSpeed, (maxSpeedDistance - distanceToTarget) / (maxSpeedDistance - minSpeedDistance));
					}
				}

				gameObject.transform.position += dirToTarget * currentSpeed * delta;

				// A negative dot product means the target now lies behind the step direction, so
				// the move passed it; snapping there stops it from oscillating around the target.
				if (Vector3.Dot(dirToTarget, (trueTargetPos - gameObject.transform.position).normalized) < 0)
				{
					gameObject.transform.position = trueTargetPos;
				}
			}
		}
	}
}
