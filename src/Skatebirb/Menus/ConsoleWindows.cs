/*
 * A window group that runs the base check but always reports that no windows should be added.
 */
using UnityEngine;

namespace Skatebirb.Menus
{
    public class ConsoleWindows : WindowOfWindows
    {
        public override bool ShouldAddWindows()
        {
            base.ShouldAddWindows();

            return false;
        }
    }
}
