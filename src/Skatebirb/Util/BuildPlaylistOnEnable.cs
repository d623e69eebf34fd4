using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Skatebirb.Managers;
using DarkTonic.MasterAudio;

namespace Skatebirb.Util
{	
	/// A quick attempt at a 'playlist' component using Master Audio. 
	public class BuildPlaylistOnEnable : MonoBehaviour
	{
		[SerializeField]
		private string playlistName = "Shuffle Everything";
		private string basePlaylistName;

		/// <summary>
		/// UIDs are handed out across these arrays in declaration order, so reordering arrays or
		/// tracks changes every later UID.
		/// </summary>
		public AudioClip[] tracks_SkateBIRD;
		public AudioClip[] tracks_WATU;
		public AudioClip[] tracks_IllicitNature;
		public AudioClip[] tracks_GraveDanger;
		public AudioClip[] tracks_HolyWOW;
		public AudioClip[] tracks_SkateBIRD_Missions;
		/// <summary>
		/// Used only when no other track qualifies, and it gets no UID.
		/// </summary>
		public AudioClip[] tracks_EmptyPlaylist;

		private MasterAudio masterAudio;
		private PlaylistController playlistController;

		private bool hasBuiltPlaylist;
		private bool shouldRebuildPlaylist;
		private string shouldPlayAfterRebuild;
		/// <summary>
		/// Set when Play is called before the playlist exists; Update retries the play every frame
		/// until the build is done.
		/// </summary>
		private bool tryingToPlay;
		private string tryingToPlayThis;

		private Coroutine loadingMusicFromDisk;
		private List<AudioClip> songsLoadedFromDisk;
		/// <summary>
		/// Stays true until the disk songs have been added once, so they are never added twice to
		/// the same playlist.
		/// </summary>
		private bool songsLoadedFromDiskDirty;

		private Dictionary<string, string> songUIDs = new Dictionary<string, string>();

		private string musicSkipSound = "music case handling";
		private SoundManager.SoundCategories musicSkipSoundCategory = SoundManager.SoundCategories.UI;

		private string[] songGroupSeparator = new string[] { " - " };

		static public bool ThirdPartyTracksEnabled
		{
			get { return true; }
		}

		/// <summary>
		/// Gives each track a string UID equal to its running index. With 3 SkateBIRD tracks they
		/// get "0", "1" and "2", and the first WATU track gets "3". Dictionary.Add throws if two
		/// clips share a name, and a null array entry throws on .name.
		/// </summary>
		private void Awake()
		{
			// Processing all the UIDs for the music...
			int songIndex = 0;
			foreach (AudioClip song in tracks_SkateBIRD)
			{
				string thisName = song.name;
				songUIDs.Add(thisName, songIndex.ToString());
				songIndex++;
			}
			foreach (AudioClip song in tracks_WATU)
			{
				string thisName = song.name;
				songUIDs.Add(thisName, songIndex.ToString());
				songIndex++;
			}
			foreach (AudioClip song in tracks_IllicitNature)
			{
				string thisName = song.name;
				songUIDs.Add(thisName, songIndex.ToString());
				songIndex++;
			}
			foreach (AudioClip song in tracks_GraveDanger)
			{
				string thisName = song.name;
				songUIDs.Add(thisName, songIndex.ToString());
				songIndex++;
			}
			foreach (AudioClip song in tracks_HolyWOW)
			{
				string thisName = song.name;
				songUIDs.Add(thisName, songIndex.ToString());
				songIndex++;
			}
			foreach (AudioClip song in tracks_SkateBIRD_Missions)
			{
				string thisName = song.name;
				songUIDs.Add(thisName, songIndex.ToString());
				songIndex++;
			}
		}

		/// <summary>
		/// The order matters. Deferred plays run first, then disk songs are added (only after a
		/// build), then a missing or requested build runs, and disk loading starts only once.
		/// </summary>
		private void Update()
		{
			// Sometimes we have delayed plays, to smooth out playlist management on startup
			if (hasBuiltPlaylist && tryingToPlay)
			{
				Play(tryingToPlayThis);
			}

			// If we finally loaded & processed songs from disk...
			if (hasBuiltPlaylist && loadingMusicFromDisk == null 
			    && songsLoadedFromDisk != null && songsLoadedFromDiskDirty)
			{
				Debug.Log("Load successful? Maybe?!");
				// Add them to the playlist!
				if (songsLoadedFromDisk.Count > 0)
				{
					foreach (AudioClip loadedSong in songsLoadedFromDisk)
					{
						Debug.Log("Adding song to playlist: " + loadedSong.name);
						MasterAudio.AddSongToPlaylist(playlistName, loadedSong);
					}
				}
				Debug.Log("Finished loading from disk!");
				songsLoadedFromDiskDirty = false;
			}

			// Potentially rebuild the playlist, after a breakout from pausing
			if (!hasBuiltPlaylist || shouldRebuildPlaylist)
			{
				BuildPlaylist();
			}

			// Try to load in all streamingAssets music...
			if (loadingMusicFromDisk == null && songsLoadedFromDisk == null)
			{
				songsLoadedFromDisk = new List<AudioClip>();
				loadingMusicFromDisk = StartCoroutine(GetSongsFromFolder(songsLoadedFromDisk));
				songsLoadedFromDiskDirty = true;
			}
		}

		/// <summary>
		/// An unfinished disk load is thrown away, so the next enable starts it again from scratch.
		/// </summary>
		private void OnDisable()
		{
			// Potentially purge temporary loaded music library
			if (loadingMusicFromDisk != null)
			{
				StopCoroutine(loadingMusicFromDisk);
				loadingMusicFromDisk = null;
				songsLoadedFromDisk = null;
			}

			// So long as MasterAudio still exists...
			if (hasBuiltPlaylist && masterAudio != null && playlistController != null)
			{
				// if we're still playing, interrupt the music right now so we can build a new playlist...
				if (IsOurPlaylistPlaying())
				{
					playlistController.StopPlaylist(false);
				}

				// Delete the playlist - we should re-create everything on the first enable again?
				MasterAudio.DeletePlaylist(playlistName);
				hasBuiltPlaylist = false;
			}
		}

		/// <summary>
		/// Does nothing until both MasterAudio and a PlaylistController on this object exist, so
		/// Update keeps calling it each frame until they do.
		/// </summary>
		private void BuildPlaylist()
		{
			if (string.IsNullOrEmpty(basePlaylistName))
			{
				basePlaylistName = playlistName;
			}

			if (masterAudio == null)
			{
				masterAudio = UnityEngine.Object.FindObjectOfType<MasterAudio>();
			}
			if (playlistController == null)
			{
				playlistController = gameObject.GetComponent<PlaylistController>();
				// Runs only once, because playlistController stays set after this. GetComponent
				// returning null would throw here before the null check below.
				playlistController.SongChanged += this.SongChanged;
			}
			if (masterAudio == null || playlistController == null)
			{
				return;
			}

			// On a rebuild, the new playlist gets a unique name such as "Shuffle Everything12.5"
			// so it can be created while the old one still exists. The old one is deleted only
			// after the controller has switched over.
			string deletePlaylistName = null;
			// Is Build happening while we're supposed to have a playlist?
			if (hasBuiltPlaylist)
			{
				// Stop gracefully...
				if (IsOurPlaylistPlaying())
				{
					playlistController.StopPlaylist(false);
					// Playback resumes on the new playlist once it is built.
					tryingToPlay = true;
				}
				// Remember which playlist we are replacing, for cleanup purposes
				deletePlaylistName = playlistName;
				// New temporary playlist while we rebuild the other one...
				playlistName = basePlaylistName + Time.realtimeSinceStartup;
				hasBuiltPlaylist = false;
			}

			// Create a container for the playlist...
			MasterAudio.Playlist musicPlaylist = new MasterAudio.Playlist();
			musicPlaylist.playlistName = playlistName;
			MasterAudio.CreatePlaylist(musicPlaylist, true);

			// Figure out which songs we thought we had to put into it...
			bool isPlaylistEmpty = true;

			// Game and mission tracks only need to be enabled, while third-party tracks below must
			// also be unlocked.
			foreach (AudioClip song in tracks_SkateBIRD)
			{
				string thisName = song.name;
				if (UnlocksManager.IsMusicEnabled(thisName))
				{
					MasterAudio.AddSongToPlaylist(playlistName, song);
					isPlaylistEmpty = false;
				}
			}
			foreach (AudioClip song in tracks_SkateBIRD_Missions)
			{
				string thisName = song.name;
				if (UnlocksManager.IsMusicEnabled(thisName))
				{
					MasterAudio.AddSongToPlaylist(playlistName, song);
					isPlaylistEmpty = false;
				}
			}

			if (ThirdPartyTracksEnabled)
			{
				foreach (AudioClip song in tracks_WATU)
				{
					if (UnlocksManager.IsMusicUnlocked(song.name) && UnlocksManager.IsMusicEnabled(song.name))
					{
						MasterAudio.AddSongToPlaylist(playlistName, song);
						isPlaylistEmpty = false;
					}
				}
				foreach (AudioClip song in tracks_IllicitNature)
				{
					if (UnlocksManager.IsMusicUnlocked(song.name) && UnlocksManager.IsMusicEnabled(song.name))
					{
						MasterAudio.AddSongToPlaylist(playlistName, song);
						isPlaylistEmpty = false;
					}
				}
				foreach (AudioClip song in tracks_GraveDanger)
				{
					if (UnlocksManager.IsMusicUnlocked(song.name) && UnlocksManager.IsMusicEnabled(song.name))
					{
						MasterAudio.AddSongToPlaylist(playlistName, song);
						isPlaylistEmpty = false;
					}
				}
				foreach (AudioClip song in tracks_HolyWOW)
				{
					if (UnlocksManager.IsMusicUnlocked(song.name) && UnlocksManager.IsMusicEnabled(song.name))
					{
						MasterAudio.AddSongToPlaylist(playlistName, song);
						isPlaylistEmpty = false;
					}
				}
			}

			// Keeps the playlist from ever being left without songs.
			if (isPlaylistEmpty)
			{
				foreach (AudioClip song in tracks_EmptyPlaylist)
				{
					MasterAudio.AddSongToPlaylist(playlistName, song);
					isPlaylistEmpty = false;
				}
			}

			if (tryingToPlay)
			{
				// Switching happens before the old playlist is deleted, so the controller never
				// points at a removed playlist.
				playlistController.ChangePlaylist(playlistName);
			}

			// Done!
			hasBuiltPlaylist = true;
			shouldRebuildPlaylist = false;
			songsLoadedFromDiskDirty = true;

			// Cleanup on aisle five
			if (!string.IsNullOrEmpty(deletePlaylistName))
			{
				MasterAudio.DeletePlaylist(deletePlaylistName);
				deletePlaylistName = null;
			}

			// Can we play if if we wanted to play after rebuild?
			if (tryingToPlay && !string.IsNullOrEmpty(shouldPlayAfterRebuild))
			{
				Play(shouldPlayAfterRebuild);
				shouldPlayAfterRebuild = null;
			}
		}

		/// <summary>
		/// Returns null for names with no UID, such as disk-loaded files or the empty-playlist
		/// tracks.
		/// </summary>
		public string GetSongUID(string songName)
		{
			if (songUIDs.ContainsKey(songName))
			{
				return songUIDs[songName];
			}
			return null;
		}

		/// <summary>
		/// True only while the controller is actively playing the playlist this component currently
		/// owns. Paused, stopped or another playlist all count as false.
		/// </summary>
		public bool IsOurPlaylistPlaying()
		{
			if (playlistController == null) return false;
			if (!playlistController.HasPlaylist) return false;
			if (playlistController.PlaylistState == PlaylistController.PlaylistStates.Paused
				|| playlistController.PlaylistState == PlaylistController.PlaylistStates.Stopped)
			{
				return false;
			}
			if (playlistController.CurrentPlaylist.playlistName != playlistName) return false;

			return true;
		}

		/// <summary>
		/// Before the first build this only records the request. A null specificSong leaves any
		/// song asked for earlier in place.
		/// </summary>
		public void Play(string specificSong = null)
		{
			if (!hasBuiltPlaylist)
			{
				tryingToPlay = true;
				// Do remember which SPECIFIC song we want, if we need to delay on a new playlist...
				if (specificSong != null)
				{
					tryingToPlayThis = specificSong;
				}
				return;
			}
			// A playlist of ours that is already playing is left alone unless a specific song is
			// requested.
			if (!IsOurPlaylistPlaying() || playlistController.PlaylistState == PlaylistController.PlaylistStates.Paused
				|| !string.IsNullOrEmpty(specificSong))
			{
				// If we were provided a specific song, we need to be sure that our Playlist controller definitely has our Playlist
				// selected, before we can presume to trigger a specific song in it...
				if (string.IsNullOrEmpty(specificSong))
				{
					if (!playlistController.HasPlaylist || (playlistController.HasPlaylist && playlistController.CurrentPlaylist.playlistName != playlistName))
					{
						playlistController.ChangePlaylist(playlistName);
						SoundManager.PlaySoundGroup(musicSkipSound, musicSkipSoundCategory, SoundManager.SoundEmitters.PC);
					}
					playlistController.PlayARandomSong();
				}
				else
				{
					// If we're already on this playlist...
					if (!playlistController.HasPlaylist || (playlistController.HasPlaylist && playlistController.CurrentPlaylist.playlistName != playlistName))
					{
						// ...There are special errors where 'HasPlaylist' doesn't work properly the first time after a build so we double-CYA by Changing the playlist anyway
						playlistController.ChangePlaylist(playlistName);
						SoundManager.PlaySoundGroup(musicSkipSound, musicSkipSoundCategory, SoundManager.SoundEmitters.PC);
					}
					// If the named clip is not in the playlist, a random song plays instead.
					if (!playlistController.TriggerPlaylistClip(specificSong))
					{
						playlistController.PlayARandomSong();
					}
					else
					{
						SoundManager.PlaySoundGroup(musicSkipSound, musicSkipSoundCategory, SoundManager.SoundEmitters.PC);
					}
				}
			}
			// Cleared on every built-playlist call, which ends the retry loop in Update.
			tryingToPlay = false;
			tryingToPlayThis = null;
		}

		public void Stop()
		{
			tryingToPlay = false;
			tryingToPlayThis = null;

			if (!hasBuiltPlaylist) return;

			if (IsOurPlaylistPlaying())
			{
				playlistController.StopPlaylist(false);
			}
		}

		public void NextTrack()
		{
			// A built playlist implies that playlistController was found.
			if (!hasBuiltPlaylist) return;

			if (playlistController.isShuffle)
			{
				playlistController.PlayRandomSong();
			}
			else
			{
				playlistController.PlayNextSong();
			}
			SoundManager.PlaySoundGroup(musicSkipSound, musicSkipSoundCategory, SoundManager.SoundEmitters.PC);
		}

		/// <summary>
		/// The rebuild happens on the next Update. The song is played after the rebuild only if a
		/// play was pending or the playlist was playing.
		/// </summary>
		public void RebuildPlaylist(string playAfterRebuild = null)
		{
			shouldRebuildPlaylist = true;
			shouldPlayAfterRebuild = playAfterRebuild;
		}

		/// <summary>
		/// Splits on " - ". For example, "Band - Tune" gives "Band" and "Tune", and "A - B - C"
		/// gives "A" and "B". A name with no separator gives an empty artist and the whole name as
		/// the song.
		/// </summary>
		public void SplitArtistAndSong(string combinedSongName, out string artistName, out string songName)
		{
			string[] processedNames = combinedSongName.Split(songGroupSeparator, System.StringSplitOptions.RemoveEmptyEntries);
			artistName = processedNames.Length > 1 ? processedNames[0] : string.Empty;
			songName = processedNames.Length > 1 ? processedNames[1] : combinedSongName;
		}

		// Implementation

		private void SongChanged(string newSongName, MusicSetting song)
		{
			string artistName = null;
			string songName = null;
			// Artist and title come from the clip name, not from newSongName.
			SplitArtistAndSong(song.clip.name, out artistName, out songName);
			UIManager.ShowNowPlaying(songName, artistName);
		}

		/// <summary>
		/// Steal them from the streaming assets folder on disk.
		/// <param name="songs">Put them in there please</param>
		/// </summary>
		IEnumerator GetSongsFromFolder(List<AudioClip> songs)
		{
			Debug.Log("Loading music from disk...");
            
			// Only the top level of the folder is scanned. Files load one at a time, because each
			// load is awaited before the next starts.
			DirectoryInfo levelDirectoryPath = new DirectoryInfo(Application.streamingAssetsPath);
			FileInfo[] fileInfo = levelDirectoryPath.GetFiles("*.*");
			foreach (FileInfo file in fileInfo)
			{
				if (file.Extension.ToLowerInvariant() == ".wav"
					|| file.Extension.ToLowerInvariant() == ".ogg")
				{
					Debug.Log("Attempting to load: " + file.Name);
					yield return StartCoroutine(ConvertFilesToAudioClip(file, songs));
				}
				else
				{
					Debug.Log("Not loading cus what's a '" + file.Extension.ToLowerInvariant() + "' anyways? shrug: " + file.FullName);
				}
			}

			loadingMusicFromDisk = null;
		}

		IEnumerator ConvertFilesToAudioClip(FileInfo songFile, List<AudioClip> songs)
		{
			// Any file whose name contains "meta" is skipped.
			if (songFile.Name.Contains("meta"))
			{
				Debug.Log("Not loading meta file: " + songFile.Name);
				yield break;
			}

			AudioType loadType = AudioType.WAV;
			if (songFile.Extension.ToLowerInvariant() == ".ogg")
			{
				loadType = AudioType.OGGVORBIS;
			}
			Debug.Log("Beginning attempted load file as: " + loadType.ToString());

			string songFilePath = songFile.FullName.ToString();

			string url = string.Format("file://{0}", songFilePath);

			using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url, loadType))
			{
				Debug.Log("yielding on WWW");
				yield return www.SendWebRequest();
				// Network and HTTP errors are checked here.
				if (www.isNetworkError || www.isHttpError)
				{
					Debug.Log(www.error);
				}
				else
				{
					Debug.Log("Adding loaded audio clip to array");
					AudioClip convertedAudio = null;
					try
					{
						convertedAudio = DownloadHandlerAudioClip.GetContent(www);
					}
					catch (System.Exception e)
					{
						Debug.Log(e.Message);
					}
					if (convertedAudio != null)
					{
						// The clip name keeps the file extension, so it shows in the artist/song
						// split.
						convertedAudio.name = songFile.Name;
						songs.Add(convertedAudio);
					}
				}
			}
		}
	}
}
