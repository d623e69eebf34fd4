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
		[SerializeField] PhysicMaterial m_Material;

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
		public PhysicMaterial material { get => m_Material; set => m_Material = value; }
		public PhysicMaterial sharedMaterial { get => m_Material; set => m_Material = value; }

		/// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody => PhysicsWorld.AttachedBody(this);

		/// <summary>World axis-aligned box around the collider (empty when it is not enabled in the world).</summary>
		public Bounds bounds => m_OnEnabled && !m_Destroyed ? WorldShape().Bounds : new Bounds(Vector3.zero, Vector3.zero);

		/// <summary>The point of the collider closest to position (position itself when inside).</summary>
		public Vector3 ClosestPoint(Vector3 position) => WorldShape().ClosestPoint(position);
		public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			if (!m_OnEnabled || m_Destroyed) return false;
			if (!WorldShape().Raycast(ray.origin, ray.direction, maxDistance, out float d, out Vector3 n)) return false;
			hitInfo = new RaycastHit(this, ray.origin + ray.direction * d, n, d);
			return true;
		}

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

	/// <summary>A capsule; the physics stand-in tests it as the box around it.</summary>
	public class CapsuleCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] float m_Radius = 0.5f;
		[SerializeField] float m_Height = 2f;
		[SerializeField] int m_Direction = 1;

		public Vector3 center { get => m_Center; set => m_Center = value; }
		public float radius { get => m_Radius; set => m_Radius = value; }
		public float height { get => m_Height; set => m_Height = value; }
		/// <summary>Axis of the capsule's height: 0 = X, 1 = Y, 2 = Z.</summary>
		public int direction { get => m_Direction; set => m_Direction = value; }

		internal override PhysShape WorldShape()
		{
			var t = transform;
			float r = Math.Abs(m_Radius), h = Math.Max(r, Math.Abs(m_Height) * 0.5f);
			Vector3 half = new Vector3(r, r, r);
			half[Mathf.Clamp(m_Direction, 0, 2)] = h;
			return PhysShape.Box(t.TransformPoint(m_Center), t.rotation, Vector3.Scale(half, Abs(t.lossyScale)));
		}
	}

	/// <summary>A mesh collider; the physics stand-in tests it as the box of its mesh's bounds (a unit box without a mesh).</summary>
	public class MeshCollider : Collider
	{
		[SerializeField] Mesh m_Mesh;
		[SerializeField] bool m_Convex;

		public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
		public bool convex { get => m_Convex; set => m_Convex = value; }

		internal override PhysShape WorldShape()
		{
			var t = transform;
			Bounds b = m_Mesh != null && m_Mesh.bounds.size != Vector3.zero ? m_Mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
			return PhysShape.Box(t.TransformPoint(b.center), t.rotation, Vector3.Scale(Abs(b.extents), Abs(t.lossyScale)));
		}
	}

	public enum PhysicMaterialCombine { Average = 0, Multiply = 1, Minimum = 2, Maximum = 3 }

	/// <summary>Friction and bounce settings; kept and handed back (the stand-in has no friction).</summary>
	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
		public float dynamicFriction { get; set; } = 0.6f;
		public float staticFriction { get; set; } = 0.6f;
		public float bounciness { get; set; }
		public PhysicMaterialCombine frictionCombine { get; set; }
		public PhysicMaterialCombine bounceCombine { get; set; }
	}
}
