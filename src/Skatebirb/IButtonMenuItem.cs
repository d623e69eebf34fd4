using UnityEngine;

namespace Skatebirb
{
    //tells us that the only thing this menu item does is respond to input (not calculate swapping how we display options, or choosing something longer)
    public interface IButtonMenuItem
    {
        public GameObject gameObject { get;}

        /// <summary>
        /// Selection state is kept apart from clicking, so an item can be selected without being
        /// clicked.
        /// </summary>
        public bool IsButtonSelected();
        public void ButtonSelected();
        public void ButtonDeselected();
        public void ButtonClicked();
        public void SetStringKey(string newStringKey);
        public void SetButtonTooltip(ITextMenuItem newTooltipTarget);
        /// <summary>
        /// newMsg is sent to newTarget when the button is clicked, and GetButtonClickMsg reads it
        /// back.
        /// </summary>
        public void SetButtonClick(GameObject newTarget, string newMsg);
        public string GetButtonClickMsg();
    }
}
