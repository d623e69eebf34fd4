// Stand-in for the Unity engine (UnityEngine): colliders. Each one gives the physics stand-in a world shape (an oriented
// box, or a sphere for SphereCollider) taken from its transform; enabled colliders on live objects are registered with
// the world while enabled (OnEnable/OnDisable from the engine loop).
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (m_GameObject != null) Engine.RefreshComponent(this);
			}
		}
		internal override bool EnabledFlag => m_Enabled;

		public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
		public float contactOffset { get; set; } = 0.01f;

		/// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody => PhysicsWorld.AttachedBody(this);

		/// <summary>World axis-aligned box around the collider (empty when it is not enabled in the world).</summary>
		public Bounds bounds => m_OnEnabled && !m_Destroyed ? WorldShape().Bounds : new Bounds(Vector3.zero, Vector3.zero);

		/// <summary>The collider's shape in world space.</summary>
		internal virtual PhysShape WorldShape()
		{
			var t = transform;
			return PhysShape.Box(t.position, t.rotation, Abs(t.lossyScale) * 0.5f);
		}

		internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
		internal static float MaxAbs(Vector3 v) => Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z)));

		void OnEnable() => PhysicsWorld.Add(this);
		void OnDisable() => PhysicsWorld.Remove(this);
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get => m_Center; set => m_Center = value; }
		public Vector3 size { get => m_Size; set => m_Size = value; }

		internal override PhysShape WorldShape()
		{
			var t = transform;
			return PhysShape.Box(t.TransformPoint(m_Center), t.rotation, Vector3.Scale(Abs(m_Size) * 0.5f, Abs(t.lossyScale)));
		}
	}

	public class SphereCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] float m_Radius = 0.5f;

		public Vector3 center { get => m_Center; set => m_Center = value; }
		public float radius { get => m_Radius; set => m_Radius = value; }

		internal override PhysShape WorldShape()
		{
			var t = transform;
			return PhysShape.Sphere(t.TransformPoint(m_Center), Math.Abs(m_Radius) * MaxAbs(t.lossyScale));
		}
	}
}
