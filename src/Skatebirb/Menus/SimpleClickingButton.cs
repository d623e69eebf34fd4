using Skatebirb.Gameplay;
using Skatebirb.Managers;
using Skatebirb.Util;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Skatebirb.Menus
{
    //Button which doesn't register 'selected' until it recieves an event -OR-
    //It's in our Selectable References (because icons in that list are initially selected by our Window)
    public class SimpleClickingButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        [Header("References")]
        [SerializeField]
        private GameObject selectionIndicator;
        [Tooltip("(Optional) if we're acting as our own Button/etc, point this at our Selectable component")]
        [SerializeField]
        private Selectable ourSelectable;

        [Header("Tweaks")]
        [SerializeField]
        private float scaleOnSelect = 1f;

        [Header("Sounds")]
        [SerializeField]
        private string selectSound;
        [SerializeField]
        private string clickSound;

        public void ButtonSelected()
        {
            // Sets the scale outright rather than multiplying, so repeat selects don't compound.
            gameObject.GetComponent<RectTransform>().localScale = new Vector3(scaleOnSelect, scaleOnSelect, scaleOnSelect);

            if (selectionIndicator != null)
            {
                selectionIndicator.SetActive(true);
            }

            // An empty sound name means silence.
            if (!string.IsNullOrEmpty(selectSound))
            {
                SoundManager.PlaySoundGroup(selectSound, SoundManager.SoundCategories.UI, SoundManager.SoundEmitters.PC);
            }
        }

        public void ButtonDeselected()
        {
            gameObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            if (selectionIndicator != null)
            {
                selectionIndicator.SetActive(false);
            }
        }

        public void ButtonClicked()
        {
            if(!string.IsNullOrEmpty(clickSound))
            {
                SoundManager.PlaySoundGroup(clickSound, SoundManager.SoundCategories.UI, SoundManager.SoundEmitters.PC);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            //Don't do this for non-ourSelectable cases - we're supposed to use other objects to select, and we're the 'display'
            if (ourSelectable == null)
            {
                return;
            }

            // Hover turns into a real UI selection, so OnSelect then does the scaling and sound
            // instead of this handler.
            ourSelectable.Select();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            //Don't do this for non-ourSelectable cases - we're supposed to use other objects to select, and we're the 'display'
            if (ourSelectable == null)
            {
                return;
            }
        }

        public void OnSelect(BaseEventData eventData)
        {
            //Don't do this for non-ourSelectable cases - we're supposed to use other objects to select, and we're the 'display'
            if (ourSelectable == null)
            {
                return;
            }

            // Called through the event system, so keyboard or pad navigation and hover share one
            // path.
            ButtonSelected();
        }

        public void OnDeselect(BaseEventData eventData)
        {
            //Don't do this for non-ourSelectable cases - we're supposed to use other objects to select, and we're the 'display'
            if (ourSelectable == null)
            {
                return;
            }

            ButtonDeselected();
        }
    }
}
