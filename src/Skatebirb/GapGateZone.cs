using Skatebirb.Gameplay;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Skatebirb.Managers;

namespace Skatebirb
{
	// A gate zone you pass through to complete a gap in the gap gate checklist. Has all the specific functionality gaps need in order to work.
	public class GapGateZone : MonoBehaviour
	{
		protected Skater lastEnteringRider;

		/// <summary>
		/// Reports the gap to MissionManager only when the subclass's IsGateTriggeredBy accepts the
		/// board.
		/// </summary>
		protected virtual void AttemptToTriggerGap(ISkateboardGateway triggeringSkateboard)
		{
			if (!IsGateTriggeredBy(triggeringSkateboard))
            {
				return;
            }

			MissionManager.GapGatePassed(triggeringSkateboard, this);
		}

		protected virtual bool IsGateTriggeredBy(ISkateboardGateway triggeringBoard)
        {
			// The base gate accepts no board; subclasses must override this to count anything.
			return false;
        }

		protected virtual void OnTriggerEnter(Collider other)
		{
			if (other == null || other.gameObject == null || other.attachedRigidbody == null || other.attachedRigidbody.gameObject == null)
			{
				return;
			}

			// A collider on the skateboard's body resolves directly; one on the skater falls back
			// to that skater's board.
			ISkateboardGateway triggeringSkateboard = other.attachedRigidbody.gameObject.GetComponent<ISkateboardGateway>();
			if (triggeringSkateboard == null)
			{
				Skater triggeringSkater = other.attachedRigidbody.gameObject.GetComponent<Skater>();
				if (triggeringSkater != null)
				{
					triggeringSkateboard = triggeringSkater.OurSkateboard;
				}
			}

			if (triggeringSkateboard == null)
            {
				return;
            }

			// Stored so subclasses can keep testing this rider after the enter event.
			lastEnteringRider = triggeringSkateboard.Rider;
			AttemptToTriggerGap(triggeringSkateboard);
		}


		private void OnDrawGizmosSelected()
		{
			Color prob = Color.grey;
			prob.a = 0.5f;
			Gizmos.color = prob;
			BoxCollider boxCollider = GetComponent<BoxCollider>();
			if (boxCollider != null)
			{
				Gizmos.matrix = (gameObject.transform.localToWorldMatrix); // We're not using position because we are using scale. need to look like this to look the same post scaling
				Gizmos.DrawCube(boxCollider.center, boxCollider.size);
			}
		}
	}
}
