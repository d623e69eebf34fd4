// Stand-in for the Unity engine (UnityEngine): what physics queries and collision messages hand back -
// RaycastHit, ContactPoint and Collision.
using System.Collections;

namespace UnityEngine
{
	public struct RaycastHit
	{
		Collider m_Collider;
		Vector3 m_Point, m_Normal;
		float m_Distance;

		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			m_Collider = collider; m_Point = point; m_Normal = normal; m_Distance = distance;
		}

		public Collider collider => m_Collider;
		public Vector3 point { get => m_Point; set => m_Point = value; }
		public Vector3 normal { get => m_Normal; set => m_Normal = value; }
		public float distance { get => m_Distance; set => m_Distance = value; }
	}

	public struct ContactPoint
	{
		Vector3 m_Point, m_Normal;
		Collider m_This, m_Other;
		float m_Separation;

		internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider, float separation)
		{
			m_Point = point; m_Normal = normal; m_This = thisCollider; m_Other = otherCollider; m_Separation = separation;
		}

		public Vector3 point => m_Point;
	}

	public class Collision : IEnumerable
	{
		readonly Collider m_Collider;
		readonly ContactPoint[] m_Contacts;
		readonly Vector3 m_Impulse, m_RelativeVelocity;

		public Collision() { m_Contacts = new ContactPoint[0]; }
		internal Collision(Collider other, ContactPoint[] contacts, Vector3 impulse, Vector3 relativeVelocity)
		{
			m_Collider = other; m_Contacts = contacts ?? new ContactPoint[0]; m_Impulse = impulse; m_RelativeVelocity = relativeVelocity;
		}

		/// <summary>The other collider.</summary>
		public Collider collider => m_Collider;
		public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
		public ContactPoint[] contacts => (ContactPoint[])m_Contacts.Clone();
		public int contactCount => m_Contacts.Length;
		/// <summary>The impulse the contact applied to this side to stop it entering the other (along the contact normal).</summary>
		public Vector3 impulse => m_Impulse;

		public IEnumerator GetEnumerator() => m_Contacts.GetEnumerator();
	}
}
