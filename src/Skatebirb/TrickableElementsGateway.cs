using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Skatebirb;
using Skatebirb.Managers;

namespace Skatebirb
{
	/// <summary>
	/// Keeps registries of grindable and lippable elements and picks the nearest one a skateboard
	/// can use. Lists are created with the component, so a query before any registration finds
	/// no element.
	/// </summary>
	public class TrickableElementsGateway : MonoBehaviour, ITrickableElementsGateway
	{
		List<IGrindableElement> grindableElements = new List<IGrindableElement>();
		List<ILippableElement> lippableElements = new List<ILippableElement>();

		// Distance from edge of grind that is still considered trickable
		private const float RoughHorizTrickableDistance = 1.0f;
		private const float RoughVertTrickableDistance = 0.5f;

		private const float GrindDirToVelMin = 0.1f;
		
		// Don't consider it lipable if it's in shallow enough terrain
		private const float LipDirToVelCutoff_InRamp = 0.5f;

		// Used for welded next grinds
		private const float GrindDirToVelMin_Welded = 0.4f;
		private const float WeldedGrindRange = 0.2f;

		public void RegisterGrindable(IGrindableElement element)
		{
			if (grindableElements == null)
				grindableElements = new List<IGrindableElement>();
			// The list is created even when the element is null, so later deregister calls find a
			// list.
			if (element == null) return;
			// Duplicates are not checked; registering twice adds the element twice and Remove
			// drops only one copy.
			grindableElements.Add(element);
		}

		public void DeregisterGrindable(IGrindableElement element)
		{
			if (grindableElements == null) return;
			if (element == null) return;
			if (grindableElements.Contains(element))
				grindableElements.Remove(element);
		}

		public void RegisterLippable(ILippableElement element)
		{
			if (lippableElements == null)
				lippableElements = new List<ILippableElement>();
			if (element == null) return;
			lippableElements.Add(element);
		}

		public void DeregisterLippable(ILippableElement element)
		{
			if (lippableElements == null) return;
			if (element == null) return;
			if (lippableElements.Contains(element))
				lippableElements.Remove(element);
		}


		public IGrindableElement GetNearestGrindable(ISkateboardGateway forSkateboard)
		{
			// Uses the default box: 0.5 below, 0 above, 1.0 horizontal, and allows a steep-angle
			// fallback.
			return GetNearestGrindableExtended(forSkateboard.RigidBody.transform.position, forSkateboard.RigidBody.velocity, GrindDirToVelMin, null, 0f, true);
		}

		/// <summary>
		/// Picks the closest element in range whose grind direction lines up with the velocity. If
		/// none lines up and allowExtremeGrinds is set, it returns the last in-range misaligned
		/// element found, which is not always the closest. Returns null when nothing qualifies.
		/// </summary>
		private IGrindableElement GetNearestGrindableExtended(Vector3 nearestToPos, Vector3 skateboardVel, float grindToVelMin, IGrindableElement excluding = null, float closeEnoughRadial = 0f, bool allowExtremeGrinds = false)
		{
			IGrindableElement nearest = null;
			IGrindableElement extremeNearest = null;

			var nearestVal = float.PositiveInfinity;
			float closeEnoughBelow = RoughVertTrickableDistance;
			// Zero above means the rail may not sit higher than the board, only up to 0.5 below
			// it.
			float closeEnoughAbove = 0;
			float closeEnoughHoriz = RoughHorizTrickableDistance;

			// If close enough radial is passed in (mostly used for welded next grinds) this overrides all the other values
			if (closeEnoughRadial != 0f)
			{
				closeEnoughBelow = closeEnoughRadial;
				closeEnoughAbove = closeEnoughRadial;
				closeEnoughHoriz = closeEnoughRadial;
			}

			// Excluding the previous and next grindables keeps a welded lookup from returning the
			// chain it is already on.
			foreach (var element in grindableElements)
			{
				// Don't grind the one we just came off of (or the ones it's connected via next pointer)
				if (excluding != null && (element == excluding || element == excluding.GetPrevGrindable() || element == excluding.GetNextGrindable()))
				{
					continue;
				}
				// Don't grind grindable objects that are disabled
				if (element.OurGameObject.activeInHierarchy == false)
					continue;

				float dist = CloseEnoughToLipOrGrind(nearestToPos, closeEnoughBelow, closeEnoughAbove, closeEnoughHoriz, theGrindable: element);
				if (dist >= 0)
				{
					Vector3 grindElementDirection = element.ProgressionToWorldDirection(element.GetNearestGrindProgression(skateboardVel));
					// Absolute dot product, so riding either way along the rail counts. Velocity
					// at right angles scores near 0; with the minimum 0.1, a rail about 84 degrees
					// or more off the velocity is rejected. A zero velocity normalizes to zero and
					// always fails this test.
					if (Mathf.Abs(Vector3.Dot(skateboardVel.normalized, grindElementDirection)) < grindToVelMin)
					{
						// nearestVal is never updated here, so this compares against the best
						// aligned distance so far, not against earlier extreme candidates.
						if (allowExtremeGrinds && dist <= nearestVal)
						{
							extremeNearest = element;
						}
						continue;
					}

					// Ties go to the later element in the list.
					if (dist <= nearestVal)
					{
						nearest = element;
						nearestVal = dist;
					}
				}

			}

			// Aligned candidates always win over the extreme fallback.
			if (nearest == null)
				nearest = extremeNearest;

			return nearest;
		}

		/// <summary>
		/// Returns the closest in-range lippable, or null. Unlike grinds, the box reaches 0.5 above
		/// as well as below.
		/// </summary>
		public ILippableElement GetNearestLippable(ISkateboardGateway forSkateboard)
		{
			ILippableElement nearestLip = null;
			var nearestLipVal = float.PositiveInfinity;

			Vector3 skateboardPos = forSkateboard.RigidBody.transform.position;
			Vector3 skateboardVel = forSkateboard.RigidBody.velocity;

			float closeEnoughBelow = RoughVertTrickableDistance;
			float closeEnoughAbove = RoughVertTrickableDistance;
			float closeEnoughHoriz = RoughHorizTrickableDistance;

			foreach (var element in lippableElements)
			{
				//Don't grind grindable objects that are disabled
				if (element.OurGameObject.activeInHierarchy == false)
					continue;

				float dist = CloseEnoughToLipOrGrind(skateboardPos, closeEnoughBelow, closeEnoughAbove, closeEnoughHoriz, theLippable: element);
				if (dist >= 0f)
				{
					// For element that can be both lipped and grinded, don't allow them to be
					// lipped nearly directly along their grind progression
					var lippableVersionOfGrind = element as IGrindableElement;
					if (lippableVersionOfGrind != null)
					{
						// Elements that prefer grinding are never lipped.
						if (element.PreferGrind() == true)
							continue;

						Vector3 grindElementDirection = lippableVersionOfGrind.ProgressionToWorldDirection(lippableVersionOfGrind.GetNearestGrindProgression(skateboardVel));
						float grindSpeedMin = GrindDirToVelMin;
						
						if (element.PreferGrind() == false)
						{
							// On a ramp or in vert the cutoff rises to 0.5, so lipping is allowed
							// at up to about 60 degrees from the rail direction instead of about
							// 84.
							if (forSkateboard.Movement.CurRamp != null || forSkateboard.Movement.IsInVert)
								grindSpeedMin = LipDirToVelCutoff_InRamp;
						}
						
						// Moving too closely along the rail means it is treated as a grind, not a
						// lip.
						if (Mathf.Abs(Vector3.Dot(skateboardVel.normalized, grindElementDirection)) >= grindSpeedMin)
						{
							continue;
						}
					}
					
					if (dist <= nearestLipVal)
					{
						nearestLip = element;
						nearestLipVal = dist;
					}
				}
			}
			
			return nearestLip;
		}

		// Used for soft-welding a new next grindable
		public IGrindableElement SoftWeldedNextGrindable(IGrindableElement curGrindable, Vector3 curPosOnGrindable, Vector3 curGrindSpeed)
		{
			if (curGrindable == null)
				return null;

			// Searches a 0.2 sphere-like box around the current grind point with a stricter 0.4
			// alignment, so only rails continuing near the current one qualify.
			return GetNearestGrindableExtended(curPosOnGrindable, curGrindSpeed, GrindDirToVelMin_Welded, curGrindable, WeldedGrindRange);
		}


		// Returns the distance between the most relevant part of the element, so we can check how close we are
		// (Returns -1 if not close enough)
		// Checks that we're within the grind's "aura", via the given closeEnoughBelow / closeEnoughAbove
		// ..and onto the grindable(s) "on each side" with closeEnoughFlatwise
		private float CloseEnoughToLipOrGrind(Vector3 nearestToPos, float closeEnoughBelow, float closeEnoughAbove, float closeEnoughFlatwise, IGrindableElement theGrindable = null, ILippableElement theLippable = null)
		{
			// Grindable takes precedence if both are passed.
			Vector3 nearestElementPos = Vector3.zero;
			if (theGrindable != null)
			{
				nearestElementPos = theGrindable.GetNearestPointToElement(nearestToPos);
			} else if (theLippable != null)
			{
				nearestElementPos = theLippable.GetNearestPointToElement(nearestToPos);
			} else
			{
				// This should never happen
				return -1f;
			}

			// Positive y means the element is above the search point.
			var vectorToNearest = nearestElementPos - nearestToPos;
			var flatVectorToNearest = vectorToNearest;
			flatVectorToNearest.y = 0f;

			// First, make sure that we're in the relevant y-height for this element 
			// Pass if we're within closeEnoughBelow/Above meters, since sometimes you don't want to sink down 
			// into the ground just to get the rail
			if (vectorToNearest.y < -closeEnoughBelow || vectorToNearest.y > closeEnoughAbove)
			{
				return -1f;
			}

			if (flatVectorToNearest.magnitude > closeEnoughFlatwise)
			{
				return -1f;
			}

			// Returns the full 3D distance, so ranking among candidates includes height
			// difference; zero is a valid in-range result, hence callers test >= 0.
			return vectorToNearest.magnitude;
		}
	}
}
