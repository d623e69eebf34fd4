/*
 * Wraps a single button menu item so option menus can set it up like any other option entry.
 * SetOption checks that the def marks some kind of button or spacer, then hands an
 * "option_"-prefixed key to the IButtonMenuItem on buttonMenuItemRef. The tooltip and click
 * setters pass straight through to that same interface, which Awake resolves and which must exist
 * before they are used.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Skatebirb.Managers;


namespace Skatebirb.Menus
{
    /// <summary>
    /// Just a wrapper so our account stuff can refer to a 'generic' single button menu item
    /// </summary>
    public class ButtonOptionMenuItem : MonoBehaviour, IOptionMenuItem, IReportingOptionMenuItem
    {
        #region inspector fields
        [Header("References")]
        [SerializeField]
        public GameObject buttonMenuItemRef;

        #endregion

        #region member variables
        private IButtonMenuItem ourButtonMenuItem;
#pragma warning disable 414
        private string ourOptionName;
#pragma warning restore 414
        #endregion

        #region lifecycle methods
        void Awake()
        {
            ourButtonMenuItem = buttonMenuItemRef.GetComponent<IButtonMenuItem>();
            // A missing interface is reported when the object loads.
            if (ourButtonMenuItem == null)
            {
                Debug.LogError("ToggleOptionMenuItem ERROR: You put a non-IButtonMenuItem object into '" + gameObject.name + "' as its menu item ref. FIX IT YOU FUCKER.");
            }
        }

        public void SetOption(MenuItemDef optionDef)
        {
            // The def passes if any one of the five fields marks it a button or spacer; for
            // example, an optionType of Spacer alone is enough. Only a def matching none of them
            // is logged and left unapplied.
            if((optionDef.optionType != MenuItemOptionTypes.Button) &&
                    (optionDef.optionType != MenuItemOptionTypes.Spacer) &&
                    (optionDef.customizationType != MenuItemCustomizationTypes.Button) &&
                    (optionDef.customizationType != MenuItemCustomizationTypes.Spacer) &&
                    (optionDef.mixtapeType != MenuItemMixtapeTypes.NonLocalizedSpacer))
            {
                Debug.Log("You're assigning non-button option '" + optionDef.stringKey + "' to a button menu item. That won't work!");
                return;
            }

            // The raw key is stored; the "option_" prefix goes only into the button's localization
            // key.
            ourOptionName = optionDef.stringKey;
            ourButtonMenuItem.SetStringKey("option_" + optionDef.stringKey);
        }

        public void SetOptionTooltip(ITextMenuItem newTooltipTarget)
        {
            ourButtonMenuItem.SetButtonTooltip(newTooltipTarget);
        }

        public void SetOptionChangedMessage(GameObject msgTarget, string msgToSend)
        {
            ourButtonMenuItem.SetButtonClick(msgTarget, msgToSend);
        }
        #endregion

        public GameObject gameObject
        {
            get { return base.gameObject; }
        }

    }
}
