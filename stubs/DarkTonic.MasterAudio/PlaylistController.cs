// Stand-in for Master Audio (DarkTonic.MasterAudio): a playlist player. It makes no sound, but holds its
// current playlist and song, changes, advances and shuffles them, and raises SongChanged on every song
// start. A song ends after its clip's length of unscaled game time and the next starts (a random one when
// isShuffle; after the last comes the first); a looped song, or one whose clip has no length, never ends
// by itself.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class PlaylistController : MonoBehaviour
	{
		/// <summary>Ready: nothing played since the controller was made or its playlist changed.</summary>
		public enum PlaylistStates { Ready, Stopped, Playing, Paused }

		public delegate void SongChangedEventHandler(string newSongName, MusicSetting song);

		/// <summary>Raised each time a song starts, with its name (alias, else clip name).</summary>
		public event SongChangedEventHandler SongChanged;

		public bool isShuffle;

		private int songIndex = -1;
		private float songEndTime;

		public MasterAudio.Playlist CurrentPlaylist { get; private set; }
		public bool HasPlaylist => CurrentPlaylist != null;
		public PlaylistStates PlaylistState { get; private set; } = PlaylistStates.Ready;

		/// <summary>The song playing (or last played), or null.</summary>
		public MusicSetting CurrentSong { get; private set; }
		public AudioClip CurrentPlaylistClip => CurrentSong != null ? CurrentSong.clip : null;

		public void ChangePlaylist(string playlistName, bool playFirstClip = true)
		{
			var playlist = MasterAudio.GrabPlaylist(playlistName);
			if (playlist == null) return;
			CurrentPlaylist = playlist;
			CurrentSong = null;
			songIndex = -1;
			PlaylistState = PlaylistStates.Ready;
			if (playFirstClip)
			{
				if (isShuffle) PlayRandomSong();
				else PlaySongAt(0);
			}
		}

		public void StopPlaylist(bool onlyFadingClip = false)
		{
			// There are no cross-fades, so there is never a fading clip to stop on its own.
			if (onlyFadingClip) return;
			if (PlaylistState == PlaylistStates.Playing || PlaylistState == PlaylistStates.Paused)
			{
				PlaylistState = PlaylistStates.Stopped;
			}
		}

		public void PlayNextSong()
		{
			if (!CanPlay()) return;
			PlaySongAt((songIndex + 1) % CurrentPlaylist.MusicSettings.Count);
		}

		public void PlayRandomSong()
		{
			if (!CanPlay()) return;
			int count = CurrentPlaylist.MusicSettings.Count;
			int next = Random.Range(0, count);
			// A different song than the current one whenever there is another.
			if (count > 1 && next == songIndex) next = (next + 1 + Random.Range(0, count - 1)) % count;
			PlaySongAt(next);
		}

		public void PlayARandomSong()
		{
			PlayRandomSong();
		}

		/// <summary>Plays the song whose alias, clip name or song name is clipName; false if the
		/// current playlist has none.</summary>
		public bool TriggerPlaylistClip(string clipName)
		{
			if (!HasPlaylist || string.IsNullOrEmpty(clipName)) return false;
			var songs = CurrentPlaylist.MusicSettings;
			for (int i = 0; i < songs.Count; i++)
			{
				var s = songs[i];
				if (s != null && (s.alias == clipName || (s.clip != null && s.clip.name == clipName) || s.songName == clipName))
				{
					PlaySongAt(i);
					return true;
				}
			}
			return false;
		}

		private bool CanPlay()
		{
			if (!HasPlaylist)
			{
				Debug.LogWarning("PlaylistController '" + name + "' has no playlist");
				return false;
			}
			return CurrentPlaylist.MusicSettings.Count > 0;
		}

		private void PlaySongAt(int index)
		{
			var songs = CurrentPlaylist.MusicSettings;
			if (index < 0 || index >= songs.Count) return;
			songIndex = index;
			CurrentSong = songs[index];
			PlaylistState = PlaylistStates.Playing;
			float length = CurrentSong.clip != null ? CurrentSong.clip.length : 0f;
			songEndTime = Time.unscaledTime + length;
			SongChanged?.Invoke(CurrentSong.DisplayName, CurrentSong);
		}

		private void Update()
		{
			if (PlaylistState != PlaylistStates.Playing || CurrentSong == null || CurrentSong.isLoop) return;
			if (CurrentSong.clip == null || CurrentSong.clip.length <= 0f) return;
			if (Time.unscaledTime < songEndTime) return;
			if (isShuffle) PlayRandomSong();
			else PlayNextSong();
		}
	}
}
