using Skatebirb.Managers;
using Skatebirb.Util;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Rendering;

using TMPro;

namespace Skatebirb.Menus
{
    public class HideUntilPlayerPresentWindow : BasicWindow
    {
        [SerializeField]
        protected Image backdropImage;

        [SerializeField]
        protected float backdropFadeTime = 1.0f;

        const float RevealDeltaMax = 0.033333335f;

        protected override void HidingBegun()
        {
            base.HidingBegun();

            // The extra tenth of a second keeps the backdrop fully opaque briefly before the fade
            // begins.
            hideFinishedAt += backdropFadeTime + 0.10000001f;
        }

        protected override bool HandleHiding(float deltaTime)
        {
            // A long frame, such as a load hitch, pushes the end time back by the overrun, so the
            // fade is not skipped. A 0.5 second frame delays it by about 0.467 seconds.
            if (deltaTime > RevealDeltaMax)
            {
                hideFinishedAt += deltaTime - RevealDeltaMax;
                deltaTime = RevealDeltaMax;
            }

            base.HandleHiding(deltaTime);

            // Stays opaque until only backdropFadeTime remains.
            if (((hideFinishedAt - Time.unscaledTime) > backdropFadeTime))
            {
                return true;
            }

            // Linear falloff.
            float opacity = (hideFinishedAt - Time.unscaledTime) / backdropFadeTime;
            Color newColor = backdropImage.color;
            newColor.a = Mathf.Clamp(opacity, 0.0f, 1.0f);
            backdropImage.color = newColor;

            if (opacity <= 0.0f)
            {
                return false;
            }
            return true;
        }

        // Overriding base.
        public override void UpdateWindow(float deltaTime)
        {
            base.UpdateWindow(deltaTime);

            // Starts hiding as soon as the player's skateboard exists; already hiding or hidden
            // windows are left alone.
            if (ImportantStuff.PlayerSkateboard != null)
            {
                if (curWindowState != WindowState.Hiding && curWindowState != WindowState.Hidden)
                {
                    ShowWindow(false);
                }
            }
        }
    }
}
