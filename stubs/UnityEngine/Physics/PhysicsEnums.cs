// Stand-in for the Unity engine (UnityEngine): the physics enums (force modes, detection modes, constraints, trigger queries).
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1 }
	public enum RigidbodyInterpolation { None = 0, Interpolate = 1 }
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezeRotation = 112
	}
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
}
