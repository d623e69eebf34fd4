// Stand-in for the Unity engine (UnityEngine): Physics - settings and the ray, sphere, box and capsule queries, tested
// against the world shapes of the enabled colliders in the live scenes (PhysicsWorld), nearest hit first.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;
		const QueryTriggerInteraction Global = QueryTriggerInteraction.UseGlobal;
		const float Inf = float.PositiveInfinity;

		public static Vector3 gravity { get => PhysicsWorld.s_Gravity; set => PhysicsWorld.s_Gravity = value; }
		public static bool queriesHitTriggers { get => PhysicsWorld.s_QueriesHitTriggers; set => PhysicsWorld.s_QueriesHitTriggers = value; }
		public static bool queriesHitBackfaces { get; set; }
		public static bool autoSimulation { get => PhysicsWorld.s_AutoSimulation; set => PhysicsWorld.s_AutoSimulation = value; }
		public static bool autoSyncTransforms { get; set; }
		public static float defaultContactOffset { get => PhysicsWorld.s_DefaultContactOffset; set => PhysicsWorld.s_DefaultContactOffset = value; }
		public static float bounceThreshold { get; set; } = 2f;
		public static float sleepThreshold { get; set; } = 0.005f;
		public static int defaultSolverIterations { get; set; } = 6;
		public static int defaultSolverVelocityIterations { get; set; } = 1;
		public static float defaultMaxAngularSpeed { get; set; } = 7f;

		/// <summary>Runs one physics step by hand (the loop runs them itself while autoSimulation is on).</summary>
		public static void Simulate(float step) => PhysicsWorld.Step(step);
		public static void SyncTransforms() { }

		public static void IgnoreCollision(Collider collider1, Collider collider2) => PhysicsWorld.IgnoreCollision(collider1, collider2, true);
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) => PhysicsWorld.IgnoreCollision(collider1, collider2, ignore);
		public static bool GetIgnoreCollision(Collider collider1, Collider collider2) => PhysicsWorld.GetIgnoreCollision(collider1, collider2);
		public static void IgnoreLayerCollision(int layer1, int layer2) => PhysicsWorld.IgnoreLayerCollision(layer1, layer2, true);
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) => PhysicsWorld.IgnoreLayerCollision(layer1, layer2, ignore);
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) => PhysicsWorld.GetIgnoreLayerCollision(layer1, layer2);

		// ---------------------------------------------------------------- rays
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> PhysicsWorld.Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> First(PhysicsWorld.Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
		public static bool Raycast(Ray ray, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> PhysicsWorld.Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction).ToArray();
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> Fill(PhysicsWorld.Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction), results);
		public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> RaycastNonAlloc(ray.origin, ray.direction, results, maxDistance, layerMask, queryTriggerInteraction);

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> Raycast(start, end - start, (end - start).magnitude, layerMask, queryTriggerInteraction);
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);

		// ---------------------------------------------------------------- sphere casts
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> First(PhysicsWorld.Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
		public static bool SphereCast(Ray ray, float radius, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> PhysicsWorld.Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> PhysicsWorld.Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction).ToArray();
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> SphereCastAll(ray.origin, radius, ray.direction, maxDistance, layerMask, queryTriggerInteraction);

		// ---------------------------------------------------------------- overlaps
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> PhysicsWorld.Overlap(new[] { PhysShape.Sphere(position, radius) }, layerMask, queryTriggerInteraction, false).ToArray();
		public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> Fill(PhysicsWorld.Overlap(new[] { PhysShape.Sphere(position, radius) }, layerMask, queryTriggerInteraction, false), results);
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> PhysicsWorld.Overlap(new[] { Box(center, halfExtents, orientation) }, layerMask, queryTriggerInteraction, false).ToArray();
		public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> PhysicsWorld.Overlap(PhysicsWorld.CapsuleSpheres(point0, point1, radius), layerMask, queryTriggerInteraction, false).ToArray();

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> PhysicsWorld.Overlap(new[] { PhysShape.Sphere(position, radius) }, layerMask, queryTriggerInteraction, true).Count > 0;
		public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layermask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> PhysicsWorld.Overlap(new[] { Box(center, halfExtents, orientation) }, layermask, queryTriggerInteraction, true).Count > 0;
		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> PhysicsWorld.Overlap(PhysicsWorld.CapsuleSpheres(start, end, radius), layerMask, queryTriggerInteraction, true).Count > 0;

		/// <summary>The point of the collider, placed at position/rotation, closest to point.</summary>
		public static Vector3 ClosestPoint(Vector3 point, Collider collider, Vector3 position, Quaternion rotation)
		{
			if (collider == null) return point;
			var t = collider.transform;
			var shape = collider.WorldShape();
			// move the shape from where it is to the given pose
			Quaternion delta = rotation * Quaternion.Inverse(t.rotation);
			Vector3 local = shape.C - t.position;
			shape = shape.IsSphere
				? PhysShape.Sphere(position + delta * local, shape.R)
				: PhysShape.Box(position + delta * local, delta * Quaternion.LookRotation(shape.A2, shape.A1), shape.H);
			return shape.ClosestPoint(point);
		}

		static PhysShape Box(Vector3 center, Vector3 halfExtents, Quaternion orientation)
		{
			// default(Quaternion) is all zeros: treat as identity, as Unity's default parameter does
			if (orientation.x == 0f && orientation.y == 0f && orientation.z == 0f && orientation.w == 0f) orientation = Quaternion.identity;
			return PhysShape.Box(center, orientation, halfExtents);
		}

		static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
		{
			hitInfo = hits.Count > 0 ? hits[0] : default;
			return hits.Count > 0;
		}

		static int Fill<T>(List<T> items, T[] results)
		{
			int n = System.Math.Min(items.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = items[i];
			return n;
		}
	}
}
