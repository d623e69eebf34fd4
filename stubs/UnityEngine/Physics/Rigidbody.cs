// Stand-in for the Unity engine (UnityEngine): Rigidbody. Keeps velocity and angular velocity; forces and torques added
// during a step are applied at the next physics step (PhysicsWorld), which moves bodies that are not kinematic by
// velocity and gravity. No friction or solver; a FixedJoint (Joint.cs) holds one body to another.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		[SerializeField] float m_Mass = 1f;
		[SerializeField] float m_Drag;
		[SerializeField] float m_AngularDrag = 0.05f;
		[SerializeField] bool m_UseGravity = true;
		[SerializeField] bool m_IsKinematic;
		[SerializeField] RigidbodyInterpolation m_Interpolate;
		[SerializeField] CollisionDetectionMode m_CollisionDetection;
		[SerializeField] RigidbodyConstraints m_Constraints;

		[NonSerialized] internal Vector3 m_Velocity, m_AngularVelocity;
		[NonSerialized] internal Vector3 m_Force, m_Impulse, m_Torque, m_AngularImpulse;
		[NonSerialized] internal bool m_HasMovePosition, m_HasMoveRotation, m_Sleeping;
		[NonSerialized] internal Vector3 m_MovePosition;
		[NonSerialized] internal Quaternion m_MoveRotation;
		[NonSerialized] bool m_CenterOfMassSet, m_InertiaSet;
		[NonSerialized] Vector3 m_CenterOfMass, m_Inertia;

		public float mass { get => m_Mass; set => m_Mass = Math.Max(1E-07f, value); }
		public float drag { get => m_Drag; set => m_Drag = Math.Max(0f, value); }
		public float angularDrag { get => m_AngularDrag; set => m_AngularDrag = Math.Max(0f, value); }
		public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
		public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
		public RigidbodyInterpolation interpolation { get => m_Interpolate; set => m_Interpolate = value; }
		public CollisionDetectionMode collisionDetectionMode { get => m_CollisionDetection; set => m_CollisionDetection = value; }
		public RigidbodyConstraints constraints { get => m_Constraints; set => m_Constraints = value; }
		public bool detectCollisions { get; set; } = true;
		public float maxAngularVelocity { get; set; } = 7f;

		public Vector3 velocity { get => m_Velocity; set { m_Velocity = value; m_Sleeping = false; } }
		public Vector3 angularVelocity { get => m_AngularVelocity; set { m_AngularVelocity = value; m_Sleeping = false; } }

		/// <summary>The body's position: its transform's (setting it teleports the body).</summary>
		public Vector3 position { get => transform.position; set { transform.position = value; m_HasMovePosition = false; } }
		public Quaternion rotation { get => transform.rotation; set { transform.rotation = value; m_HasMoveRotation = false; } }

		/// <summary>Local centre of mass: as set, or the middle of the body's solid colliders.</summary>
		public Vector3 centerOfMass
		{
			get => m_CenterOfMassSet ? m_CenterOfMass : PhysicsWorld.ColliderCenter(this);
			set { m_CenterOfMass = value; m_CenterOfMassSet = true; }
		}
		public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

		/// <summary>Diagonal inertia in local axes: as set, or a solid box the size of the body's colliders.</summary>
		public Vector3 inertiaTensor
		{
			get => m_InertiaSet ? m_Inertia : PhysicsWorld.BoxInertia(this);
			set { m_Inertia = value; m_InertiaSet = true; }
		}
		public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;

		public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (m_IsKinematic || IsBad(force)) return;
			switch (mode)
			{
				case ForceMode.Force: m_Force += force; break;
				case ForceMode.Acceleration: m_Force += force * m_Mass; break;
				case ForceMode.Impulse: m_Impulse += force; break;
				case ForceMode.VelocityChange: m_Impulse += force * m_Mass; break;
			}
			m_Sleeping = false;
		}
		public void AddRelativeForce(Vector3 force) => AddForce(transform.TransformDirection(force), ForceMode.Force);

		/// <summary>Torques are kept as world angular momentum (Force/Impulse) or angular velocity (Acceleration/VelocityChange) until the step.</summary>
		public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (m_IsKinematic || IsBad(torque)) return;
			switch (mode)
			{
				case ForceMode.Force: m_Torque += torque; break;
				case ForceMode.Impulse: m_AngularImpulse += torque; break;
				// mass-independent modes: convert back to momentum with the current inertia
				case ForceMode.Acceleration: m_Torque += ApplyInertia(torque, true); break;
				case ForceMode.VelocityChange: m_AngularImpulse += ApplyInertia(torque, true); break;
			}
			m_Sleeping = false;
		}
		public void AddRelativeTorque(Vector3 torque) => AddTorque(transform.TransformDirection(torque), ForceMode.Force);

		public void AddForceAtPosition(Vector3 force, Vector3 position) => AddForceAtPosition(force, position, ForceMode.Force);
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		public Vector3 GetPointVelocity(Vector3 worldPoint) => m_Velocity + Vector3.Cross(m_AngularVelocity, worldPoint - worldCenterOfMass);

		/// <summary>Moves the body there at the next physics step.</summary>
		public void MovePosition(Vector3 position) { m_MovePosition = position; m_HasMovePosition = true; m_Sleeping = false; }
		/// <summary>Turns the body to that rotation at the next physics step.</summary>
		public void MoveRotation(Quaternion rot) { m_MoveRotation = rot; m_HasMoveRotation = true; m_Sleeping = false; }

		/// <summary>World angular momentum to angular velocity (or back when inverse), through the local inertia.</summary>
		internal Vector3 ApplyInertia(Vector3 v, bool inverse)
		{
			Quaternion r = transform.rotation * inertiaTensorRotation;
			Vector3 l = Quaternion.Inverse(r) * v;
			Vector3 I = inertiaTensor;
			l = inverse
				? new Vector3(l.x * I.x, l.y * I.y, l.z * I.z)
				: new Vector3(I.x > 0f ? l.x / I.x : 0f, I.y > 0f ? l.y / I.y : 0f, I.z > 0f ? l.z / I.z : 0f);
			return r * l;
		}

		static bool IsBad(Vector3 v) => float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z) || float.IsInfinity(v.x) || float.IsInfinity(v.y) || float.IsInfinity(v.z);

		void OnEnable() => PhysicsWorld.Add(this);
		void OnDisable() => PhysicsWorld.Remove(this);
	}
}
