using R = Rewired;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using I2.Loc;
using Skatebirb.Managers;


namespace Skatebirb.Menus
{
    /// <summary>
    /// Item for boolean options - a toggle switch that decides if the option is true.
    /// </summary>
    public class ToggleOptionMenuItem : MonoBehaviour, IOptionMenuItem
    {
        #region member variables
        [Header("References")]
        [SerializeField]
        UnityEngine.UI.Toggle toggleRef;
        [SerializeField]
        public GameObject buttonMenuItemRef;

        IButtonMenuItem ourButtonMenuItem;

        
        [Header("Sounds")]
        [SerializeField]
        string clickSound;
        #endregion

        #region private state variables
        string ourOptionName;
        bool skipSavingChanges;

        // if we ever support more window modes for PC builds, change this
        const string windowedVar = "windowed";
        #endregion

        //+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++//
        //                      the meat of the script                         //
        //+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++//
        #region start script
        void Awake () {
            // Awake runs before SetOption or SetOptionTooltip can use ourButtonMenuItem; if the
            // reference lacks an IButtonMenuItem it stays null and those calls will throw later.
            ourButtonMenuItem = buttonMenuItemRef.GetComponent<IButtonMenuItem>();
            if (ourButtonMenuItem == null)
            {
                Debug.LogError("ToggleOptionMenuItem ERROR: You put a non-IButtonMenuItem object into '" + gameObject.name + "' as its menu item ref. FIX IT YOU FUCKER.");
            }
        }
        /**
         * Call this function for scripting references.
         */
        public void SetOption ( MenuItemDef optionDef )
        {
            // Only Toggle options map to a two-state switch; any other type leaves ourOptionName
            // unset, so both sync methods do nothing.
            if (optionDef.optionType != MenuItemOptionTypes.Toggle)
            {
                Debug.Log("You're assigning non-toggle option '" + optionDef.stringKey + "' to a toggle menu item. That won't work!");
                return;
            }

            // assign the name to the stringKey - it's used to tell the real menu what value to grab from the main menu
            ourOptionName = optionDef.stringKey;

            // update the toggle to match the value of the underlying option
            MakeToggleMatchOption();

            // update our internal name, so it matches if there's a change.
            ourButtonMenuItem.SetStringKey("option_" + optionDef.stringKey);
        }

        public void SetOptionTooltip ( ITextMenuItem newTooltipTarget )
        {
            ourButtonMenuItem.SetButtonTooltip(newTooltipTarget);
        }
        /**
         * Called when someone changes the option via event (either by this script,
         * or by mouse).
         */
        public void ToggleValueChanged ()
        {
            // don't run if we just changed the toggle through code
            if (skipSavingChanges) return;

            // Sound plays only for changes that were actually saved, since code-driven changes
            // return above.
            MakeOptionMatchToggle();
            // play the high tick noise
            if (!string.IsNullOrEmpty(clickSound))
            {
                SoundManager.PlaySoundGroup(clickSound, SoundManager.SoundCategories.UI, SoundManager.SoundEmitters.PC);
            }
        }

        /**
         * Force our toggle to flip to match the value in OptionsManager.
         */
        void MakeToggleMatchOption ()
        {
            if (string.IsNullOrEmpty(ourOptionName))
            {
                Debug.Log("Nobody gave us an option name, so we can't update the toggle.");
                return;
            }

            bool targetVal = false;
            // set from the value in OptionsManager
            if (ourOptionName == windowedVar)
            {
                targetVal = OptionsManager.Windowed;
            }
            else
            {
                targetVal = OptionsManager.LoadBoolOption(ourOptionName);
            }

            // Setting isOn from code fires the toggle's change event, which calls
            // ToggleValueChanged; the flag makes that call return early so loading a value never
            // saves it back or plays the click sound.
            skipSavingChanges = true;
            toggleRef.isOn = targetVal;
            skipSavingChanges = false;
        }

        /**
         * Force OptionsManager to match the state of our toggle.
         */
        void MakeOptionMatchToggle ()
        {
            if (string.IsNullOrEmpty(ourOptionName))
            {
                Debug.Log("Nobody gave us an option name, so we can't update the option to match the toggle.");
                return;
            }

            // special case for windowed mode
            if (ourOptionName == windowedVar)
            {
                OptionsManager.Windowed = toggleRef.isOn;
            }
            else
            {
                OptionsManager.SaveBoolOption(ourOptionName, toggleRef.isOn);
            }
        }



        /// <summary>
        /// Explicit implementation so the interface's gameObject member resolves to the component's
        /// own GameObject.
        /// </summary>
        GameObject IOptionMenuItem.gameObject
        {
            get
            {
                return base.gameObject;
            }
        }
        #endregion
    } // end of script
} // end of namespace
