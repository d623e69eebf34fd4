/*
 * Marks a ramp area whose transform axes give its normal, right and up, and whose ramp type
 * selects a curve for the rolling speed change. Below a speed threshold the change is the 0.17
 * base. Above it, the change blends linearly toward a lower target over a falloff range. A
 * selected zone draws its box collider in a colour chosen by type.
 */
using UnityEngine;
using Skatebirb;

namespace Skatebirb
{
	public class RampZone : MonoBehaviour
	{
		public Vector3 RampZoneNormal { get { return this.gameObject.transform.forward; } }
		public Vector3 RampZoneRight { get { return this.gameObject.transform.right; } }
		public Vector3 RampZoneUp { get { return this.gameObject.transform.up; } }

		#region Speed Isolation

		public enum RampTypes
		{
			QuarterPipe,
			Vert,
			MegaRamp,
		}
		public RampZone.RampTypes rampType = RampTypes.QuarterPipe;

		private const float QuarterPipeRollingSpeedChangeBase = 0.17f;
		private const float QuarterPipeRollingSpeedChangeCutoff = 11.0f;
		private const float QuarterPipeRollingSpeedFalloff = 1.5f;
		private const float QuarterPipeRollingSpeedChange = 0.05f;

		private const float VertRollingSpeedChangeCutoff = 12.0f;
		private const float VertRollingSpeedFalloff = 2.0f;
		private const float VertRollingSpeedChange = 0.0f;

		private const float MegaRampRollingSpeedChangeCutoff = 14.5f;
		private const float MegaRampRollingSpeedFalloff = 1.5f;
		private const float MegaRampRollingSpeedChange = 0.0f;

		/// <summary>
		/// Thresholds are 9.5 for QuarterPipe, 10 for Vert and 13 for MegaRamp, with targets 0.05,
		/// 0 and 0. Example: QuarterPipe at 10.25 gives t = 0.75/1.5 = 0.5, so the change is 0.11,
		/// and it stays at 0.05 from 11 up. Vert at 11 gives t = 0.5, so 0.085.
		/// </summary>
		public float GetRollingSpeedChange(float curSpeed)
		{
			if (rampType == RampTypes.QuarterPipe)
			{
				if (curSpeed > 9.5f)
				{
					return Mathf.Lerp(QuarterPipeRollingSpeedChangeBase, QuarterPipeRollingSpeedChange, Mathf.Min((curSpeed - 9.5f) / QuarterPipeRollingSpeedFalloff, 1.0f));
				}
			}
			else if (rampType == RampTypes.Vert)
			{
				if (curSpeed > 10.0f)
				{
					return Mathf.Lerp(QuarterPipeRollingSpeedChangeBase, VertRollingSpeedChange, Mathf.Min((curSpeed - 10.0f) / VertRollingSpeedFalloff, 1.0f));
				}
			}
			else if (rampType == RampTypes.MegaRamp)
			{
				if (curSpeed > 13.0f)
				{
					return Mathf.Lerp(QuarterPipeRollingSpeedChangeBase, MegaRampRollingSpeedChange, Mathf.Min((curSpeed - 13.0f) / MegaRampRollingSpeedFalloff, 1.0f));
				}
			}

			// Used at or below each type's threshold.
			return QuarterPipeRollingSpeedChangeBase;
		}

		void OnDrawGizmosSelected()
		{
			Color gizmoColor = Color.blue;
			if (rampType == RampTypes.Vert)
			{
				gizmoColor = Color.cyan;
			}
			else if (rampType == RampTypes.MegaRamp)
			{
				gizmoColor = Color.yellow;
			}

			gizmoColor.a = 0.5f;
			Gizmos.color = gizmoColor;

			// Draws only when a BoxCollider is present, in local space so the cube follows the
			// collider's centre and size.
			BoxCollider box = this.GetComponent<BoxCollider>();
			if (box != null)
			{
				Gizmos.matrix = this.gameObject.transform.localToWorldMatrix;
				Gizmos.DrawCube(box.center, box.size);
			}
		}

		#endregion
	}
}
