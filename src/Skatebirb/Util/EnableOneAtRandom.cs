using UnityEngine;

namespace Skatebirb.Util
{	
	/// Enables exactly one object of the set, chosen at random, and disables the rest.
	public class EnableOneAtRandom : MonoBehaviour
	{
		[SerializeField]
		GameObject[] enableSet;
		
		/// <summary>
		/// Each enable picks again. Random.Range with ints excludes its upper bound, so the index
		/// is between 0 and Length-1. A null entry throws.
		/// </summary>
		private void OnEnable()
		{
			if (enableSet == null || enableSet.Length == 0)
			{
				return;
			}

			// Total 100% chance, but zero not-at-random!
			int chosenEntry = Random.Range(0, enableSet.Length);

			for (int entry = 0; entry < enableSet.Length; entry++)
			{
				enableSet[entry].SetActive(chosenEntry == entry);
			}
		}
	}
}
