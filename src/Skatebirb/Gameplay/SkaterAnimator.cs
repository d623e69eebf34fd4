/*
 * Declares a three-axis direction and the named skater foot placements, with Invalid as the zero
 * default.
 */
using UnityEngine;

namespace Skatebirb.Gameplay
{
	[System.Serializable]
	public enum Direction { Forward, Right, Up };
	[System.Serializable]
    public enum FootPositions
    {
        Invalid,
		Nose,
		Front,
		Back,
        Tail,
        KickFore,
        KickBack,
        Retract
    }
}
