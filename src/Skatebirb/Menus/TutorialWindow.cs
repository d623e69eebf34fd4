using UnityEngine;
using R = Rewired;
using I2.Loc;
using TMPro;
using PixelCrushers.DialogueSystem;


namespace Skatebirb.Menus
{
    /// <summary>
    /// Popup window that closes as soon as the player presses Cancel or Submit.
    /// </summary>
    public class TutorialWindow : PopupWindow
    {
        #region functionality
        // We want to close this window basically whenever the player presses Cancel, so I'm going to override this function.
        public override void HandleInput ( float deltaTime, R.Player playerInput)
        {
            // The base input handling runs first, and the close check only applies while the
            // window is fully shown, so a press during a show or hide transition does not close it
            // again.
            base.HandleInput(deltaTime, playerInput);

            if (CurWindowState != WindowState.Shown)
            {
                return;
            }

            // Both buttons close the window, so either confirm or back dismisses the tutorial.
            if (playerInput.GetButtonDown("UICancel") || playerInput.GetButtonDown("UISubmit"))
            {
                ShowWindow(false);
            }
        }
        #endregion
    }
}
