using UnityEngine;

namespace Skatebirb.Util
{
	/// <summary>
	/// A foot's IK target: while enabled it sits on the transform it was told to follow, moved
	/// there again in each LateUpdate.
	/// </summary>
	public class LegIKTargeter : MonoBehaviour
	{
		private Transform followTarget;

		public void EnableIK()
		{
			enabled = true;
		}

		public void Follow(Transform target)
		{
			followTarget = target;
			MoveToTarget();
		}

		private void LateUpdate()
		{
			MoveToTarget();
		}

		private void MoveToTarget()
		{
			if (!enabled || followTarget == null)
			{
				return;
			}

			transform.position = followTarget.position;
			transform.rotation = followTarget.rotation;
		}
	}
}
