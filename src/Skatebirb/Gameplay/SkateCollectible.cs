/*
 * Tracks a pickup's collected and locked states, turning on whichever of three optional objects
 * matches and switching its collider on or off. Start asks the virtual IsInitially hooks for the
 * starting state and forces a refresh. After that, a trigger entry collects the pickup unless it
 * is locked or has no collider reference. SetCollected and SetLocked both return early when the
 * state is unchanged, unless forced, and then rerun the same visual and collider update.
 */
using UnityEngine;


namespace Skatebirb.Gameplay
{
	public class SkateCollectible : MonoBehaviour 
	{
		[Header("References")]
		[SerializeField] protected Collider ourCollider = null;
		[SerializeField] protected Sprite ourUIRepresentation = null;

		[Header("State")]
		[SerializeField] protected bool isLocked = false;

		[Header("Visuals")]
		[Tooltip("Object shown/enabled when the collectible has been picked up. If NULL, object is simply invisible when picked up.")]
		[SerializeField] private GameObject showIfCollected = null;
		[Tooltip("Object shown/enabled when the collectible has NOT been picked up. If NULL, object is simply invisible before being picked up.")]
		[SerializeField] private GameObject showIfNotCollected = null;
		[Tooltip("Object shown/enabled when the collectible has NOT been picked up, AND is in a locked / can't-be-picked-up-yet state. If NULL, object is simply invisible before being picked up.")]
		[SerializeField] private GameObject showIfLocked = null;

		protected bool hasBeenCollected = false;

		protected virtual bool IsInitiallyCollected()
		{
			return false;
		}

		protected virtual bool IsInitiallyLocked()
		{
			return false;
		}

		protected void Start()
		{
			// do this first
			bool isStartCollected = IsInitiallyCollected();

			// derived classes can completely circumvent the start state
			if (IsInitiallyLocked())
			{
				// On this path the collected state stays at its default false, and the result of
				// IsInitiallyCollected is not applied.
				SetLocked(true, true);
			}
			else
			{
				SetCollected(isStartCollected, true);
			}
		}

		protected void OnTriggerEnter(Collider other)
		{
			// ourCollider is only checked for being assigned. Any collider that enters counts, and
			// it is not matched against which collider was hit.
			if (this.ourCollider == null)
			{
				return;
			}

			if (isLocked)
			{
				return;
			}

			SetCollected(true);
		}

		public Sprite GetUIRepresentation()
		{
			return ourUIRepresentation;
		}

		public bool HasBeenCollected()
		{
			return hasBeenCollected;
		}

		/// <summary>
		/// Start passes forceUpdate as true so the visuals and collider are applied once, even when
		/// the value already matches.
		/// </summary>
		public virtual void SetCollected(bool newCollectedState, bool forceUpdate = false)
		{
			if (!forceUpdate && (hasBeenCollected == newCollectedState))
			{
				return; // no change
			}

			hasBeenCollected = newCollectedState;

			UpdateCollectionVis();

			if (ourCollider != null)
			{
				// The collider is turned off only when the pickup is both collected and unlocked.
				// A collected but locked pickup keeps its collider on.
				if (hasBeenCollected && !isLocked)
				{
					ourCollider.enabled = false;
				}
				else
				{
					ourCollider.enabled = true;
				}
			}
		}

		public virtual void SetLocked(bool newLockedState, bool forceUpdate = false)
		{
			if (!forceUpdate && (isLocked == newLockedState))
			{
				return; // no change
			}

			isLocked = newLockedState;

			UpdateCollectionVis();

			if (ourCollider != null)
			{
				if (hasBeenCollected && !isLocked)
				{
					ourCollider.enabled = false;
				}
				else
				{
					ourCollider.enabled = true;
				}
			}
		}

		/// <summary>
		/// Collected takes precedence over locked. A collected pickup shows only showIfCollected,
		/// whatever the value of isLocked.
		/// </summary>
		protected virtual void UpdateCollectionVis()
		{
			if (hasBeenCollected)
			{
				if (showIfCollected != null)
				{
					showIfCollected.SetActive(true);
				}

				if (showIfNotCollected != null)
				{
					showIfNotCollected.SetActive(false);
				}

				if (showIfLocked != null)
				{
					showIfLocked.SetActive(false);
				}
			}
			else
			{
				if (isLocked)
				{
					if (showIfLocked != null)
					{
						showIfLocked.SetActive(true);
					}

					if (showIfNotCollected != null)
					{
						showIfNotCollected.SetActive(false);
					}
				}
				else
				{
					if (showIfNotCollected != null)
					{
						showIfNotCollected.SetActive(true);
					}

					if (showIfLocked != null)
					{
						showIfLocked.SetActive(false);
					}
				}

				if (showIfCollected != null)
				{
					showIfCollected.SetActive(false);
				}
			}
		}

		// toggle locked button for testing / PauseMenu
		protected void Button_ToggleLocked()
		{
			// This goes through SetLocked, so the visuals and collider follow the new state.
			SetLocked(!isLocked);
		}

		// toggle collected button for testing / PauseMenu
		protected void Button_ToggleCollected()
		{
			SetCollected(!hasBeenCollected);
		}


	}
}
