using Skatebirb.Gameplay;
using UnityEngine;

namespace Skatebirb
{
	/// <summary>
	/// Marks a no-go box; the flags say how a player touching it is treated.
	/// </summary>
	public class AreaDenialZone : MonoBehaviour
	{
		[SerializeField] protected bool bailOnContact = false;
		[SerializeField] protected bool noGettingUp = true;
		[SerializeField] protected bool instantReset = true;

		public bool BailOnContact { get { return bailOnContact; } }
		public bool NoGettingUp { get { return noGettingUp; } }
		public bool InstantReset { get { return instantReset; } }

		private void OnDrawGizmosSelected()
		{
			Color prob = Color.red;
			prob.a = 0.5f;
			Gizmos.color = prob;
			BoxCollider boxCollider = GetComponent<BoxCollider>();
			if (boxCollider != null)
			{
				// Draws in local space so the cube matches the box collider under scale and
				// rotation.
				Gizmos.matrix = (gameObject.transform.localToWorldMatrix); // We're not using position because we are using scale. need to look like this to look the same post scaling
				Gizmos.DrawCube(boxCollider.center, boxCollider.size);
			}
		}
	}
}
