/*
 * Hides thingToEnable whenever this component is enabled, then activates it enableDelay seconds
 * later, timed on Time.timeSinceLevelLoad.
 */
using UnityEngine;

namespace MiveNix
{
	public class WaitToEnable : MonoBehaviour
	{
		[SerializeField]
		private GameObject thingToEnable;

		[SerializeField]
		private float enableDelay = 1f;

		private float waitUntil = 0f;

		private void OnEnable()
		{
			// hide it immediately
			if (thingToEnable != null)
			{
				thingToEnable.SetActive(false);
			}
		}

		private void Update()
		{
			if (thingToEnable == null || thingToEnable.activeInHierarchy)
			{
				return;
			}

			// Zero means no deadline is set. The first Update after hiding starts the countdown,
			// and OnDisable clears it for the next enable.
			if (waitUntil <= 0)
			{
				waitUntil = Time.timeSinceLevelLoad + enableDelay;
			}

			if (Time.timeSinceLevelLoad >= waitUntil)
			{
				thingToEnable.SetActive(true);
			}
		}

		private void OnDisable()
		{
			waitUntil = 0;
		}
	}
}
