using MiveNix;
using I2.Loc;
using Skatebirb.Managers;
using Skatebirb.Util;
using TMPro;
using UnityEngine;

namespace Skatebirb.Menus
{
    /// <summary>
    /// This is a class hooked up to the TMP text to monitor changes - it doesn't apply to non-Duckinated UI
    /// elements
    /// </summary>
    public class BirbifyText : MonoBehaviour
    {
        // the text we're watching
        [SerializeField]
        protected TMP_Text monitoredTxt = null;
        // last seen string
        private string lastSeenString = "";
        // what we changed
        private bool hasBirbedString = false;

        /// <summary>
        /// Takes the current text as the baseline, so only text that changes after enabling gets
        /// rewritten.
        /// </summary>
        private void OnEnable()
        {
            lastSeenString = monitoredTxt.text;
            hasBirbedString = false;
        }

        /// <summary>
        /// LateUpdate runs after other scripts have set the text this frame, so the rewrite sees
        /// the final string.
        /// </summary>
        private void LateUpdate()
        {
            // we've already birbed this string, do nothing
            if (hasBirbedString)
            {
                // Only one rewrite per enable; later text changes stay untouched until the object
                // is re-enabled.
                return;
            }

            // if the player has birbification off, we can skip this
            if (OptionsManager.BirbLevel <= 0)
            {
                return;
            }

            // don't birb non-english text
            if (OptionsManager.LanguageChosen != OptionsManager.LocalizedLanguages.English)
            {
                return;
            }

            // we're checking the first time we notice it changed
            if (lastSeenString != monitoredTxt.text)
            {
                if (OptionsManager.DudeTheBirb)
                {
                    // BirbLevel is cast to byte, so values above 255 wrap around.
                    monitoredTxt.text = Dudinator1999.ToDude(monitoredTxt.text, (byte)OptionsManager.BirbLevel);
                }
                else
                {
                    monitoredTxt.text = Birbinator2020.ToBirb(monitoredTxt.text, (byte)OptionsManager.BirbLevel);
                }

                // we'll just check it next time we see it change, whatever this is cheap
                lastSeenString = monitoredTxt.text;

                hasBirbedString = true;

            }
        }

    }
}
