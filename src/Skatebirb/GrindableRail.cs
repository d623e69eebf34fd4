/*
 * Represents a grind rail as a doubly linked chain of nodes, where each node plus its
 * nextGrindable forms one straight segment and a node without a next is only an end point. On
 * Start, a node that begins a segment registers itself as both grindable and lippable, and it
 * deregisters on destroy. Any query that needs a segment and lands on an end node is passed back
 * to prevGrindable, so the end point answers with the last segment's data.
 * GetNearestPointToElement projects a position onto the segment and can hand the rider over to the
 * neighbouring segment depending on the grind direction.
 */
using System;
using UnityEngine;
using Skatebirb;
using Skatebirb.Managers;
using Skatebirb.Util;

namespace Skatebirb
{
	public class GrindableRail : MonoBehaviour, IGrindableElement, ILippableElement
	{
		/// <summary>
		/// Next node in the chain; when set, this node is the start of the segment that runs to it.
		/// </summary>
		public GrindableRail nextGrindable;
		/// <summary>
		/// Previous node in the chain; end nodes (no next) use it to answer segment queries.
		/// </summary>
		public GrindableRail prevGrindable;
		public GameObject groupedUnder;

		[SerializeField]
		[Tooltip("Can this be ground from both sides, like a rail? (or if false, only from one side, like a coping)")]
		private bool isTwoSided = true;
		[SerializeField]
		[Tooltip("Is this a raised coping or rail you can lock a wheel over? (or if false, more like a park bench edge)")]
		private bool isRaisedPipe = true;
		[SerializeField]
		private bool debugVis = false;
		[SerializeField]
		private bool debugVisAndPhys = false;
		[SerializeField]
		[Tooltip("Does this lippable prefer to cancel into a grind? (is it slippery?)")]
		private bool preferGrind = false;

		public const float DebugVisRadius = 0.1f;

		/// <summary>
		/// Changes at run time whether this lippable prefers cancelling into a grind, overriding
		/// the inspector value.
		/// </summary>
		public void SetPreferGrind(bool newVal)
		{
			preferGrind = newVal;
		}

		#region IGrindableElement
		public GameObject OurGameObject { get { return this.gameObject; } }

		private GrindableTypes grindableType;
		public GrindableTypes GrindableType
		{
			get { return grindableType; }
			set { grindableType = value; }
		}

		/// <summary>
		/// Registration runs first, and only segment-start nodes register. The debug shapes draw
		/// one line per segment, from this node to the next, under the same parent.
		/// </summary>
		void Start()
		{
			RegisterElementToGateway();

			if (debugVis || debugVisAndPhys)
			{
				if (nextGrindable != null)
				{
					GameObject visLine = TemporaryShape.Line(this.gameObject.transform.position, nextGrindable.gameObject.transform.position, color: new Color(0.99f, 0.72f, 0.07f), debugVisRadius: GrindableRail.DebugVisRadius);
					visLine.transform.parent = this.gameObject.transform.parent;

					if (debugVisAndPhys)
					{
						SkateboardGateway gw = FindObjectOfType<SkateboardGateway>();
						if (gw)
						{
							// Looks straight down from the node, up to 2 units, against the
							// gateway's ground layers; with no hit the wall keeps the 2 unit
							// height.
							RaycastHit groundInfo;
							float lineHeight = 2.0f;
							if (Physics.Raycast(this.gameObject.transform.position, Vector3.down, out groundInfo,
								maxDistance: lineHeight, layerMask: (int)gw.GroundsAgainst, QueryTriggerInteraction.Ignore))
							{
								lineHeight = (groundInfo.point - this.gameObject.transform.position).magnitude;
							}

							// The tall line is lowered by half its height plus the debug radius,
							// so it fills the space under the rail. For example, ground 1.2 below
							// gives a height of 1.2 and an offset of 0.6 + 0.1 = 0.7.
							Vector3 midLinePos = Vector3.up * (lineHeight * 0.5f + GrindableRail.DebugVisRadius);

							Vector3 startOffset = (nextGrindable.gameObject.transform.position - this.gameObject.transform.position).normalized * GrindableRail.DebugVisRadius;
							Vector3 endOffset = (nextGrindable.gameObject.transform.position - this.gameObject.transform.position).normalized * GrindableRail.DebugVisRadius;

							// Both ends are pulled in along the rail by the debug radius, and the
							// shape gets a BoxCollider on layer 0 so it blocks physically.
							GameObject invisLine = TemporaryShape.TallLine(this.gameObject.transform.position - midLinePos + startOffset, nextGrindable.gameObject.transform.position - midLinePos - endOffset, color: new Color(0.94f, 0.39f, 0.27f), debugVisRadius: 0.15f, lineHeight);
							invisLine.transform.parent = this.gameObject.transform.parent;
							invisLine.gameObject.AddComponent<BoxCollider>();
							invisLine.gameObject.layer = 0;
						}
					}
				}
			}
		}

		void OnDestroy()
		{
			DeregisterElementFromGateway();
		}

		public IGrindableElement GetNextGrindable()
		{
			return nextGrindable;
		}

		public IGrindableElement GetPrevGrindable()
		{
			return prevGrindable;
		}

		/// <summary>
		/// Walks back through the prev links to the head of the chain, then destroys every node
		/// going forward. In a closed loop, the backward walk stops when it comes back to this
		/// node, and the forward walk stops when it returns to its starting node.
		/// </summary>
		public void DestroyGrindableChain()
		{
			IGrindableElement cur = this;
			while (cur.GetPrevGrindable() != null)
			{
				cur = cur.GetPrevGrindable();
				if (cur.OurGameObject == this.gameObject)
				{
					break;
				}
			}

			IGrindableElement curNext = cur;
			IGrindableElement curHold = null;
			// Each next link is read into curHold before that node is handed to Destroy.
			curHold = curNext.GetNextGrindable();
			GameObject.Destroy(curNext.OurGameObject);
			curNext = curHold;
			while (curNext != null)
			{
				if (curNext == cur)
				{
					break;
				}
				curHold = curNext.GetNextGrindable();
				GameObject.Destroy(curNext.OurGameObject);
				curNext = curHold;
			}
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
		/// atPos is not used. An end node returns the previous node's up, so the whole last segment
		/// shares one up vector; a node with no neighbours returns its own.
		/// </summary>
		public Vector3 GetElementUpAtPos(Vector3 atPos)
		{
			if (nextGrindable == null)
			{
				if (prevGrindable != null)
				{
					return prevGrindable.GetElementUpAtPos(atPos);
				}
				return GetElementUp();
			}

			return GetElementUp();
		}

		public Vector3 GetElementForwardAtPos(Vector3 atPos)
		{
			if (nextGrindable == null)
			{
				if (prevGrindable != null)
				{
					return prevGrindable.GetElementForwardAtPos(atPos);
				}
				return GetElementForward();
			}

			return GetElementForward();
		}

		/// <summary>
		/// Gives the scalar projection of worldPos onto the segment from this node to the next.
		/// Past either end, it clamps when moving away from that end, and otherwise continues onto
		/// the neighbouring segment. onGrindable reports which segment the point lies on, or null
		/// when the rider has run off the chain.
		/// </summary>
		public Vector3 GetNearestPointToElement(Vector3 worldPos, GrindableElementProgression grindProgression, out IGrindableElement onGrindable)
		{
			if (nextGrindable == null)
			{
				if (prevGrindable != null)
				{
					return prevGrindable.GetNearestPointToElement(worldPos, grindProgression, out onGrindable);
				}
				onGrindable = null;
				return GetElementPosition();
			}

			Vector3 railDir = (nextGrindable.GetElementPosition() - GetElementPosition());
			float railLength = railDir.magnitude;
			railDir.Normalize();

			// inspired by VertZone.IsToSideOfVert
			Vector3 toWorldPos = worldPos - GetElementPosition();
			// Equals Dot(toWorldPos, railDir): the signed distance along the segment from this
			// node, which can be negative or longer than the segment.
			float alongRail = Vector3.Dot(toWorldPos.normalized, railDir) * toWorldPos.magnitude;

			onGrindable = this;
			// Example: node at the origin, next at (4,0,0), worldPos (5,1,0) gives alongRail 5 >
			// 4. Backward clamps to (4,0,0) on this segment. Forward or Either moves on to the
			// next segment if one exists, and otherwise returns (4,0,0) with onGrindable null.
			if (alongRail > railLength)
			{
				if (grindProgression == GrindableElementProgression.Backward)
				{
					alongRail = railLength;
				}
				else
				{
					// The handover happens only if nextGrindable starts a segment of its own. Its
					// point comes from the clamped single-argument overload, so the handover
					// reaches at most one segment per call.
					if (nextGrindable != null && nextGrindable.GetNextGrindable() != null)
					{
						onGrindable = nextGrindable;
						return onGrindable.GetNearestPointToElement(worldPos);
					}
					onGrindable = null;
					alongRail = railLength;
				}
			}
			else if (alongRail < 0.0f)
			{
				if (grindProgression == GrindableElementProgression.Forward)
				{
					alongRail = 0.0f;
				}
				else
				{
					if (prevGrindable != null)
					{
						onGrindable = prevGrindable;
						return onGrindable.GetNearestPointToElement(worldPos);
					}
					onGrindable = null;
					alongRail = 0.0f;
				}
			}

			return railDir * alongRail + GetElementPosition();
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

		/// <summary>
		/// Simple version with no progression: the projection is clamped to the segment, so the
		/// point always lies between this node and the next. An end node returns its own position.
		/// </summary>
		public Vector3 GetNearestPointToElement(Vector3 worldPos)
		{
			if (nextGrindable == null)
			{
				return GetElementPosition();
			}

			Vector3 railDir = (nextGrindable.GetElementPosition() - GetElementPosition());
			float railLength = railDir.magnitude;
			railDir.Normalize();

			// inspired by VertZone.IsToSideOfVert
			Vector3 toWorldPos = worldPos - GetElementPosition();
			float alongRail = Vector3.Dot(toWorldPos.normalized, railDir) * toWorldPos.magnitude;
			alongRail = Mathf.Clamp(alongRail, 0.0f, railLength);

			return railDir * alongRail + GetElementPosition();
		}

		/// <summary>
		/// Forward means the velocity has a positive component along the segment direction. Zero or
		/// perpendicular velocity gives Backward. A node with no neighbours gives Either.
		/// </summary>
		public GrindableElementProgression GetNearestGrindProgression(Vector3 velocity)
		{
			if (nextGrindable == null)
			{
				if (prevGrindable != null)
				{
					return prevGrindable.GetNearestGrindProgression(velocity);
				}
				return GrindableElementProgression.Either;
			}

			Vector3 railDir = (nextGrindable.GetElementPosition() - GetElementPosition());
			railDir.Normalize();
			velocity.Normalize();

			if (Vector3.Dot(railDir, velocity) > 0.0f)
			{
				return GrindableElementProgression.Forward;
			}
			else
			{
				return GrindableElementProgression.Backward;
			}
		}

		/// <summary>
		/// Converts a progression to a unit world direction along the segment. Either, or a node
		/// with no neighbours, gives Vector3.zero.
		/// </summary>
		public Vector3 ProgressionToWorldDirection(GrindableElementProgression grindProgression)
		{
			if (nextGrindable == null)
			{
				if (prevGrindable != null)
				{
					return prevGrindable.ProgressionToWorldDirection(grindProgression);
				}
				return Vector3.zero;
			}

			Vector3 railDir = (nextGrindable.GetElementPosition() - GetElementPosition());
			railDir.Normalize();

			if (grindProgression == GrindableElementProgression.Forward)
			{
				return railDir;
			}
			else if (grindProgression == GrindableElementProgression.Backward)
			{
				return -railDir;
			}

			return Vector3.zero;
		}

		/// <summary>
		/// Only segment-start nodes are registered, so each segment is listed once, as both
		/// grindable and lippable. Nothing happens if the TrickableElements registry does not exist
		/// yet.
		/// </summary>
		public void RegisterElementToGateway()
		{
			// Currently assume this is only a prev node and we shouldn't add it?
			if (this.nextGrindable == null)
			{
				return;
			}

			if (ImportantStuff.TrickableElements == null)
			{
				return;
			}

			ImportantStuff.TrickableElements.RegisterGrindable(this);
			ImportantStuff.TrickableElements.RegisterLippable(this);
		}

		/// <summary>
		/// Mirrors the registration checks. It matches registration only if nextGrindable is set or
		/// unset in the same way as it was at Start.
		/// </summary>
		public void DeregisterElementFromGateway()
		{
			// Currently assume this is only a prev node and we shouldn't remove it?
			if (this.nextGrindable == null)
			{
				return;
			}

			if (ImportantStuff.TrickableElements == null)
			{
				return;
			}

			ImportantStuff.TrickableElements.DeregisterGrindable(this);
			ImportantStuff.TrickableElements.DeregisterLippable(this);
		}



		#endregion

		public Vector3 GrindDirForGizmo
		{
			get
			{
				if (nextGrindable == null)
				{
					return Vector3.zero;
				}
				return (nextGrindable.gameObject.transform.position - this.gameObject.transform.position).normalized;
			}
		}

		/// <summary>
		/// Left is the transform's up crossed with the rail direction. Up is then rebuilt from
		/// direction × left, so the three gizmo vectors form an orthonormal frame.
		/// </summary>
		public Vector3 GrindLeftForGizmo
		{
			get
			{
				if (nextGrindable == null)
				{
					return Vector3.zero;
				}
				return Vector3.Cross(this.gameObject.transform.up, GrindDirForGizmo).normalized;
			}
		}

		public Vector3 GrindUpForGizmo
		{
			get
			{
				if (nextGrindable == null)
				{
					return Vector3.zero;
				}
				return Vector3.Cross(GrindDirForGizmo, GrindLeftForGizmo).normalized;
			}
		}

		/// <summary>
		/// railUp is railDir × railRight, so the rail's up follows the given right vector tilted to
		/// stay perpendicular to the rail. GenerateRailOrientation feeds both vectors to
		/// LookRotation.
		/// </summary>
		public static void GenerateRailOrientedVecs(Vector3 curRailPos, Vector3 nextRailPos, Vector3 railRight, out Vector3 railDir, out Vector3 railUp)
		{
			railDir = (nextRailPos - curRailPos).normalized;
			railUp = Vector3.Cross(railDir, railRight).normalized;
		}

		public static Quaternion GenerateRailOrientation(Vector3 curRailPos, Vector3 nextRailPos, Vector3 railRight)
		{
			Vector3 railDir, railUp;
			GenerateRailOrientedVecs(curRailPos, nextRailPos, railRight, out railDir, out railUp);
			return Quaternion.LookRotation(railDir, railUp);
		}

		void OnDrawGizmos()
		{
			DoDrawRailGizmos(new Color32(15, 0, 230, 90));
		}

		void OnDrawGizmosSelected()
		{
			DoDrawRailGizmos(new Color32(240, 0, 15, 200));
		}

		/// <summary>
		/// An end node draws only a sphere of radius 0.13. A segment draws a 0.1 by 0.1 box as long
		/// as the segment, centred halfway and aligned with the rail frame, and the chain head also
		/// gets a 0.18 cap cube at its start.
		/// </summary>
		void DoDrawRailGizmos(Color color)
		{
			float railThick = 1.3f;
			float railCap = 1.8f;

			if (nextGrindable == null)
			{
				Gizmos.color = color;
				Gizmos.DrawSphere(this.gameObject.transform.position, GrindableRail.DebugVisRadius * railThick);
				return;
			}

			Vector3 railScale = Vector3.one * GrindableRail.DebugVisRadius;
			Vector3 railCenter = nextGrindable.gameObject.transform.position - this.gameObject.transform.position;
			railScale.z = railCenter.magnitude;
			railCenter = this.gameObject.transform.position + railCenter * 0.5f;

			Quaternion railRot = Quaternion.LookRotation(GrindDirForGizmo, GrindUpForGizmo);

			Gizmos.color = color;
			Gizmos.matrix = Matrix4x4.TRS(railCenter, railRot, Vector3.one);
			Gizmos.DrawCube(Vector3.zero, railScale);

			if (prevGrindable == null)
			{
				// In the rotated gizmo space, -forward times half the length is this node's end of
				// the segment.
				Gizmos.DrawCube(-Vector3.forward * (railScale.z * 0.5f), new Vector3(GrindableRail.DebugVisRadius * railCap, GrindableRail.DebugVisRadius * railCap, GrindableRail.DebugVisRadius * railCap));
			}
		}
	}
}
