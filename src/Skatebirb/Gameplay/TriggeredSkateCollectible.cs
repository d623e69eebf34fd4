using UnityEngine;

namespace Skatebirb.Gameplay
{
	// If you need a trigger that gives a SkateCollectible... use this
	public class TriggeredSkateCollectible : MonoBehaviour 
	{
		[Header("References")]
		[SerializeField] private MiveNix.ReportingTrigger ourTrigger = null;
		[SerializeField] private SkateCollectible ourCollectible = null;

		/// <summary>
		/// Polls instead of using trigger callbacks; stops once collected so SetCollected is not
		/// repeated.
		/// </summary>
		private void Update()
		{
			if (ourCollectible == null || ourTrigger == null)
			{
				return;
			}

			if (ourCollectible.HasBeenCollected())
			{
				return;
			}

			if (ourTrigger.IsBlocked())
			{
				ourCollectible.SetCollected(true);
			}
		}
	}
}
