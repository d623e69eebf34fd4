// Stand-in for the Unity engine (UnityEngine): what physics queries and collision messages hand back -
// RaycastHit, ContactPoint and Collision.
using System.Collections;
using System.Collections.Generic;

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
		public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
		/// <summary>The hit Rigidbody's transform, or the collider's when it has none.</summary>
		public Transform transform
		{
			get
			{
				var rb = rigidbody;
				if (rb != null) return rb.transform;
				return m_Collider != null ? m_Collider.transform : null;
			}
		}
		public int triangleIndex => -1;
		public Vector3 barycentricCoordinate { get; set; }
		public Vector2 textureCoord => Vector2.zero;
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
		/// <summary>Points from the other collider towards this one.</summary>
		public Vector3 normal => m_Normal;
		public Collider thisCollider => m_This;
		public Collider otherCollider => m_Other;
		public float separation => m_Separation;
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
		public GameObject gameObject
		{
			get
			{
				var rb = rigidbody;
				if (rb != null) return rb.gameObject;
				return m_Collider != null ? m_Collider.gameObject : null;
			}
		}
		public Transform transform => gameObject != null ? gameObject.transform : null;
		public ContactPoint[] contacts => (ContactPoint[])m_Contacts.Clone();
		public int contactCount => m_Contacts.Length;
		public ContactPoint GetContact(int index) => m_Contacts[index];
		public int GetContacts(ContactPoint[] contacts)
		{
			int n = System.Math.Min(contacts.Length, m_Contacts.Length);
			for (int i = 0; i < n; i++) contacts[i] = m_Contacts[i];
			return n;
		}
		public int GetContacts(List<ContactPoint> contacts)
		{
			contacts.Clear();
			contacts.AddRange(m_Contacts);
			return m_Contacts.Length;
		}
		/// <summary>The impulse the contact applied to this side to stop it entering the other (along the contact normal).</summary>
		public Vector3 impulse => m_Impulse;
		public Vector3 relativeVelocity => m_RelativeVelocity;

		public IEnumerator GetEnumerator() => m_Contacts.GetEnumerator();
	}
}
