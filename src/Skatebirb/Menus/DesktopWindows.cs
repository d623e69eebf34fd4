/*
 * Adds its windows exactly when the base WindowOfWindows check allows, with no further condition.
 */
using UnityEngine;

namespace Skatebirb.Menus
{
    public class DesktopWindows : WindowOfWindows
    {
        public override bool ShouldAddWindows()
        {
            if( !base.ShouldAddWindows() )
            {
                return false;
            }
            return true;
        }
    }
}
