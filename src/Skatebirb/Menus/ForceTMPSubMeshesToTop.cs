using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Skatebirb.Managers;

namespace Skatebirb.Menus
{
    public class ForceTMPSubMeshesToTop : MonoBehaviour
    {
        private const string TMPSubMeshIdentifier = "TMP SubMesh";
        /// <summary>
        /// Always true, so Update only hides or shows the text, and the submesh reorder below never
        /// runs.
        /// </summary>
        private bool justHideIfNotEnglish = true;

        // NOTE, this should add a permanent little bit of runtime overhead...
        // haven't really come up with a great way to get around the hackery TMP does though
        // it does have a list of sub child submeshes that it renders, but there doesn't seem to be a live accessor?
        // and toggling game objects on and off constantly would reset Unity's ui control of control order
        void Update()
        {
            if (justHideIfNotEnglish)
            {
                TMP_Text tmpText = gameObject.GetComponent<TMP_Text>();
                if (tmpText != null)
                {
                    Color curColor = tmpText.color;
                    // Text is made invisible through alpha in languages other than these five, not
                    // disabled, so the UI layout order is kept.
                    if (OptionsManager.LanguageChosen == OptionsManager.LocalizedLanguages.English ||
                        OptionsManager.LanguageChosen == OptionsManager.LocalizedLanguages.French ||
                        OptionsManager.LanguageChosen == OptionsManager.LocalizedLanguages.Italian ||
                        OptionsManager.LanguageChosen == OptionsManager.LocalizedLanguages.German ||
                        OptionsManager.LanguageChosen == OptionsManager.LocalizedLanguages.Spanish)
                    {
                        curColor.a = 1f;
                        tmpText.color = curColor;
                    }
                    else
                    {
                        curColor.a = 0f;
                        tmpText.color = curColor;
                    }
                }
                return;
            }

            for (int i = 0; i < gameObject.transform.childCount; ++i)
            {
                Transform nextChild = gameObject.transform.GetChild(i);
                // the easy validation check, wonder of strings
                if (nextChild.name.Contains(TMPSubMeshIdentifier))
                {
                    // adjustment to keep rendering in correct order, we want to render TMPs before anything else
                    nextChild.SetAsFirstSibling();
                }
            }
        }
    }
}
