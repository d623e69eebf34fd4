using Skatebirb.Managers;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Rendering;

using TMPro;

namespace Skatebirb.Menus
{
    public class HideUntilLoadStartsWindow : BasicWindow
    {
        [SerializeField]
        protected Image backdropImage;

        [SerializeField]
        protected float backdropFadeTime = 1.0f;

        protected override void ShowingBegun()
        {
            base.ShowingBegun();

            // Extends Showing by the fade time so the backdrop can reach full opacity.
            showFinishedAt += backdropFadeTime;
        }
        protected override bool HandleShowing(float deltaTime)
        {
            base.HandleShowing(deltaTime);

            // Opacity reaches 1 at showFinishedAt. This window has no hiding override, so the
            // backdrop is not faded out here.
            float opacity = 1.0f - ((showFinishedAt - Time.unscaledTime) / backdropFadeTime);
            Color newColor = backdropImage.color;
            newColor.a = Mathf.Clamp(opacity, 0.0f, 1.0f);
            backdropImage.color = newColor;

            if (opacity >= 1.0f)
            {
                return false;
            }
            return true;
        }
    }
}
