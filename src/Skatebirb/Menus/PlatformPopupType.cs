/*
 * Names the platform popups that can be shown, with None as the zero default.
 */
using UnityEngine;

namespace Skatebirb.Menus
{
    public enum PlatformPopupType
    {
        None,
        ControllerChange,
        InitialInteractive,
        ProfileChange,
        SignedInProfileIndicator,
        SignedOutProfileIndicator
    }
}
