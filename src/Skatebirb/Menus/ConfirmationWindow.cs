/*
 * Drives a reusable yes/no popup whose header, body, button labels and callbacks are set by the
 * caller before it is shown. Submit or cancel input runs the matching callback, hides the window
 * and plays a click. An optional countdown rewrites the body with the remaining whole seconds and
 * cancels the popup automatically when it reaches zero.
 */
using DG.Tweening;
using I2.Loc;
using Skatebirb.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skatebirb.Menus
{
    public class ConfirmationWindow : BasicWindow
    {
        [Header("References")]
        [SerializeField]
        protected TMP_Text headerTxt;

        [SerializeField]
        protected TMP_Text bodyTxt;

        [SerializeField]
        protected Localize confirmLoc;

        [SerializeField]
        protected Localize cancelLoc;

        /// <summary>
        /// Seconds left before the popup auto-cancels; zero or less means there is no countdown.
        /// </summary>
        private float countingDown;

        /// <summary>
        /// Remembered so the countdown can re-render the same body text with a new number, which
        /// means SetBody must be called before SetCountdown.
        /// </summary>
        private string lastSetBodyLocID;

        private System.Action confirmAction;
        private System.Action cancelAction;

        public void SetHeader(string headerLocID, string headerArg = null)
        {
            string value = LocalizationManager.GetTranslation(headerLocID);
            // The translated string is used as a format string, with headerArg filling {0}.
            value = string.Format(value, headerArg);

            headerTxt.text = value;
        }

        public void SetBody(string bodyLocID, string arg1 = null, string arg2 = null, string arg3 = null)
        {
            lastSetBodyLocID = bodyLocID;
            string value = LocalizationManager.GetTranslation(lastSetBodyLocID);
            value = string.Format(value, arg1, arg2, arg3);

            bodyTxt.text = value;
        }

        public void SetButtonLabels(string confirmLocID, string cancelLocID)
        {
            confirmLoc.SetTerm(confirmLocID);
            cancelLoc.SetTerm(cancelLocID);
        }

        public void SetActions(System.Action newConfirmAction, System.Action newCancelAction)
        {
            confirmAction = newConfirmAction;
            cancelAction = newCancelAction;
        }

        public void SetCountdown(float countFrom)
        {
            countingDown = countFrom;
            // The rounded seconds fill {0} of the body; any other body arguments given earlier are
            // dropped.
            SetBody(lastSetBodyLocID, Mathf.RoundToInt(countingDown).ToString());
        }

        public override void UpdateWindow(float deltaTime)
        {
            base.UpdateWindow(deltaTime);
            if (curWindowState != WindowState.Shown)
            {
                return;
            }

            if (countingDown > 0f)
            {
                int numBefore = Mathf.RoundToInt(countingDown);
                countingDown -= deltaTime;
                int numAfter = Mathf.RoundToInt(countingDown);

                // The body is rebuilt only when the rounded number changes; for example, 10
                // becomes 9 once countingDown passes below 9.5.
                if (numAfter != numBefore)
                {
                    SetBody(lastSetBodyLocID, numAfter.ToString());
                }

                if (countingDown <= 0f)
                {
                    // Running out of time is treated as a cancel, so cancelAction runs.
                    CancelPopup();
                }
            }
        }

        public override void HandleInput(float deltaTime, Rewired.Player playerInput)
        {
            base.HandleInput(deltaTime, playerInput);

            if (UIManager.WasSubmitButtonPressed())
            {
                ConfirmPopup();
            }
            else if (UIManager.WasCancelButtonPressed())
            {
                CancelPopup();
            }
        }

        protected override void HidingFinished()
        {
            base.HidingFinished();

            // Clears any unfinished countdown so it does not carry over to the next time the popup
            // is shown.
            countingDown = 0f;
        }

        public virtual void ConfirmPopup()
        {
            if (confirmAction != null)
            {
                // The callback runs before the window starts hiding.
                confirmAction();
            }

            ShowWindow(false);
            SoundManager.PlaySoundGroup("menu button", SoundManager.SoundCategories.UI, SoundManager.SoundEmitters.PC);
        }

        public virtual void CancelPopup()
        {
            if (cancelAction != null)
            {
                cancelAction();
            }

            ShowWindow(false);
            SoundManager.PlaySoundGroup("menu button", SoundManager.SoundCategories.UI, SoundManager.SoundEmitters.PC);
        }
    }
}
