using UnityEngine;

namespace Skatebirb.Util
{	
	/// <summary>
	///  Add this script to a UI element and it will keep the music playing 
	///  (e.g. don't make it silent) while the script is enabled.
	/// </summary>
	public class KeepMissionMusicPlaying : MonoBehaviour
	{
	}
}
