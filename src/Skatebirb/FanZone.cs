using Skatebirb.Gameplay;
using UnityEngine;

namespace Skatebirb
{
	/// <summary>
	/// Data for a fan push area; the force and boost are read by the skateboard.
	/// </summary>
	public class FanZone : MonoBehaviour
	{
		[Tooltip("The acceleration applied along the fan's Y axis to any skateboard inside the zone")]
		public float fanPushForce;
		[Tooltip("The extra Y-force boost given to any skate tricks (ollies) done when rolling through a fan zone")]
		public float upForceMult = 1f;
		[Tooltip("If true, cancels out any down-Y velocity before the fan pushes you")]
		public bool negateDownVel;



		private void OnDrawGizmosSelected()
		{
			Color prob = Color.yellow;
			prob.a = 0.5f;
			Gizmos.color = prob;
			BoxCollider boxCollider = GetComponent<BoxCollider>();
			if (boxCollider != null)
			{
				// Local-to-world matrix so the gizmo follows the collider's scale and rotation.
				Gizmos.matrix = (gameObject.transform.localToWorldMatrix); // We're not using position because we are using scale. need to look like this to look the same post scaling
				Gizmos.DrawCube(boxCollider.center, boxCollider.size);
			}
		}
	}
}
