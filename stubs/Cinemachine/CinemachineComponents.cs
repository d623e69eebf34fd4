// Stand-in for Cinemachine: the pipeline components of a virtual camera. The transposers place the camera
// at an offset from the Follow target (the orbital one around it, turned by its X axis), the composer turns
// it toward the LookAt target. No damping and no screen-space composition.
using UnityEngine;

namespace Cinemachine
{
	public abstract class CinemachineComponentBase : MonoBehaviour
	{
		/// <summary>The virtual camera this component belongs to (on this object or a parent).</summary>
		public CinemachineVirtualCameraBase VirtualCamera
		{
			get
			{
				var v = GetComponentInParent<CinemachineVirtualCameraBase>();
				return v != null ? v : null;
			}
		}

		public Transform FollowTarget { get { var v = VirtualCamera; return v == null ? null : v.Follow; } }
		public Transform LookAtTarget { get { var v = VirtualCamera; return v == null ? null : v.LookAt; } }

		public abstract CinemachineCore.Stage Stage { get; }
		public abstract void MutateCameraState(ref CameraState curState, float deltaTime);
	}

	/// <summary>A value driven by input (degrees for an orbit's heading).</summary>
	[System.Serializable]
	public struct AxisState
	{
		public float Value;
		public float m_MaxSpeed;
		public float m_InputAxisValue;
		public float m_MinValue;
		public float m_MaxValue;
		public bool m_Wrap;

		public AxisState(float minValue, float maxValue, bool wrap, float maxSpeed)
		{
			Value = 0f; m_InputAxisValue = 0f;
			m_MinValue = minValue; m_MaxValue = maxValue; m_Wrap = wrap; m_MaxSpeed = maxSpeed;
		}

		/// <summary>Moves Value by input * max speed (per second) and wraps or clamps it.</summary>
		public void Update(float deltaTime)
		{
			Value += m_InputAxisValue * m_MaxSpeed * deltaTime;
			float range = m_MaxValue - m_MinValue;
			if (m_Wrap && range > 0f)
			{
				while (Value > m_MaxValue) Value -= range;
				while (Value < m_MinValue) Value += range;
			}
			else
			{
				Value = Mathf.Clamp(Value, m_MinValue, m_MaxValue);
			}
		}

		/// <summary>Automatic return of an axis to its centre when there is no input.</summary>
		[System.Serializable]
		public struct Recentering
		{
			public bool m_enabled;
			public float m_WaitTime;
			public float m_RecenteringTime;

			public Recentering(bool enabled, float waitTime, float recenteringTime)
			{
				m_enabled = enabled; m_WaitTime = waitTime; m_RecenteringTime = recenteringTime;
			}
		}
	}

	/// <summary>Body: keeps the camera at m_FollowOffset from the Follow target, in the target's
	/// heading (world up).</summary>
	public class CinemachineTransposer : CinemachineComponentBase
	{
		public Vector3 m_FollowOffset = new Vector3(0f, 0f, -10f);

		public override CinemachineCore.Stage Stage => CinemachineCore.Stage.Body;

		protected virtual float Heading(Transform target, float deltaTime)
		{
			return target.rotation.eulerAngles.y;
		}

		public override void MutateCameraState(ref CameraState curState, float deltaTime)
		{
			var target = FollowTarget;
			if (target == null) return;
			float heading = Heading(target, deltaTime);
			curState.RawPosition = target.position + Quaternion.Euler(0f, heading, 0f) * m_FollowOffset;
		}
	}

	/// <summary>Body: orbits the Follow target; m_XAxis.Value is the heading offset in degrees from
	/// the target's heading, turned by input and brought back to 0 by recentering.</summary>
	public class CinemachineOrbitalTransposer : CinemachineTransposer
	{
		public AxisState m_XAxis = new AxisState(-180f, 180f, true, 300f);
		public AxisState.Recentering m_RecenterToTargetHeading = new AxisState.Recentering(true, 1f, 2f);

		private float lastInputTime;

		protected override float Heading(Transform target, float deltaTime)
		{
			m_XAxis.Update(deltaTime);
			if (m_XAxis.m_InputAxisValue != 0f)
			{
				lastInputTime = Time.time;
			}
			else if (m_RecenterToTargetHeading.m_enabled && Time.time - lastInputTime >= m_RecenterToTargetHeading.m_WaitTime)
			{
				// Eases the offset back to the target's heading over about the recentering time.
				float t = m_RecenterToTargetHeading.m_RecenteringTime > 0f ? Mathf.Clamp01(deltaTime * 4f / m_RecenterToTargetHeading.m_RecenteringTime) : 1f;
				m_XAxis.Value = Mathf.Lerp(m_XAxis.Value, 0f, t);
			}
			return target.rotation.eulerAngles.y + m_XAxis.Value;
		}
	}

	/// <summary>Aim: turns the camera to look at the LookAt target.</summary>
	public class CinemachineComposer : CinemachineComponentBase
	{
		public Vector3 m_TrackedObjectOffset = Vector3.zero;

		public override CinemachineCore.Stage Stage => CinemachineCore.Stage.Aim;

		public override void MutateCameraState(ref CameraState curState, float deltaTime)
		{
			var target = LookAtTarget;
			if (target == null) return;
			Vector3 lookAt = target.position + target.rotation * m_TrackedObjectOffset;
			curState.ReferenceLookAt = lookAt;
			curState.HasLookAt = true;
			Vector3 dir = lookAt - curState.RawPosition;
			if (dir.sqrMagnitude > 1e-6f)
			{
				curState.RawOrientation = Quaternion.LookRotation(dir, curState.ReferenceUp);
			}
		}
	}
}
