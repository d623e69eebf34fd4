using UnityEngine;

namespace Skatebirb
{
    //tells us that the ONLY thing this menu item is expected to do is visually show how it would change the unlocking system by setting its string key
    public interface ITextMenuItem
    {
        public GameObject gameObject { get;}

        /// <summary>
        /// Setting the string key is this item's only job.
        /// </summary>
        public void SetStringKey(string newStringKey);
    }
}
