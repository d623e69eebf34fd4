/*
 * Represents a single-point lippable element: every position query returns the object's own
 * position, up or forward. Position arguments are ignored. At Start it registers only as a
 * lippable, not as a grindable, and can optionally spawn a debug cube at its position.
 */
using UnityEngine;
using Skatebirb;
using Skatebirb.Managers;
using Skatebirb.Util;

namespace Skatebirb
{
	public class LippableNubbin : MonoBehaviour, ILippableElement
	{
		[SerializeField]
		[Tooltip("Can this be ground from both sides, like a rail? (or if false, only from one side, like a coping)")]
		private bool isTwoSided = true;
		[SerializeField]
		[Tooltip("Is this a raised coping or rail you can lock a wheel over? (or if false, more like a park bench edge)")]
		private bool isRaisedPipe = true;
		[SerializeField]
		private bool debugVis = false;
		[SerializeField]
		[Tooltip("Does this lippable prefer to cancel into a grind? (is it slippery?)")]
		private bool preferGrind = false;

		public GameObject groupedUnder;

		/// <summary>
		/// Registration uses ImportantStuff.TrickableElements directly, so that registry must exist
		/// before this Start runs.
		/// </summary>
		void Start()
		{
			RegisterElementToGateway();

			if (debugVis)
			{
				GameObject visLine = TemporaryShape.Cube(this.gameObject.transform.position, color: new Color(0.99f, 0.72f, 0.07f), debugVisRadius: 0.1f);
				visLine.transform.parent = this.gameObject.transform.parent;
			}
		}

		#region ILippableElement
		public GameObject OurGameObject { get { return this.gameObject; } }

		public void RegisterElementToGateway()
		{
			ImportantStuff.TrickableElements.RegisterLippable(this);
		}

		public Vector3 GetElementPosition()
		{
			return this.gameObject.transform.position;
		}

		public Vector3 GetElementUp()
		{
			return this.gameObject.transform.up;
		}

		public Vector3 GetElementForward()
		{
			return this.gameObject.transform.forward;
		}

		/// <summary>
		/// A point has no shape, so the local up does not depend on atPos.
		/// </summary>
		public Vector3 GetElementUpAtPos(Vector3 atPos)
		{
			return GetElementUp();
		}

		public Vector3 GetElementForwardAtPos(Vector3 atPos)
		{
			return GetElementForward();
		}

		/// <summary>
		/// The nearest point is always the nubbin itself, whatever worldPos is.
		/// </summary>
		public Vector3 GetNearestPointToElement(Vector3 worldPos)
		{
			return this.gameObject.transform.position;
		}

		public bool IsElementTwoSided()
		{
			return isTwoSided;
		}

		public bool IsRaisedPipe()
		{
			return isRaisedPipe;
		}

		public bool PreferGrind()
		{
			return preferGrind;
		}

		#endregion

		void OnDrawGizmos()
		{
			DoDrawNubbinGizmos(new Color32(15, 0, 230, 90));
		}

		void OnDrawGizmosSelected()
		{
			DoDrawNubbinGizmos(new Color32(240, 0, 15, 200));
		}

		/// <summary>
		/// Draws a sphere of radius 0.13 and a 0.1 cube in the object's own rotation, blue when
		/// unselected and red when selected.
		/// </summary>
		void DoDrawNubbinGizmos(Color color)
		{
			float thick = 1.3f;

			Gizmos.color = color;
			Gizmos.matrix = Matrix4x4.TRS(this.gameObject.transform.position, this.gameObject.transform.rotation, Vector3.one);
			Gizmos.DrawSphere(Vector3.zero, 0.1f * thick);
			Gizmos.DrawCube(Vector3.zero, new Vector3(0.1f, 0.1f, 0.1f));
		}
	}
}
