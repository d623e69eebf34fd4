/*
 * Describes one vert wall as a plane at the object's forward axis, shifted by planeAdjustment,
 * with a width taken from its box collider. FindTransferVert looks behind the plane for an
 * opposing vert to transfer to, ignoring this zone and its side neighbours. IsToSideOfVert tests
 * whether a position lies beyond the plane's side edges.
 */
using UnityEngine;
using Skatebirb;
using Skatebirb.Managers;
using Skatebirb.Util;

namespace Skatebirb
{
	public class VertZone : MonoBehaviour
	{
		public Vector3 VertPlaneCenter { get { return this.gameObject.transform.position + this.gameObject.transform.forward * planeAdjustment; } }
		public Vector3 VertPlaneNormal { get { return this.gameObject.transform.forward; } }
		public Vector3 VertPlaneRight { get { return this.gameObject.transform.right; } }
		public Vector3 VertPlaneUp { get { return this.gameObject.transform.up; } }

		/// <summary>
		/// The BoxCollider is fetched once and cached. Width is the collider's x size times the
		/// local x scale, or 0 with no collider.
		/// </summary>
		public float VertPlaneWidth
		{
			get
			{
				if (ourCollider == null)
				{
					ourCollider = this.gameObject.GetComponent<BoxCollider>();
				}
				if (ourCollider == null)
				{
					return 0.0f;
				}
				return ourCollider.size.x * this.gameObject.transform.localScale.x;
			}
		}

		public float planeAdjustment;

		public bool hasSpeedLimit = false;
		public float vertSpeedLimit;

		[Tooltip("Indicates this vert can transfer further (if we're in FANCY)")]
		public bool hasCustomTransferDistance = false;

		[Tooltip("Indicates the distance that can be transferred (if we're FANCY)")]
		public float customTransferDistance;

		public const float TransferMaxDistance = 2.5f;
		public const float FancyToBigTransfer = 0.9f; // must be at least this much FANCY to use increased transfer distance

		public VertZone leftNeighbor;
		public VertZone rightNeighbor;

		private BoxCollider ourCollider;

		/// <summary>
		/// Casts backward along -normal, 2.5 units by default, or customTransferDistance when
		/// enabled and the player's fancy exceeds 0.9. It keeps the nearest hit whose VertZone is
		/// neither this zone nor a neighbour and faces the opposite way. The hit point returned is
		/// projected onto that zone's plane, and null means no zone was found.
		/// </summary>
		public VertZone FindTransferVert(Vector3 curPos, out Vector3 closestHitPos)
		{
			int chosenHit = -1;
			float chosenHitDist = float.PositiveInfinity;
			VertZone hitZone = null;

			closestHitPos = Vector3.zero;

			float transferDistance = TransferMaxDistance;
			if (hasCustomTransferDistance && ImportantStuff.PlayerSkateboard != null && ImportantStuff.PlayerSkateboard.Movement.CurFancy > FancyToBigTransfer)
			{
				transferDistance = customTransferDistance;
			}

			RaycastHit[] hits = Physics.RaycastAll(curPos, -this.VertPlaneNormal, maxDistance: transferDistance, layerMask: Managers.PhysicsManager.SkateZoneLayers);
			if (hits == null)
			{
				return null;
			}

			for (int i = 0; i < hits.Length; i++)
			{
				RaycastHit hit = hits[i];
				if (hit.collider.gameObject == this.gameObject)
				{
					continue;
				}
				if (rightNeighbor != null && hit.collider.gameObject == rightNeighbor.gameObject)
				{
					continue;
				}
				if (leftNeighbor != null && hit.collider.gameObject == leftNeighbor.gameObject)
				{
					continue;
				}
				float hitDist = (hit.point - curPos).magnitude;
				// Hits farther than the best one so far are rejected before the VertZone lookup.
				if (chosenHit != -1 && chosenHitDist < hitDist)
				{
					continue;
				}

				VertZone checkZone = hit.collider.gameObject.GetComponent<VertZone>();
				if (checkZone == null)
				{
					continue;
				}
				// A zone facing the same way (dot > 0) cannot be a transfer target, since
				// transfers need a wall facing back toward this one.
				if (Vector3.Dot(this.VertPlaneNormal, checkZone.VertPlaneNormal) > 0.0f)
				{
					continue;
				}

				chosenHit = i;
				chosenHitDist = hitDist;
				hitZone = checkZone;
				closestHitPos = hit.point;
			}

			if (hitZone != null)
			{
				closestHitPos = hitZone.PointInVertPlane(closestHitPos);
			}
			return hitZone;
		}

		/// <summary>
		/// The sideways offset is measured along the right axis, and its sign sets which side. The
		/// result is true only beyond half the width plus 0.1; for example, width 4 needs more than
		/// 2.1, so 2.05 is still inside.
		/// </summary>
		public bool IsToSideOfVert(Vector3 pos, out bool toRightSideOfVert)
		{
			Vector3 toCheckPos = pos - VertPlaneCenter;
			Vector3 toQuarterPos = Vector3.Project(toCheckPos, VertPlaneRight);

			toRightSideOfVert = true;
			if (Vector3.Dot(toQuarterPos, VertPlaneRight) < 0.0f)
			{
				toRightSideOfVert = false;
			}

			if (toQuarterPos.magnitude - 0.1f > VertPlaneWidth / 2.0f)
			{
				return true;
			}
			return false;
		}

		public Vector3 PointInVertPlane(Vector3 pos)
		{
			return MathHelper.PointOntoPlane(VertPlaneCenter, VertPlaneNormal, pos);
		}

		void OnDrawGizmosSelected()
		{
			Color yo = Color.blue;
			yo.a = 0.5f;
			Gizmos.color = yo;
			BoxCollider box = this.GetComponent<BoxCollider>();
			if (box != null)
			{
				Gizmos.matrix = this.gameObject.transform.localToWorldMatrix;
				Gizmos.DrawCube(box.center, box.size);
			}

			// The plane's alpha reuses FancyToBigTransfer, which is 0.9. The plane is drawn 0.1
			// thick at the shifted plane centre.
			Color yo2 = Color.blue;
			yo2.a = VertZone.FancyToBigTransfer;
			Gizmos.color = yo2;
			Vector3 planeScale = this.gameObject.transform.lossyScale;
			planeScale.z = 0.1f;
			Gizmos.matrix = Matrix4x4.TRS(VertPlaneCenter, this.gameObject.transform.rotation, planeScale);
			Gizmos.DrawCube(Vector3.zero, Vector3.one);
		}
	}
}
