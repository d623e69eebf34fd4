/*
 * Timed message popup: SetMessage stores a hide delay and shows a localized, formatted message,
 * then UpdateWindow counts that delay down once ShowTimeRemaining reaches zero and hides the
 * window, holding it open while gameplay is obstructed.
 */
using Skatebirb.Managers;
using Skatebirb.Util;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skatebirb.Menus
{
    public class PopupWindow : BasicWindow
    {
        [Header("References")]
        [SerializeField]
        protected TMP_Text messageTxt;

        /// <summary>
        /// Zero or less means the popup never hides itself through UpdateWindow.
        /// </summary>
        protected float hideDelayRemaining;
        
        public void SetMessage(string messageLocID, float hideDelay, string arg1 = null, string arg2 = null, string arg3 = null)
        {
            hideDelayRemaining = hideDelay;

            var newMessage = LocalizationManager.GetTranslation(messageLocID, true, 0, true, false, null, null, true);
            // The three optional arguments fill the {0} to {2} placeholders; a null argument
            // formats as empty text.
            newMessage = string.Format(newMessage, arg1, arg2, arg3);
            messageTxt.text = newMessage;
        }

        public override void UpdateWindow(float deltaTime)
        {
            base.UpdateWindow(deltaTime);

            // Example: a 3-second delay starts shrinking only after ShowTimeRemaining hits zero,
            // and hides once it passes zero with nothing obstructing gameplay.
            if (hideDelayRemaining > 0f)
            {
                if (ShowTimeRemaining <= 0f)
                {
                    hideDelayRemaining -= deltaTime;
                }

                if(UIManager.IsGameplayObstructed())
                {
                    //Restart hide countdown when gameplay is blocked
                    hideDelayRemaining = 0.01f;
                }

                if (hideDelayRemaining <= 0f && !UIManager.IsGameplayObstructed())
                {
                    ShowWindow(false);
                }
            }
        }
    }
}
