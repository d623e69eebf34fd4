/*
 * Attaches a pooled clothing, beak or crest object to a named bone under a birb's animator, with
 * optional owl- and hawk-specific offsets, and manages its jiggle bones. Awake caches the main
 * bone's force and gravity so later mounts can restore them. MountToBirb or MountToBirbAdjusted
 * set the bone state from the quality level, reparent onto the bone and apply local offsets.
 * SetBoneColliders fills the jiggle bone's collider list separately, and Unmount undoes a mount.
 */
using UnityEngine;
using UnityEngine.Events;
using Skatebirb.Util;

namespace Skatebirb.Birbs
{
	public class BirbClothing : MonoBehaviour
	{
		[Header("Mounting")]
		[SerializeField] private         string                  boneName;
		/// <summary>
		/// Only stored and exposed through ClothingSlot; this component never reads it.
		/// </summary>
		[SerializeField] private         BirbDecorator.ClothingSlots clothingSlot;
		[SerializeField] private         bool                    disableCollisions;

		[Header("Fluff")]
		[Tooltip("Means crests/fluff can be drawn under this, and it'll poke through without visually breaking")]
		[SerializeField] private         bool                    allowFluffThrough;
		[Tooltip("Indicates this is a crest/fluff that should always be drawn, even if covered by a hat/etc")]
		[SerializeField] private         bool                    isThinFluff;

		[Header("Jiggly")]
		[SerializeField] private         DynamicBone             ourBone;
		[Tooltip("This is an overflow bone stash, which is used for when there are multiple bones we should disable/enable due to quality settings. This DOES NOT DO ANYTHING ELSE. These bones won't have collisions, etc, and they can't, because some stuff using this bugs out if you enable that.")]
		[SerializeField] private         DynamicBone[]           bonesForDisabling;

		/// <summary>
		/// When set, MountToBirbAdjusted discards the passed tweaks and mounts with plain
		/// MountToBirb.
		/// </summary>
		[SerializeField] private         bool                    ignoreExternalTweaks;
		
		[Header("Offset Overrides")]
		[SerializeField] private         bool useOwlTweaks;
		[SerializeField] private         bool useHawkTweaks;
		[Header("Offset")]
		[SerializeField] private         Vector3                 offsetPos               = Vector3.zero;
		[SerializeField] private         Vector3                 offsetRot               = Vector3.zero;
		[SerializeField] private         Vector3                 offsetScale             = Vector3.one;
		[SerializeField] private         Vector3                 offsetPosOwl            = Vector3.zero;
		[SerializeField] private         Vector3                 offsetRotOwl            = Vector3.zero;
		[SerializeField] private         Vector3                 offsetScaleOwl          = Vector3.one;
		[SerializeField] private         Vector3                 offsetPosHawk           = Vector3.zero;
		[SerializeField] private         Vector3                 offsetRotHawk           = Vector3.zero;
		[SerializeField] private         Vector3                 offsetScaleHawk         = Vector3.one;

		/// <summary>
		/// Copied from ourBone in Awake and left at zero when there is none; UpdateBoneDuringMount
		/// writes them back onto the bone at normal quality.
		/// </summary>
		private                          Vector3                 baseBoneGravity         = Vector3.zero;
		private                          Vector3                 baseBoneForce           = Vector3.zero;

		public string           BoneName        { get { return boneName; } }
		public BirbDecorator.ClothingSlots ClothingSlot  { get { return clothingSlot; } }
		public bool             AllowFluffThrough { get { return allowFluffThrough; } }
		public bool             IsThinFluff     { get { return isThinFluff; } }
		public DynamicBone      OurBone         { get { return ourBone; } }
		public Vector3          BaseBoneGravity { get { return baseBoneGravity; } }
		public Vector3          BaseBoneForce   { get { return baseBoneForce; } }
		/// <summary>
		/// Chooses by the birb's current body type: an Owl body with useOwlTweaks on gets
		/// offsetPosOwl, a Hawk body with useHawkTweaks on gets offsetPosHawk, and every other
		/// case, such as an Owl whose flag is off, gets offsetPos. The rotation and scale versions
		/// below choose the same way.
		/// </summary>
		public Vector3          OffsetPosFor(BirbDecorator theBirb)
		{
			if (useOwlTweaks && theBirb.CurBodyType == BirbFactory.BirbBodyType.Owl)
				return offsetPosOwl;
			else if (useHawkTweaks && theBirb.CurBodyType == BirbFactory.BirbBodyType.Hawk)
				return offsetPosHawk;

			return offsetPos;
		}
		public Vector3          OffsetRotFor(BirbDecorator theBirb)
		{
			if (useOwlTweaks && theBirb.CurBodyType == BirbFactory.BirbBodyType.Owl)
				return offsetRotOwl;
			else if (useHawkTweaks && theBirb.CurBodyType == BirbFactory.BirbBodyType.Hawk)
				return offsetRotHawk;

			return offsetRot;
		}
		public Vector3          OffsetScaleFor(BirbDecorator theBirb)
		{
			if (useOwlTweaks && theBirb.CurBodyType == BirbFactory.BirbBodyType.Owl)
				return offsetScaleOwl;
			else if (useHawkTweaks && theBirb.CurBodyType == BirbFactory.BirbBodyType.Hawk)
				return offsetScaleHawk;

			return offsetScale;
		}
		private void            Awake()
		{
			if (ourBone != null)
			{
				baseBoneForce		= ourBone.m_Force;
				baseBoneGravity		= ourBone.m_Gravity;
			}
		}


		/// <summary>
		/// The list is cleared before the early returns, so repeated calls replace rather than
		/// append, and with disableCollisions set or quality level 0 or 1 the bone ends with no
		/// colliders.
		/// </summary>
		public void SetBoneColliders(DynamicBoneCollider[] boneColliders)
		{
			if (ourBone == null)
				return;


			ourBone.m_Colliders.Clear();

			if (disableCollisions)
				return;

			if (QualitySettings.GetQualityLevel() <= 1)
				return;

			for (int i = 0; i < boneColliders.Length; i++)
			{
				ourBone.m_Colliders.Add(boneColliders[i]);
			}
		}

		/// <summary>
		/// A null birb does nothing; if the birb has no animator or no descendant named boneName,
		/// the object is left unparented at the scene root.
		/// </summary>
		public void MountToBirb(BirbDecorator theBirb)
		{
			if (theBirb == null)
				return;

			Animator anim = theBirb.CurAnimator;

			// Detaching before the lookup means a failed bone search cannot leave the item on the
			// bone it was mounted to before.
			gameObject.transform.parent = null;			// UNPARENT FIRST!


			UpdateBoneDuringMount(theBirb);


			if (anim == null)
				return;


			Transform boneTr = anim.transform.FindChildRecursive(boneName);

			if (boneTr != null)
			{
				gameObject.transform.parent       = boneTr;

				// Assigned after parenting, so these offsets are relative to the bone.
				gameObject.transform.localPosition = OffsetPosFor(theBirb);
				gameObject.transform.localEulerAngles = OffsetRotFor(theBirb);
				gameObject.transform.localScale    = OffsetScaleFor(theBirb);
			}
		}

		/// <summary>
		/// Follows MountToBirb, but the scale is multiplied component-wise by scaleTweak. For
		/// example, offset scale (1,1,1) with tweak (2,1,0.5) gives (2,1,0.5). posTweak and
		/// rotTweak replace the first child's local transform rather than the root's, so they stack
		/// on top of the body-type offsets.
		/// </summary>
		public void MountToBirbAdjusted(BirbDecorator theBirb, Vector3 posTweak, Vector3 rotTweak, Vector3 scaleTweak)
		{
			if (ignoreExternalTweaks)
			{
				MountToBirb(theBirb);
				return;
			}

			if (theBirb == null)
				return;

			Animator anim = theBirb.CurAnimator;

			gameObject.transform.parent = null;			// UNPARENT FIRST!


			UpdateBoneDuringMount(theBirb);


			if (anim == null)
				return;


			Transform boneTr = anim.transform.FindChildRecursive(boneName);

			if (boneTr != null)
			{
				gameObject.transform.parent       = boneTr;

				gameObject.transform.localPosition = OffsetPosFor(theBirb);
				gameObject.transform.localEulerAngles = OffsetRotFor(theBirb);
				gameObject.transform.localScale    = Vector3.Scale(OffsetScaleFor(theBirb), scaleTweak);

				// Unmount later zeroes this same child, which removes these tweaks.
				Transform mainChild = gameObject.transform.GetChild(0);
				if (mainChild != null)
				{
					mainChild.localPosition = posTweak;
					mainChild.localEulerAngles = rotTweak;
				}
			}
		}

		/// <summary>
		/// At quality level 0 or 1, bones on every birb except the player's rider are switched off,
		/// and the player's birb is left unchanged. At higher levels all bones are switched on and
		/// the main bone's force and gravity are reset to the values cached in Awake.
		/// </summary>
		private void UpdateBoneDuringMount(BirbDecorator theBirb)
		{
			if (QualitySettings.GetQualityLevel() <= 1)
			{
				if (theBirb != ImportantStuff.PlayerSkateboard.Rider.OurDecorator)
				{
					if (ourBone != null)
					{
						ourBone.enabled = false;
					}
					if (bonesForDisabling != null)
					{
						for (int i = 0; i < bonesForDisabling.Length; i++) { bonesForDisabling[i].enabled = false; }
						return;
					}
				}
			}
			else // NOT PARANOID. NORMAL!
			{
				if (ourBone != null)
				{
					ourBone.enabled = true;
					ourBone.m_Force = baseBoneForce;
					ourBone.m_Gravity = baseBoneGravity;
				}
				if (bonesForDisabling != null)
				{
					for (int i = 0; i < bonesForDisabling.Length; i++) { bonesForDisabling[i].enabled = true; }
				}
			}
		}


		/// <summary>
		/// Besides detaching, this reactivates an inactive object and clears colliders so a later
		/// SetBoneColliders call starts from an empty list.
		/// </summary>
		public void Unmount()
		{
			gameObject.transform.parent = null;

			if (!gameObject.activeSelf)
				gameObject.SetActive(true);

			//NOTE!: YEAH YEAH I KNOW THIS IS BAD. BUT YES WE WANNA DO THIS, BECAUSE OF HOW THEY'RE SETUP
			//       BUT THAT MIGHT NOT BE THE CASE WITH PARTICLESYSTEMS AND SHIT, BECAUSE THEY DO THEIR OWN
			//       THINGS AND ARE ANNOYING AS HELL. Plus we don't even fucking use those.
			Transform mainChild = gameObject.transform.GetChild(0);
			if (mainChild != null)
			{
				mainChild.localPosition = Vector3.zero;
				mainChild.localEulerAngles = Vector3.zero;
			}

			if (ourBone != null)
			{
				ourBone.m_Colliders.Clear();
			}
		}
	}
}
