/*
 * Moves a Rigidbody from an origin pose to moveTarget's pose over moveTime seconds, in physics
 * steps. It pauses while aloneDetector.IsBlocked() returns true. The origin is recorded on the
 * first enable, and each re-enable replays the move from it.
 */
using UnityEngine;

namespace MiveNix
{
	public class MoveToTargetWhenAlone : MonoBehaviour
	{
		public Rigidbody rigidMover;
		public Transform moveTarget;
		public ReportingTrigger aloneDetector;
		public float moveTime = 1;

		protected float runningTime;
		protected bool hasOriginSet;
		protected Vector3 originPos;
		protected Quaternion originRot;

		void Start()
		{
			// OnEnable runs before Start, so the origin is normally recorded before this check
			// runs.
			if (!hasOriginSet)
			{
				originPos = rigidMover.transform.position;
				originRot = rigidMover.transform.rotation;
				hasOriginSet = true;
			}
		}

		void OnEnable()
		{
			if (!hasOriginSet)
			{
				originPos = rigidMover.transform.position;
				originRot = rigidMover.transform.rotation;
				hasOriginSet = true;
			}
			else
			{
				// Each later enable puts the body back at its origin and restarts runningTime, so
				// the move replays from the start.
				runningTime = 0;
				rigidMover.MovePosition(originPos);
				rigidMover.MoveRotation(originRot);
			}
		}

		void FixedUpdate()
		{
			if (moveTarget == null || rigidMover == null)
			{
				return;
			}

			// A blocked step returns before runningTime grows, so the move pauses instead of
			// skipping ahead.
			if (aloneDetector != null && aloneDetector.IsBlocked())
			{
				return;
			}

			runningTime += Time.fixedDeltaTime;

			// Clamped so the body ends on the target and follows it afterwards. With moveTime 2,
			// after 1 s the ratio is 0.5, halfway. With moveTime 0 the ratio is infinite, clamps
			// to 1 and the body jumps straight there.
			float ratio = Mathf.Min(runningTime / moveTime, 1.0f);

			rigidMover.MovePosition(Vector3.Lerp(originPos, moveTarget.position, ratio));
			rigidMover.MoveRotation(Quaternion.Slerp(originRot, moveTarget.rotation, ratio));
		}
	}
}
