using UnityEngine;

namespace Skatebirb.Gameplay
{
	// This variant of SkateCollectible allows for an external trigger to notify it that the thing should be collected.
	public class SkateCollectibleExtendable : SkateCollectible 
	{
		[Header("Extension")]
		[Tooltip("(optional) instead of using our own trigger, we wait until this one reports blocked")]
		[SerializeField] private MiveNix.ReportingTrigger ourTrigger = null;

		/// <summary>
		/// Polls the external trigger every frame; locking pauses collection without needing the
		/// trigger to re-fire.
		/// </summary>
		private void Update()
		{
			if (!HasBeenCollected() && (ourTrigger != null) && (!isLocked))
			{
				if (ourTrigger.IsBlocked())
				{
					SetCollected(true);
				}
			}
		}
	}
}
