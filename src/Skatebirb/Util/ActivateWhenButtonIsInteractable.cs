using UnityEngine;
using UnityEngine.UI;

namespace Skatebirb.Util {

	public class ActivateWhenButtonIsInteractable : MonoBehaviour {

        [SerializeField] private GameObject element;
        [SerializeField] private bool deactivate;

        private Button button;

        private void Start() {
			button = GetComponent<Button>();
		}

		private void Update() {
			// With deactivate false, the element is shown while the button is interactable.
			// With deactivate true, it is shown while the button is not interactable.
			element.SetActive((button.interactable != deactivate));
		}

	}
}
