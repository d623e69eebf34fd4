/*
 * Forwards selection and deselection of this object to another object's IButtonMenuItem, so that
 * item reacts as if it were the one selected. Hovering with the pointer selects ourButton, so
 * mouse and controller share one selection path.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Skatebirb.Menus
{
    public class ButtonMenuItem_SelectEcho : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField]
        private GameObject selectEchoTo;
        [SerializeField]
        private Button ourButton;

        private IButtonMenuItem selectEchoButton;

        void Awake()
        {
            // The interface is looked up once. If the target lacks it, an error is logged and the
            // select handlers below skip forwarding.
            selectEchoButton = selectEchoTo.GetComponent<IButtonMenuItem>();
            if (selectEchoButton == null)
            {
                Debug.LogError("ButtonMenuItem_SelectEcho ERROR: You gave '" + gameObject.name + "' a target that isn't a button! this won't work!");
            }
        }

        #region hover logic
        public void OnPointerEnter(PointerEventData eventData)
        {
            ourButton.Select();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }
        #endregion

        #region select logic
        public void OnSelect(BaseEventData eventData)
        {
            if (selectEchoButton != null)
                selectEchoButton.ButtonSelected();
        }

        public void OnDeselect(BaseEventData eventData)
        {
            if (selectEchoButton != null)
                selectEchoButton.ButtonDeselected();
        }
        #endregion
    }
}
