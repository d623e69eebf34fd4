using System;
using UnityEngine;

namespace Skatebirb.Menus
{
    [System.Serializable]
    public class MenuItemDef
    {
        public string stringKey;
        public MenuItemTypes itemType;
        public bool hideOnConsole;

        public string buttonMsg;

        public MenuItemOptionTypes optionType;
        /// <summary>
        /// The localization key for an option is this prefix plus stringKey.
        /// </summary>
        public const string stringKeyOptionPrefix = "option_";          // localize the option with the stringKey...
        public const string stringKeyTooltipSuffix = "_tooltip";        // ... then make another option with stringKey+"_tooltip", and it'll show when screenreader turned on, when mouse cursor hovers the item, or gamepad focus remains on it for some time

        public MenuItemCustomizationTypes customizationType;
        public MenuItemMixtapeTypes mixtapeType;

        // offset stores the language chosen
        public int offsetInt;
        public float offsetFloat;

        /// <summary>
        /// The step and max values bound option sliders; the defaults range 0 to 10 in steps of 1.
        /// </summary>
        public int stepInt = 1;
        public int maxInt = 10;

        public float stepFloat = 1.0f;
        public float maxFloat = 10f;
        public float digitsFloat = 1f;
    }
}
