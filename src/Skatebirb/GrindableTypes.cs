using UnityEngine;

namespace Skatebirb
{
    //denotes what type of gameplay object this is
    public enum GrindableTypes
    {
        Default,
        /// <summary>
        /// The Transfer rules in this comment also hold for any new type meant to move the player
        /// between the inside and outside of an object.
        /// </summary>
        Transfer, //used for elements that transfer the player from the inside to the outside of objects, such as from a ceiling to a wall. these elements are generally managed specially by the grind gateway. they should not be trigger volumes (should use trigger mesh).
        /// <summary>
        /// Holds the count of the real types above it, so new types go before it.
        /// </summary>
        NumTypes
    }
}
