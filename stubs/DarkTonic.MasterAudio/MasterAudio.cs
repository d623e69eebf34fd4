// Stand-in for Master Audio (DarkTonic.MasterAudio): no sound is made. Sound groups play as records: each
// play sets a SoundGroupVariation (a child object of the MasterAudio object, named after its group) playing
// under the group's bus for the group's length of unscaled game time (looped groups until stopped). Playlists
// really hold their songs; PlaylistController plays them. All static state is cleared on Engine.OnReset.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio : MonoBehaviour
	{
		/// <summary>A named list of songs that a PlaylistController plays.</summary>
		[System.Serializable]
		public class Playlist
		{
			public string playlistName = "new playlist";
			public List<MusicSetting> MusicSettings = new List<MusicSetting>();
		}

		/// <summary>How long a play of a group with no set length counts as playing, in seconds.</summary>
		public static float DefaultSoundLength = 1f;

		private static readonly List<Playlist> playlists = new List<Playlist>();
		private static readonly Dictionary<string, string> groupBuses = new Dictionary<string, string>();
		private static readonly Dictionary<string, float> groupLengths = new Dictionary<string, float>();
		private static readonly HashSet<string> loopedGroups = new HashSet<string>();
		private static readonly List<SoundGroupVariation> variations = new List<SoundGroupVariation>();
		private static readonly List<string> soundsPlayed = new List<string>();

		static MasterAudio()
		{
			UnityEngine.StandIn.Engine.OnReset += () =>
			{
				playlists.Clear();
				groupBuses.Clear();
				groupLengths.Clear();
				loopedGroups.Clear();
				variations.Clear();
				soundsPlayed.Clear();
			};
		}

		/// <summary>The MasterAudio object in the scene, or null.</summary>
		public static MasterAudio Instance
		{
			get
			{
				var ma = FindObjectOfType<MasterAudio>();
				return ma != null ? ma : null;
			}
		}

		#region Sound groups and buses
		/// <summary>Puts a sound group on a bus; a group never routed plays on no bus.</summary>
		public static void RouteGroupToBus(string sType, string busName)
		{
			if (string.IsNullOrEmpty(busName)) groupBuses.Remove(sType);
			else groupBuses[sType] = busName;
		}

		/// <summary>Stand-in setting: how long a play of the group lasts (its clip length), and
		/// whether it loops until stopped.</summary>
		public static void SetGroupLength(string sType, float seconds, bool loop = false)
		{
			groupLengths[sType] = seconds;
			if (loop) loopedGroups.Add(sType);
			else loopedGroups.Remove(sType);
		}

		public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f,
			string variationName = null, double? timeToSchedulePlay = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
		{
			return Play(sType, volumePercentage, pitch, delaySoundTime, null);
		}

		public static PlaySoundResult PlaySound3DFollowTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null,
			float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null)
		{
			return Play(sType, volumePercentage, pitch, delaySoundTime, sourceTrans);
		}

		private static PlaySoundResult Play(string sType, float volumePercentage, float? pitch, float delay, Transform follow)
		{
			var ma = Instance;
			if (ma == null)
			{
				Debug.LogWarning("MasterAudio: no MasterAudio object in the scene, can't play '" + sType + "'");
				return null;
			}
			if (string.IsNullOrEmpty(sType)) return new PlaySoundResult();

			// Reuse an idle variation of the group, else add one under the MasterAudio object.
			SoundGroupVariation variation = null;
			variations.RemoveAll(v => v == null);
			foreach (var v in variations)
			{
				if (v.GroupName == sType && !v.IsPlaying)
				{
					variation = v;
					break;
				}
			}
			if (variation == null)
			{
				var go = new GameObject(sType);
				go.transform.parent = ma.transform;
				variation = go.AddComponent<SoundGroupVariation>();
				variation.GroupName = sType;
				variations.Add(variation);
			}

			string bus;
			groupBuses.TryGetValue(sType, out bus);
			float length;
			if (!groupLengths.TryGetValue(sType, out length)) length = DefaultSoundLength;
			variation.Begin(bus, volumePercentage, pitch ?? 1f, delay, length, loopedGroups.Contains(sType), follow);
			soundsPlayed.Add(sType);
			return new PlaySoundResult { SoundPlayed = delay <= 0f, SoundScheduled = delay > 0f, ActingVariation = variation };
		}

		/// <summary>The variations playing now on that bus.</summary>
		public static List<SoundGroupVariation> GetAllPlayingVariationsInBus(string busName)
		{
			var result = new List<SoundGroupVariation>();
			foreach (var v in variations)
			{
				if (v != null && v.IsPlaying && v.BusName == busName) result.Add(v);
			}
			return result;
		}

		public static void StopBus(string busName)
		{
			foreach (var v in GetAllPlayingVariationsInBus(busName)) v.Stop();
		}
		#endregion

		#region Playlists
		/// <summary>The playlist of that name, or null (logged when asked).</summary>
		public static Playlist GrabPlaylist(string playlistName, bool logErrorIfNotFound = true)
		{
			foreach (var p in playlists)
			{
				if (p.playlistName == playlistName) return p;
			}
			if (logErrorIfNotFound) Debug.LogError("MasterAudio: no playlist named '" + playlistName + "'");
			return null;
		}

		public static void CreatePlaylist(Playlist playlist, bool errorOnDuplicate)
		{
			if (playlist == null) return;
			if (GrabPlaylist(playlist.playlistName, false) != null)
			{
				if (errorOnDuplicate) Debug.LogError("MasterAudio: a playlist named '" + playlist.playlistName + "' already exists");
				return;
			}
			if (playlist.MusicSettings == null) playlist.MusicSettings = new List<MusicSetting>();
			playlists.Add(playlist);
		}

		public static void DeletePlaylist(string playlistName)
		{
			var p = GrabPlaylist(playlistName, false);
			if (p != null) playlists.Remove(p);
		}

		public static void AddSongToPlaylist(string playlistName, AudioClip song, bool loopSong = false, float volume = 1f, float pitch = 1f, string alias = null)
		{
			AddSongToPlaylist(playlistName, new MusicSetting { clip = song, isLoop = loopSong, volume = volume, pitch = pitch, alias = alias, songName = song != null ? song.name : null });
		}

		public static void AddSongToPlaylist(string playlistName, MusicSetting song)
		{
			var p = GrabPlaylist(playlistName);
			if (p == null || song == null) return;
			if (string.IsNullOrEmpty(song.songName) && song.clip != null) song.songName = song.clip.name;
			p.MusicSettings.Add(song);
		}

		/// <summary>Stops every playlist controller in the scene.</summary>
		public static void StopAllPlaylists()
		{
			foreach (var pc in FindObjectsOfType<PlaylistController>()) pc.StopPlaylist();
		}
		#endregion
	}

	/// <summary>One song of a playlist.</summary>
	[System.Serializable]
	public class MusicSetting
	{
		public string alias;
		public AudioClip clip;
		public string songName;
		public bool isExpanded = true;
		public bool isLoop;
		public float volume = 1f;
		public float pitch = 1f;

		/// <summary>The name the song is known by: its alias, else its clip's name.</summary>
		internal string DisplayName => !string.IsNullOrEmpty(alias) ? alias : (clip != null ? clip.name : songName);
	}

	/// <summary>What a PlaySound call did.</summary>
	public class PlaySoundResult
	{
		public bool SoundPlayed;
		public bool SoundScheduled;
		public SoundGroupVariation ActingVariation;
	}
}
