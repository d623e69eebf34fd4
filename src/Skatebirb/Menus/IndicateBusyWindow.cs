using Skatebirb.Managers;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Rendering;

using TMPro;

namespace Skatebirb.Menus
{
    public class IndicateBusyWindow : BasicWindow
    {
        float busyTimeRemaining;

        protected override void ShowingBegun()
        {
            base.ShowingBegun();
        }

        // Overriding base.
        public override void UpdateWindow(float deltaTime)
        {
            base.UpdateWindow(deltaTime);

            // The countdown keeps running while hidden; calling ShowWindow(false) repeatedly is
            // assumed harmless.
            busyTimeRemaining -= deltaTime;
            if (busyTimeRemaining <= 0.0f)
            {
                ShowWindow(false);
            }
        }

        /// <summary>
        /// Must be set before or while showing, or the window will hide on its next update.
        /// </summary>
        public void SetBusyTime(float busyTime)
        {
            busyTimeRemaining = busyTime;
        }

        public bool IsBusy()
        {
            // Counts Showing and Hiding as busy too, not only fully shown.
            if (CurWindowState != WindowState.Hidden)
            {
                return true;
            }
            return false;
        }
    }
}
