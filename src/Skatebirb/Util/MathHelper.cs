using UnityEngine;
using Skatebirb.Gameplay;

namespace Skatebirb.Util
{
	/// <summary>
	/// Float and vector helpers for the board's physics: tolerance tests, plane projection, the
	/// closest sphere-cast hit, mirrored headings and aligning torques.
	/// </summary>
	public static class MathHelper
	{
		/// <summary>
		/// The tolerance below which a float counts as zero.
		/// </summary>
		public const float FMin = 0.0001f;

		/// <summary>
		/// Two unit vectors whose dot product is above this point (near enough) the same way.
		/// </summary>
		public const float EffectivelyAlignedDot = 0.99f;

		public static bool IsNear(float a, float b)
		{
			return Mathf.Abs(a - b) < FMin;
		}

		public static bool IsNearZero(float f)
		{
			return Mathf.Abs(f) < FMin;
		}

		public static bool IsNearZero(Vector3 v)
		{
			return v.sqrMagnitude < FMin * FMin;
		}

		public static bool IsNearOrUnderZero(float f)
		{
			return f < FMin;
		}

		/// <summary>
		/// The point on the plane (through planeCenter, facing planeNormal) straight below point.
		/// </summary>
		public static Vector3 PointOntoPlane(Vector3 planeCenter, Vector3 planeNormal, Vector3 point)
		{
			return point - Vector3.Project(point - planeCenter, planeNormal);
		}

		/// <summary>
		/// A sphere cast that reports the nearest of all hits along the cast, not just the first
		/// collider found.
		/// </summary>
		public static bool SphereCastClosest(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			hitInfo = default(RaycastHit);
			RaycastHit[] hits = Physics.SphereCastAll(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction);
			if (hits == null || hits.Length == 0)
			{
				return false;
			}

			hitInfo = hits[0];
			for (int i = 1; i < hits.Length; i++)
			{
				if (hits[i].distance < hitInfo.distance)
				{
					hitInfo = hits[i];
				}
			}
			return true;
		}

		/// <summary>
		/// Mirrors a rotation through the plane whose normal is axis, so with Vector3.left a turn
		/// to the right becomes the same turn to the left.
		/// </summary>
		public static Quaternion MirrorHeading(Quaternion rot, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			Vector3 v = new Vector3(rot.x, rot.y, rot.z);
			Vector3 mirrored = 2f * Vector3.Dot(v, n) * n - v;
			return new Quaternion(mirrored.x, mirrored.y, mirrored.z, rot.w);
		}

		public static Vector3 GetDirectionByTransform(ISkateboardGateway board, Direction dir)
		{
			Transform boardTransform = board.RigidBody.transform;
			switch (dir)
			{
				case Direction.Right:
					return boardTransform.right;
				case Direction.Up:
					return boardTransform.up;
				default:
					return boardTransform.forward;
			}
		}

		/// <summary>
		/// The torque that turns the board's dir axis toward target: about their cross product,
		/// scaled by torque and by the sine of the angle between them.
		/// </summary>
		public static Vector3 CalculateTorqueForAligment(ISkateboardGateway board, float torque, Vector3 target, Direction dir)
		{
			Vector3 current = GetDirectionByTransform(board, dir);
			return Vector3.Cross(current, target.normalized) * torque;
		}
	}
}
