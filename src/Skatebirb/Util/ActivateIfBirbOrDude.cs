/*
 * Each time this object is enabled, it switches two objects from OptionsManager settings. When
 * BirbLevel is zero or below, both are hidden. Otherwise only the dude object shows if DudeTheBirb
 * is set, and only the birb object shows if not.
 */
using UnityEngine;
using Skatebirb.Managers;

namespace Skatebirb.Util {

	public class ActivateIfBirbOrDude : MonoBehaviour {

        [SerializeField] private GameObject activateOnBirb;
        [SerializeField] private GameObject activateOnDude;

		private void OnEnable() {
			if(OptionsManager.BirbLevel > 0) {
				if(OptionsManager.DudeTheBirb) {
					activateOnBirb.SetActive(false);
					activateOnDude.SetActive(true);
				} else {
					activateOnBirb.SetActive(true);
					activateOnDude.SetActive(false);
				}
			} else {
				activateOnBirb.SetActive(false);
				activateOnDude.SetActive(false);
			}
		}
	}
}
