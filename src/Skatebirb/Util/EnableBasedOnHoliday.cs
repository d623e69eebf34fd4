using UnityEngine;
using Skatebirb.Managers;

namespace Skatebirb.Util
{	
	/// Enables or disables sets of objects depending on whether a holiday is active.
	public class EnableBasedOnHoliday : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] enableIfMonth;

		[SerializeField]
		private GameObject[] disableIfMonth;

		[SerializeField]
		private UnlocksManager.HolidayUnlocks targetHoliday;

		private bool hasBeenTriggered = false;
		
		private void Start()
		{
			// The holiday is checked only at Start, so a holiday that begins later is not
			// reflected until the component starts again.
			hasBeenTriggered = UnlocksManager.IsHolidayActive(targetHoliday);
			SetStateOfSet(enableIfMonth, hasBeenTriggered);
			SetStateOfSet(disableIfMonth, !hasBeenTriggered);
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
					Debug.Log("EnableBasedOnMonthOfYear '" + this.gameObject.name + "' warning: you've got an empty array entry, I doubt you meant to do that");
					// Stops at the first null entry, leaving the rest unchanged.
					return;
				}
				thingsToSet[entry].SetActive(stateToSet);
			}
		}
	}
}
