/*
 * Declares the popup kinds and a window holding a serialized popup kind, header and body text
 * references and popup data, exposing only the kind through a read-only property.
 */
using Skatebirb.Gameplay;
using Skatebirb.Managers;
using Skatebirb.Util;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Steamworks;
using Skatebirb.Platforms;

namespace Skatebirb.Menus
{
    public enum PlatformPopupType
    {
        SteamOverlayDisabled,
        AchievementUnlocked,
    }

    public class PlatformPopup : BasicWindow
    {
        [SerializeField]
        public PlatformPopupData popupData;

        [SerializeField]
        private PlatformPopupType popupType;
        [SerializeField]
        private TextMeshProUGUI headerText;
        [SerializeField]
        private TextMeshProUGUI bodyText;

        public PlatformPopupType PopupType { get { return popupType; } }
    }
}
