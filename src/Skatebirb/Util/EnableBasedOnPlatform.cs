using UnityEngine;
using Skatebirb.Managers;

namespace Skatebirb.Util
{
	/// Enables something nifty when we're on a given platform!
	public class EnableBasedOnPlatform : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] enableForPlatform;

		[SerializeField]
		protected bool onXbox;

		[SerializeField]
		protected bool onPlaystation;

		[SerializeField]
		protected bool onSwitch;

		[SerializeField]
		protected bool onLuna;

		[SerializeField]
		protected bool onDesktop;

		/// <summary>
		/// Evaluated once at Start. Only the flag that matches the current platform matters, and
		/// every other case disables the set.
		/// </summary>
		private void Start()
		{
			LoadingManager.PossiblePlatforms platform = PlatformSpecifics.Platform;
			if ((platform == LoadingManager.PossiblePlatforms.Xbox && onXbox)
				|| (platform == LoadingManager.PossiblePlatforms.Playstation && onPlaystation)
				|| (platform == LoadingManager.PossiblePlatforms.Switch && onSwitch)
				|| (platform == LoadingManager.PossiblePlatforms.Luna && onLuna)
				|| (platform == LoadingManager.PossiblePlatforms.Desktop && onDesktop))
			{
				SetStateOfSet(enableForPlatform, true);
			}
			else
			{
				SetStateOfSet(enableForPlatform, false);
			}
		}

		private void SetStateOfSet(GameObject[] thingsToSet, bool stateToSet)
		{
			if (thingsToSet == null || thingsToSet.Length == 0)
			{
				return;
			}
			// If you make an array and assign an entry to it w/o assigning that entry, an entry will exist but it's still null
			// so check for that too...
			for (int entry = 0; entry < thingsToSet.Length; entry++)
			{
				if (thingsToSet[entry] == null)
				{
					Debug.Log("EnableBasedOnMenuState '" + this.gameObject.name + "' warning: you've got an empty array entry, I doubt you meant to do that");
					// Stops at the first null entry.
					return;
				}
				thingsToSet[entry].SetActive(stateToSet);
			}
		}
	}
}
