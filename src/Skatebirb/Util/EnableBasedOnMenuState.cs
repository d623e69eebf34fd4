using UnityEngine;
using Skatebirb.Managers;

namespace Skatebirb.Util
{	
	/// Enables something nifty when we're in a menu!
	public class EnableBasedOnMenuState : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] enableInMenu;

		[SerializeField]
		private GameObject[] enableOutOfMenu;

		[SerializeField]
		private GameObject[] enableIfVisible;

		private enum CurEnabledState
		{
			Invalid,
			OutOfMenu,
			InMenu,
			TotallyHidden
		}
		/// <summary>
		/// The state starts as OutOfMenu in Awake, so Update only applies sets when the state
		/// differs. enableIfVisible is not touched until the first change.
		/// </summary>
		private CurEnabledState curEnabledState;

		/// <summary>
		/// Awake leaves enableIfVisible as it is in the scene.
		/// </summary>
		private void Awake()
		{
			SetStateOfSet(enableInMenu, false);
			SetStateOfSet(enableOutOfMenu, true);
			curEnabledState = CurEnabledState.OutOfMenu;
		}

		private void Update()
		{
			// The two-page pause window hides everything, even though it also counts as an
			// obstructed menu.
			CurEnabledState wantedState = CurEnabledState.TotallyHidden;
			if (UIManager.IsGameplayObstructed())
			{
				// Special exception to very special menu which should be hidden all together...
				if (UIManager.IsShowingTwoPagePauseWindow())
				{
					wantedState = CurEnabledState.TotallyHidden;
				}
				else
				{
					wantedState = CurEnabledState.InMenu;
				}
			}
			else
			{
				wantedState = CurEnabledState.OutOfMenu;
			}

			// Sets are applied only on transitions, not every frame.
			if (curEnabledState != wantedState)
			{
				curEnabledState = wantedState;
				switch (curEnabledState)
				{
					case CurEnabledState.InMenu:
					{
						SetStateOfSet(enableInMenu, true);
						SetStateOfSet(enableOutOfMenu, false);
						SetStateOfSet(enableIfVisible, true);
						break;
					}
					case CurEnabledState.OutOfMenu:
					{
						SetStateOfSet(enableInMenu, false);
						SetStateOfSet(enableOutOfMenu, true);
						SetStateOfSet(enableIfVisible, true);
						break;
					}
					case CurEnabledState.TotallyHidden:
					{
						SetStateOfSet(enableInMenu, false);
						SetStateOfSet(enableOutOfMenu, false);
						SetStateOfSet(enableIfVisible, false);
						break;
					}
				}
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
					// Stops at the first null entry, leaving later entries unchanged.
					return;
				}
				thingsToSet[entry].SetActive(stateToSet);
			}
		}
	}
}
