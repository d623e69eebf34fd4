using UnityEngine;
using Skatebirb.Managers;
using Steamworks;
using TMPro;

namespace Skatebirb.Menus
{
    public class DialogSubtitleAccessibility : MonoBehaviour
    {
        [SerializeField]
        TMP_Text portraitName;
        [SerializeField]
        TMP_Text subtitleText;
        [SerializeField]
        UnityEngine.UI.Image subtitleBackground;

        float basePortraitNameFontSize;
        float baseSubtitleTextFontSize;

        Sprite baseBackgroundSprite;

        const float BigFontSizeBump = 10.0f;

        void Awake()
        {
            // A zero base means it hasn't been captured yet; capturing only once keeps later Awake
            // calls from treating an already bumped size as the base.
            if (basePortraitNameFontSize == 0.0f)
            {
                basePortraitNameFontSize = portraitName.fontSize;
            }
            if (baseSubtitleTextFontSize == 0.0f)
            {
                baseSubtitleTextFontSize = subtitleText.fontSize;
            }
            if (baseBackgroundSprite == null)
            {
                baseBackgroundSprite = subtitleBackground.sprite;
            }
        }

        /// <summary>
        /// Reapplied on every enable so option changes take effect the next time the subtitle panel
        /// appears, always from the captured base sizes so the bump never stacks.
        /// </summary>
        void OnEnable()
        {
            if (OptionsManager.BigDialogText)
            {
                portraitName.fontSize = basePortraitNameFontSize + BigFontSizeBump;
                subtitleText.fontSize = baseSubtitleTextFontSize + BigFontSizeBump;
            }
            else
            {
                portraitName.fontSize = basePortraitNameFontSize;
                subtitleText.fontSize = baseSubtitleTextFontSize;
            }

            if (OptionsManager.HighContrastDialog)
            {
                subtitleBackground.sprite = UIManager.DialogBackgroundBW;
            }
            else
            {
                subtitleBackground.sprite = baseBackgroundSprite;
            }
        }
    }
}
