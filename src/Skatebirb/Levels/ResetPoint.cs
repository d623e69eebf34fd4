using UnityEngine;

namespace Skatebirb.Levels
{
	/// <summary>
	/// A place in the level where the board can be put back, facing this transform's forward.
	/// The one marked isLevelStart is where the board starts the level.
	/// </summary>
	public class ResetPoint : MonoBehaviour
	{
		[Tooltip("If true, this is where the board starts the level and resets to at first")]
		public bool isLevelStart;
	}
}
