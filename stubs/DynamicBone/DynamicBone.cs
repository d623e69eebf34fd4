// Stand-in for the DynamicBone asset: plain components keeping the fields the game sets (no bone
// simulation runs).
using System.Collections.Generic;
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
	public Vector3 m_Gravity = Vector3.zero;
	public Vector3 m_Force = Vector3.zero;
	public List<DynamicBoneColliderBase> m_Colliders = new List<DynamicBoneColliderBase>();
}

public class DynamicBoneColliderBase : MonoBehaviour
{
}

public class DynamicBoneCollider : DynamicBoneColliderBase
{
}
