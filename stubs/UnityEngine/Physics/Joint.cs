// Stand-in for the Unity engine (UnityEngine): joints. A FixedJoint holds its body at the pose it had on the connected
// body when the joint first stepped. Each physics step what the joined body's velocity differs from the connected
// body's velocity at its place (its friction, its contacts; not what both got alike, nor what the connected body alone
// was given) passes to the connected body as an impulse there, then the joined body is put back on its place with the
// connected body's velocity there.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Joint : Component
	{
		public Rigidbody connectedBody;
	}

	public class FixedJoint : Joint
	{
		static readonly List<FixedJoint> s_Live = new List<FixedJoint>();

		bool m_Anchored;
		Vector3 m_LocalPos, m_Pre, m_Free, m_ConnectedPre, m_Last;
		Quaternion m_LocalRot;

		static FixedJoint() { Engine.OnReset += s_Live.Clear; }

		void OnEnable() { if (!s_Live.Contains(this)) s_Live.Add(this); }
		void OnDisable() => s_Live.Remove(this);

		Rigidbody Body => GetComponent<Rigidbody>();

		/// <summary>Before the bodies move: what each joined body would reach with no contact.</summary>
		internal static void BeforeStep(float dt)
		{
			foreach (var j in s_Live)
			{
				var b = j.Body;
				var c = j.connectedBody;
				if (b == null || c == null) continue;
				if (!j.m_Anchored)
				{
					Quaternion inv = Quaternion.Inverse(c.rotation);
					j.m_LocalPos = inv * (b.position - c.position);
					j.m_LocalRot = inv * b.rotation;
					j.m_Anchored = true;
				}
				j.m_Pre = b.m_Velocity;
				j.m_ConnectedPre = c.GetPointVelocity(b.position);
				j.m_Free = b.m_Velocity + (b.useGravity ? PhysicsWorld.s_Gravity * dt : Vector3.zero) + (b.m_Force * dt + b.m_Impulse) / b.mass;
			}
		}

		/// <summary>After the bodies moved: pass each joined body's own change on, then put it back on its place.</summary>
		internal static void AfterStep()
		{
			foreach (var j in s_Live.ToArray())
			{
				var b = j.Body;
				var c = j.connectedBody;
				if (b == null || c == null || !j.m_Anchored || !b.m_OnEnabled || !c.m_OnEnabled || b.m_Destroyed || c.m_Destroyed) continue;
				Vector3 place = c.position + c.rotation * j.m_LocalPos;
				if (!b.isKinematic && !c.isKinematic)
				{
					Vector3 own = (j.m_Pre == j.m_Last ? Vector3.zero : j.m_Pre - j.m_ConnectedPre) + (b.m_Velocity - j.m_Free);
					float size = own.magnitude;
					if (size > 1E-6f)
					{
						// the impulse that changes the connected body's velocity at that place by the same amount
						Vector3 d = own / size;
						Vector3 r = place - c.worldCenterOfMass;
						float k = 1f / c.mass + Vector3.Dot(Vector3.Cross(c.ApplyInertia(Vector3.Cross(r, d), false), r), d);
						Vector3 impulse = d * (size / k);
						c.m_Velocity += impulse / c.mass;
						c.m_AngularVelocity += c.ApplyInertia(Vector3.Cross(r, impulse), false);
					}
				}
				b.transform.position = place;
				b.transform.rotation = c.rotation * j.m_LocalRot;
				b.m_HasMovePosition = b.m_HasMoveRotation = false;
				b.m_Velocity = c.GetPointVelocity(place);
				b.m_AngularVelocity = c.m_AngularVelocity;
				j.m_Last = b.m_Velocity;
			}
		}
	}
}
