/*
 * Adapts a button menu item to act as a mixtape menu entry, routing text, tooltip and click setup
 * to the IButtonMenuItem on buttonMenuItemRef. SetMixtapeItem rejects defs that aren't mixtape
 * items or that are tracks. Otherwise it writes the raw key into nonLocalizedText for
 * non-localized spacers, or hands the button an "option_"-prefixed key. Awake must run before any
 * setter, since all of them use the interface it caches.
 */
using Skatebirb.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skatebirb.Menus
{
    /// <summary>
    /// The mixtape itself is a button click that opens up a new screen, this is a button that can link to mixtape menu for sub-pages
    /// </summary>
    public class ButtonMixtapeMenuItem : MonoBehaviour, IMixtapeMenuItem, IReportingOptionMenuItem
    {
        #region inspector fields
        [Header("References")]
        [SerializeField]
        public GameObject buttonMenuItemRef;

        [SerializeField]
        public TMP_Text nonLocalizedText;

        #endregion

        #region member variables
        private IButtonMenuItem ourButtonMenuItem;
        #endregion

        #region lifecycle methods
        void Awake()
        {
            ourButtonMenuItem = buttonMenuItemRef.GetComponent<IButtonMenuItem>();
        }

        public void SetMixtapeItem(MenuItemDef mixtapeDef)
        {
            // A def that is not a mixtape, or that is either kind of track, is logged and left
            // unapplied.
            if ((mixtapeDef.itemType != MenuItemTypes.Mixtape) ||
                    (mixtapeDef.mixtapeType == MenuItemMixtapeTypes.Track_3rdParty) ||
                    (mixtapeDef.mixtapeType == MenuItemMixtapeTypes.Track_Official))
            {
                Debug.Log("You're assigning non-button mixtape item '" + mixtapeDef.stringKey + "' to a button or spacer-type mixtape entry. That won't work!");
                return;
            }

            // we just make sure its no-non-localized text spacer item, that doesn't do anything
            if (mixtapeDef.mixtapeType == MenuItemMixtapeTypes.NonLocalizedSpacer)
            {
                // The key is shown as-is, with no localization lookup.
                nonLocalizedText.text = mixtapeDef.stringKey;
            }
            else
            {
                // A key of "credits", for example, becomes "option_credits".
                ourButtonMenuItem.SetStringKey("option_" + mixtapeDef.stringKey);
            }
        }

        public void SetMixtapeItemTooltip(ITextMenuItem newTooltipTarget)
        {
            ourButtonMenuItem.SetButtonTooltip(newTooltipTarget);
        }

        public void SetOptionChangedMessage(GameObject msgTarget, string msgToSend)
        {
            ourButtonMenuItem.SetButtonClick(msgTarget, msgToSend);
        }
        #endregion

        /// <summary>
        /// Returns the inherited component's GameObject unchanged.
        /// </summary>
        public GameObject gameObject
        {
            get { return base.gameObject; }
        }
    }

}
