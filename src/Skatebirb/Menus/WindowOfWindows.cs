using UnityEngine;
using R = Rewired;

namespace Skatebirb.Menus
{
    /// <summary>
    /// Container window whose children are listed in subWindows; each entry must be a BasicWindow.
    /// </summary>
    public class WindowOfWindows : BasicWindow
    {
        #region member variables
        //***Windows with subwindows are usually easier to program with their own drawing function

        //Subwindows - this array should be set in the editor. Type must be BasicWindow, so that it can use BasicWindow's drawing function.
        public BasicWindow[] subWindows;
        #endregion


        // assign overrideable behaviors
        public virtual bool ShouldAddWindows()
        {
            // Default is true; subclasses override this to change whether subwindows are added.
            return true;
        }
    }
}
