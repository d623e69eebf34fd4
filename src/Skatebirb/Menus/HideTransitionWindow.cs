using Skatebirb.Managers;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Rendering;

using TMPro;

namespace Skatebirb.Menus
{
    public class HideTransitionWindow : BasicWindow
    {
        [SerializeField]
        protected Image backdropImage;

        [SerializeField]
        protected float backdropFadeTime = 1.0f;

        protected System.Action callWhenFadeComplete;
        protected float holdTimeRemaining;

        public void FadeThenDoThis(System.Action newAction, float holdTime)
        {
            callWhenFadeComplete = newAction;
            holdTimeRemaining = holdTime;

            ShowWindow(true);
        }

        protected override void ShowingBegun()
        {
            base.ShowingBegun();

            // The window stays in Showing for the backdrop fade on top of the base show time.
            showFinishedAt += backdropFadeTime;
        }

        protected override void ShowingFinished()
        {
            base.ShowingFinished();

            // Cleared after invoking so one fade runs its action only once.
            callWhenFadeComplete?.Invoke();
            callWhenFadeComplete = null;
        }

        protected override bool HandleShowing(float deltaTime)
        {
            base.HandleShowing(deltaTime);

            // Opacity goes from 0 to 1 over the last backdropFadeTime seconds before
            // showFinishedAt, using unscaled time so it works while paused.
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



        protected override void HidingBegun()
        {
            base.HidingBegun();

            hideFinishedAt += backdropFadeTime;
        }

        protected override bool HandleHiding(float deltaTime)
        {
            base.HandleHiding(deltaTime);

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


            // Once fully shown, the window holds for holdTime seconds and then hides itself. A
            // hold of 0 hides on the next update.
            if (curWindowState != WindowState.Showing && curWindowState != WindowState.Hiding)
            {
                if (holdTimeRemaining > 0.0f)
                {
                    holdTimeRemaining -= deltaTime;
                }
                else
                {
                    ShowWindow(false);
                }
            }
        }
    }
}
