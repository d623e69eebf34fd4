/*
 * Keeps a MasterAudio playlist by name, together with a deferred play request. It also has
 * coroutines that read .wav and .ogg files from the streaming assets folder into AudioClips. Once
 * hasBuiltPlaylist is set, Update turns a pending Play into a random song and appends any clips
 * finished loading from disk. While songsLoadedFromDisk is null, Update also calls
 * LoadMusicFromResources. That method loads a text asset from Resources and logs its text. Stop
 * cancels disk loading and stops playback. OnDisable deletes the playlist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DarkTonic.MasterAudio;

namespace Skatebirb.Util {

	public class BuildPlaylistFromResources : MonoBehaviour {

        [SerializeField] private string playlistName = "Shuffle Everything";
        
        private bool hasBuiltPlaylist = false;
        public bool HasBuiltPlaylist {
            get {
                return hasBuiltPlaylist;
            }
        }
		private MasterAudio masterAudio;
        private PlaylistController playlistController;
        private bool tryingToPlay = false;

		private void Update() {
			if(hasBuiltPlaylist) {
                if(tryingToPlay) {
                    // A random song starts only from Ready or Paused. The flag is cleared either
                    // way, so a request made while already playing is dropped rather than retried.
                    if(playlistController.PlaylistState == PlaylistController.PlaylistStates.Ready || playlistController.PlaylistState == PlaylistController.PlaylistStates.Paused) {
                        playlistController.PlayARandomSong();

                    }
                    tryingToPlay = false;
                }

                // A null coroutine handle with a non-null list means GetSongsFromFolder has
                // finished. Clearing the list afterwards keeps the clips from being added twice.
                if(loadingMusicFromDisk == null && songsLoadedFromDisk != null) {
                    Debug.Log("Load successful? Maybe?!");
                    if(songsLoadedFromDisk.Count > 0) {
                        foreach(AudioClip clip in songsLoadedFromDisk) {
                            Debug.Log("Adding song to playlist: " + clip.name);
                            MasterAudio.AddSongToPlaylist(playlistName, clip);
                        }
                    }

                    Debug.Log("Finished loading from disk!");
                    songsLoadedFromDisk = null;
                }
            }

            if(songsLoadedFromDisk == null) {
                LoadMusicFromResources();
            }
        }

        private Dictionary<string, AudioClip> songsLoadedFromResources;
        /// <summary>
        /// Creates a new empty dictionary and reads the table-of-contents text asset on every call,
        /// logging its text.
        /// </summary>
        private void LoadMusicFromResources() {
            songsLoadedFromResources = new Dictionary<string, AudioClip>();

            TextAsset list = (TextAsset)Resources.Load("SkateBIRD Music/toc");
            string items = list.text;

            Debug.Log("TOC: " + items);
        }

        private Coroutine loadingMusicFromDisk = null;
        List<AudioClip> songsLoadedFromDisk = null;

		private void OnDisable() {
			if(hasBuiltPlaylist && masterAudio != null && playlistController != null) {
                // Stops playback unless the controller is already Ready, then removes the playlist
                // from MasterAudio.
                if(playlistController.PlaylistState != PlaylistController.PlaylistStates.Ready) {
                    playlistController.StopPlaylist(false);
                }
				MasterAudio.DeletePlaylist(playlistName);
				hasBuiltPlaylist = false;
			}
		}

        public void Play() {
            tryingToPlay = true;
        }

        /// <summary>
        /// Cancels any disk load and discards its partial list. With no playlist built, it cancels
        /// a pending Play instead. Otherwise it stops every MasterAudio playlist, not only this
        /// one.
        /// </summary>
        public void Stop() {
            if(loadingMusicFromDisk != null) {
                StopCoroutine(loadingMusicFromDisk);
                songsLoadedFromDisk = null;
            }

            if(!HasBuiltPlaylist) {
                tryingToPlay = false;
                return;
            }

            MasterAudio.StopAllPlaylists();
        }

        IEnumerator GetSongsFromFolder(List<AudioClip> songs) {
            Debug.Log("Loading music from disk...");
            // Search music directory
            DirectoryInfo dir = new DirectoryInfo(Application.streamingAssetsPath);
            // Only the top level of the streaming assets folder is listed. The extension is
            // lowercased, so ".OGG" matches too.
            FileInfo[] info = dir.GetFiles("*.*");
            foreach(FileInfo file in info) {
                // ok good file
                if(file.Extension.ToLowerInvariant() == ".wav" || file.Extension.ToLowerInvariant() == ".ogg") {
                    Debug.Log("Attempting to load: " + file.Name);
                    // Yielding on each nested coroutine loads files one at a time, in the order
                    // GetFiles returns them.
                    yield return StartCoroutine(ConvertFilesToAudioClip(file, songs));
                } else {
                    Debug.Log("Not loading cus what's a '" + file.Extension.ToLowerInvariant() + "' anyways? shrug: " + file.FullName);
                }
            }
            // Clearing the handle here is what tells Update that loading is complete.
            loadingMusicFromDisk = null;
            
            yield break;
        }

        IEnumerator ConvertFilesToAudioClip(FileInfo songFile, List<AudioClip> songs) {
            // Any file whose name contains "meta" anywhere is skipped.
            if(songFile.Name.Contains("meta")) {
                // don't even try cus this ain't an audio file
                Debug.Log("Not loading meta file: " + songFile.Name);
                yield break;
            }

            // It's an audio file so... load it
            AudioType audioType = AudioType.WAV;
            if(songFile.Extension.ToLowerInvariant() == ".ogg") {
                audioType = AudioType.OGGVORBIS;
            }

            Debug.Log("Beginning attempted load file as: " + audioType.ToString());

            string songFileName = songFile.FullName.ToString();
            string songPath = string.Format("file://{0}", songFileName);
            using(var www = UnityEngine.Networking.UnityWebRequestMultimedia.GetAudioClip(songPath, audioType)) {
                Debug.Log("yielding on WWW");
                yield return www.SendWebRequest();

                // On an HTTP error, the error is logged and nothing is added. Otherwise the clip
                // is named after the file, extension included, and appended to the shared list.
                if(www.isHttpError) {
                    Debug.Log(www.error);
                } else {
                    Debug.Log("Adding loaded audio clip to array");
                    AudioClip loadedClip = UnityEngine.Networking.DownloadHandlerAudioClip.GetContent(www);
                    loadedClip.name = songFile.Name;
                    songs.Add(loadedClip);
                }
            }
        }
    }
}
