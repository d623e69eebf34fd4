using UnityEngine;

using PixelCrushers.DialogueSystem;
using Skatebirb.Managers;

namespace Skatebirb.Menus
{
    public class DialogSubtitleContinueButton : MonoBehaviour
    {
        [Header("References")]
        [Tooltip("Dialogue UI that the continue button affects.")]
        public AbstractDialogueUI dialogueUI;

        [Tooltip("Typewriter effect to fast forward if it's not done playing.")]
        public AbstractTypewriterEffect typewriterEffect;


        /// <summary>
        /// Static, so the cooldown is shared across every continue button instance.
        /// </summary>
        static float lastTimeWeSkipped = 0.0f;
        const float DialogSkipRateLimit = 0.1f;


        void Update()
        {
            if (UIManager.WasSubmitButtonPressed() || UIManager.WasCancelButtonPressed())
            {
                FastForwardOrSkipSubtitle();
            }
        }

        public void FastForwardOrSkipSubtitle()
        {
            // Uses real time so the cooldown still works while the game is paused or time-scaled.
            // With a 0.1 second limit, a press at 5.00 blocks any press until 5.10.
            if (lastTimeWeSkipped + DialogSkipRateLimit > Time.realtimeSinceStartup)
            {
                // Cool down. Players were holding down this key to skip dialogue and it's so fast that binding
                //     counts it as multiple presses even though it's just one. 
                return;
            }
            lastTimeWeSkipped = Time.realtimeSinceStartup;

            // The first press only finishes the typing; a second press is needed to advance to the
            // next line.
            if (typewriterEffect != null && typewriterEffect.isPlaying)
            {
                typewriterEffect.Stop();
            }
            else
            {
                if (dialogueUI != null)
                {
                    dialogueUI.OnContinue();
                }
            }
        }
    }
}
