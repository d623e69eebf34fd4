using UnityEngine;

namespace Skatebirb.Menus
{
    //tells us that this menu item is a mixtape, and that we can setting it as such
    public interface IMixtapeMenuItem
    {
        public GameObject gameObject { get;}


        /// <summary>
        /// Mixtape items are set up from a MenuItemDef, just as options are through SetOption.
        /// </summary>
        public void SetMixtapeItem(MenuItemDef mixtapeItemDef);
        public void SetMixtapeItemTooltip(ITextMenuItem newTooltipTarget);

    }
}
