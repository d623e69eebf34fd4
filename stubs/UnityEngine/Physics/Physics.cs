// Stand-in for the Unity engine (UnityEngine): Physics - gravity and the ray, sphere and box queries, tested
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

		public static void IgnoreLayerCollision(int layer1, int layer2) => PhysicsWorld.IgnoreLayerCollision(layer1, layer2, true);

		// ---------------------------------------------------------------- rays
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> PhysicsWorld.Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> First(PhysicsWorld.Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);

		/// <summary>
		/// RaycastAll and SphereCastAll hits come back sorted nearest first in this stub, while
		/// Unity leaves the order of these results undefined.
		/// </summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> PhysicsWorld.Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction).ToArray();

		// ---------------------------------------------------------------- sphere casts
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> PhysicsWorld.Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction).ToArray();

		// ---------------------------------------------------------------- overlaps
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> PhysicsWorld.Overlap(new[] { PhysShape.Sphere(position, radius) }, layerMask, queryTriggerInteraction, false).ToArray();

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> PhysicsWorld.Overlap(new[] { PhysShape.Sphere(position, radius) }, layerMask, queryTriggerInteraction, true).Count > 0;
		public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layermask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> PhysicsWorld.Overlap(new[] { Box(center, halfExtents, orientation) }, layermask, queryTriggerInteraction, true).Count > 0;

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
	}
}
