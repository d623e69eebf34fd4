using UnityEngine;

namespace Skatebirb.Menus
{
    //tells us that this menu item is an option, and we should set it as such
    public interface IOptionMenuItem
    {
        public GameObject gameObject { get;}


        /// <summary>
        /// The MenuItemDef passed in decides how the option is shown.
        /// </summary>
        public void SetOption(MenuItemDef optionDef);
        public void SetOptionTooltip(ITextMenuItem newTooltipTarget);
    }
}
