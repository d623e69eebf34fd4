using UnityEngine;
using Skatebirb.Managers;

namespace Skatebirb.Util
{	
	/// Plays a named mission song when this gameObject is enabled.
	public class PlayMissionMusicOnEnable : MonoBehaviour
	{
		[Tooltip("This is the name you associated with it in the MissionMusicPlaylist, not the actual song name")]
		[SerializeField]
		private string musicName;

		[Tooltip("If true, we wait until the first LateUpdate to issue the play - helps avoid timing issues on mission start-initiated music")]
		[SerializeField]
		private bool startPlayingLate = false;

		private bool lateUpdateDone = false;

		/// <summary>
		/// With startPlayingLate set, the play happens in the first LateUpdate instead.
		/// </summary>
		private void OnEnable()
		{
			lateUpdateDone = false;
			if (!startPlayingLate)
			{
				SoundManager.MissionMusicPlaylist.Play(musicName);
			}
		}

		private void LateUpdate()
		{
			if (lateUpdateDone)
			{
				return;
			}
			if (startPlayingLate)
			{
				SoundManager.MissionMusicPlaylist.Play(musicName);
			}
			// LateUpdate acts once per enable; the flag is reset in OnEnable so it plays again
			// on the next enable.
			lateUpdateDone = true;
		}
	}
}
