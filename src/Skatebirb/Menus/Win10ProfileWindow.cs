using UnityEngine;
using UnityEngine.UI;
using R = Rewired;
using Skatebirb.Managers;
using Skatebirb;
using TMPro;
using I2.Loc;

#if WINDOWS_STORE || WINDOWS_UWP
using QW = Qwixel.Win10.Core;
using QWC = Qwixel.Win10.Common;
using QWM = Qwixel.Win10.MonoExtensions;
using QWS = Qwixel.Win10.Storefront;

using W = Windows;
using WSC = Windows.Storage.Streams;
using WSAuthH = Windows.Security.Authentication.Web;
using WN = Windows.Networking;
using WNC = Windows.Networking.Connectivity;
using UWPFile = Windows.Storage.StorageFile;
#endif


namespace Skatebirb.Menus
{
    /// <summary>
    /// Track who's logged in.
    /// </summary>
    public class Win10ProfileWindow : BasicWindow
    {
        #region member variables
        [Header("References")]
        [SerializeField]
        protected TMP_Text profileDisplayText;
        [SerializeField]
        protected TMP_Text buttonText;
        [SerializeField]
        protected GameObject buttonContainer;


        // cached local info used to determine if there's a change
        protected string displayedUserName;
        protected bool popupDirty;
        #endregion
        #region localization variables
        const string UserNamePresentation = "menu_profile_current profile";
        const string UserNameNotLoggedIn = "menu_profile_empty profile";

        const string SignInButton = "menu_profile_button_sign in";
        const string ChangeProfileButton = "menu_profile_button_change profile";
        #endregion
    }
}
