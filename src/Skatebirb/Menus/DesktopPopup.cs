/*
 * Holds the text references, localization term IDs and popup kind for a desktop popup window.
 * PopupType exposes the kind read-only; no methods are defined here.
 */
using TMPro;
using UnityEngine;
using Skatebirb.Managers;

namespace Skatebirb.Menus
{
    public class DesktopPopup : BasicWindow
    {
        [Header ("References")]
        [SerializeField] protected TMP_Text headerText;
        [SerializeField] protected TMP_Text bodyText;

        [Header ("Window Setup")]
        [SerializeField] protected DesktopPopupType popupType;
        [SerializeField] protected string headerLocID;
        [SerializeField] protected string bodyLocID;

        protected string displayedUserName;
        protected bool popupDirty;

        private const string UserNamePresentation = "popups_desktop_display user name";

        public enum DesktopPopupType { None, ControllerChange, InitialInteractive, ProfileChange, SignedInProfileIndicator, SignedOutProfileIndicator }

        public DesktopPopupType PopupType
        {
            get { return popupType; }
        }
    }
}
