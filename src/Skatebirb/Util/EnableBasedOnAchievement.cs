using UnityEngine;
using Skatebirb.Managers;

namespace Skatebirb.Util
{	
	/// Enables or disables sets of objects depending on whether an achievement was awarded.
	public class EnableBasedOnAchievement : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] enableIfAchieved;

		[SerializeField]
		private GameObject[] disableIfAchieved;

		[SerializeField]
		private UnlocksManager.BirbAchievements achievementToWatch;

		private bool hasBeenTriggered = false;

		private void Start()
		{
			// Both sets are applied at start, so the objects are correct even if the achievement
			// was awarded earlier.
			hasBeenTriggered = UnlocksManager.HasAwardedAchievement(achievementToWatch);
			SetStateOfSet(enableIfAchieved, hasBeenTriggered);
			SetStateOfSet(disableIfAchieved, !hasBeenTriggered);
		}

		private void Update()
		{
			// hasBeenTriggered is never set here, so after an award the sets are re-applied every
			// frame.
			if (!hasBeenTriggered)
			{
				if (UnlocksManager.HasAwardedAchievement(achievementToWatch))
				{
					SetStateOfSet(enableIfAchieved, true);
					SetStateOfSet(disableIfAchieved, false);
				}
			}
		}

		private void SetStateOfSet(GameObject[] thingsToSet, bool stateToSet)
		{
			// A null or empty set is simply ignored.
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
					// Stops at the first null entry, so entries after it are left unchanged.
					return;
				}
				thingsToSet[entry].SetActive(stateToSet);
			}
		}
	}
}
