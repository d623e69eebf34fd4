/*
 * Each frame, sets one object's active state to whether another object is active in the hierarchy,
 * inverted when invert is true.
 */
using UnityEngine;

namespace Skatebirb.Util {
    public class ActivateOnOtherActivated : MonoBehaviour {
        
        [SerializeField] private GameObject objectToActivate;
        [SerializeField] private GameObject objectToCheck;
        [SerializeField] private bool invert;

        private void Update() {
            objectToActivate.SetActive(objectToCheck.activeInHierarchy ^ invert);
        }
    }
}
