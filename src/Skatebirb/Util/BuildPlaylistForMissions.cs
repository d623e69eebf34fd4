/*
 * Plays mission music by building a one-song looping MasterAudio playlist at runtime and switching
 * this object's PlaylistController to it. Awake indexes the serialized definitions by trackName.
 * Play passes a track name to BuildPlaylistAndPlay. Tracks marked playAsNormalTrack go to the
 * mixtape playlist instead of being built. Update then watches mission state and calls Stop once
 * neither a mission nor a mission cutscene is active, unless an active KeepMissionMusicPlaying
 * object exists. OnDisable stops and deletes the built playlist.
 */
using UnityEngine;
using System.Collections.Generic;
using Skatebirb.Managers;
using DarkTonic.MasterAudio;

namespace Skatebirb.Util {
	
    public class BuildPlaylistForMissions : MonoBehaviour {

        [SerializeField] private string playlistName = "Solo Looping";

        [System.Serializable]
        public struct MissionMusicDef {
            public string trackName;
            public AudioClip track;
            [Tooltip("If true, this attempts to find and play the same-named track in the regular playlist, instead of treating it as interruptive mission music")]
            public bool playAsNormalTrack;
        }

        [SerializeField] protected MissionMusicDef[] missionMusicDefs;
        private Dictionary<string, MissionMusicDef> missionMusics = new Dictionary<string, MissionMusicDef>();

        private string basePlaylistName;
		private MasterAudio masterAudio;
        private PlaylistController playlistController;

		private bool hasBuiltPlaylist = false;
        private string musicSkipSound = "music case handling";
        private SoundManager.SoundCategories musicSkipSoundCategory = SoundManager.SoundCategories.UI;

		private void Awake() {
			if(missionMusicDefs != null && missionMusicDefs.Length > 0) {
				for(int i = 0; i < missionMusicDefs.Length; i++) {
					// Dictionary.Add throws on a repeated key, so every definition needs a
					// distinct trackName.
					missionMusics.Add(missionMusicDefs[i].trackName, missionMusicDefs[i]);
				}
			}
		}

		private void Update() {
            // The controller is only fetched inside BuildPlaylistAndPlay, so Update does nothing
            // until a first Play reaches that point.
            if(playlistController == null) {
                return;
            }
            
            if(IsOurPlaylistPlaying() && !MissionManager.MissionActive && !MissionManager.MissionCutsceneActive) {
                // Check if keeping the music going...
                bool shouldKeepPlaying = false;
                KeepMissionMusicPlaying keepPlaying = FindObjectOfType<KeepMissionMusicPlaying>();
                if(keepPlaying != null && keepPlaying.gameObject.activeInHierarchy) {
                    shouldKeepPlaying = true;
                }

                if(!shouldKeepPlaying) {
                    Stop();
                }
            }
		}

		private void OnDisable() {
			if(hasBuiltPlaylist && masterAudio != null && playlistController != null) {
                if(IsOurPlaylistPlaying()) {
                    playlistController.StopPlaylist(false);
                }
				MasterAudio.DeletePlaylist(playlistName);
				hasBuiltPlaylist = false;
			}
		}
		
		private void BuildPlaylistAndPlay(string trackNameToInclude) {
            if(string.IsNullOrEmpty(basePlaylistName)) {
                // The first playlistName is captured once, so later unique names are derived from
                // it and do not stack suffixes.
                basePlaylistName = playlistName;
            }

            if(!missionMusics.ContainsKey(trackNameToInclude)) {
                Debug.Log("BuildPlaylistForMission: WARNING - I've never heard of this track, sorry: " + trackNameToInclude);
                return;
            }

			if(masterAudio == null) {
				masterAudio = FindObjectOfType<MasterAudio>();
			}

			if(playlistController == null) {
				playlistController = gameObject.GetComponent<PlaylistController>();
			}

            if(masterAudio == null || playlistController == null) {
                return;
            }

            // This hands the clip's name to the mixtape and returns without building anything,
            // leaving hasBuiltPlaylist unchanged.
            if(missionMusics[trackNameToInclude].playAsNormalTrack) {
                // play via mixtape when possible
                SoundManager.MixtapePlaylist.Play(missionMusics[trackNameToInclude].track.name);
                return;
            }

            string oldPlaylist = null;
            // When a playlist was already built, the new one gets a fresh name such as "Solo
            // Looping" plus 12.5 seconds, giving "Solo Looping12.5". The old name is remembered so
            // it can be deleted after the controller has switched away from it.
            if(hasBuiltPlaylist) {
                if(IsOurPlaylistPlaying()) {
                    playlistController.StopPlaylist(false);
                }
                oldPlaylist = playlistName;
                playlistName = basePlaylistName + Time.realtimeSinceStartup;
                hasBuiltPlaylist = false;
            }

            // Create new playlist with the same name!
            MasterAudio.Playlist newPlaylist = new MasterAudio.Playlist();
            newPlaylist.playlistName = playlistName;
            MasterAudio.CreatePlaylist(newPlaylist, true);

            MusicSetting setting = new MusicSetting();
            setting.clip = missionMusics[trackNameToInclude].track;
            setting.alias = null;
            setting.isExpanded = true;
            // Looping keeps the single track repeating until Stop or OnDisable ends it.
            setting.isLoop = true;
            setting.pitch = 1.0f;
            setting.volume = 1.0f;

            MasterAudio.AddSongToPlaylist(playlistName, setting);
            playlistController.ChangePlaylist(playlistName, true);

            hasBuiltPlaylist = true;

            SoundManager.PlaySoundGroup(musicSkipSound, musicSkipSoundCategory, SoundManager.SoundEmitters.PC);
            // The previous playlist is deleted only after ChangePlaylist, so the controller never
            // points at a deleted playlist.
            if(!string.IsNullOrEmpty(oldPlaylist)) {
                MasterAudio.DeletePlaylist(oldPlaylist);
                oldPlaylist = null;
            }
		}

        /// <summary>
        /// Returns true only when the controller holds a playlist, is in the Playing state, and
        /// that playlist's name equals the current playlistName. After a rename, only the newest
        /// built playlist counts.
        /// </summary>
        public bool IsOurPlaylistPlaying() {
            if(playlistController == null) {
                return false;
            }
            if(!playlistController.HasPlaylist) {
                return false;
            }
            if(playlistController.PlaylistState != PlaylistController.PlaylistStates.Playing) {
                return false;
            }
            if(playlistController.CurrentPlaylist.playlistName != playlistName) {
                return false;
            }

            return true;
        }

        public void Play(string specificSong)
        {
            if (string.IsNullOrEmpty(specificSong))
            {
                return;
            }
            // A second request while our playlist is playing is ignored, so it does not replace
            // the running track.
            if (IsOurPlaylistPlaying())
            {
                return;
            }


            BuildPlaylistAndPlay(specificSong);
        }

        /// <summary>
        /// Stop does nothing unless a playlist was built and is playing, the mixtape exists, and no
        /// active KeepMissionMusicPlaying holds the music. Otherwise it stops our playlist and asks
        /// the mixtape to resume.
        /// </summary>
        public void Stop() {
            if(!hasBuiltPlaylist) {
                return;
            }
            if(!IsOurPlaylistPlaying()) {
                return;
            }

            if(playlistController == null || SoundManager.MixtapePlaylist == null) {
                return;
            }

            // ... and don't stop if there's a keepmissionmusicplaying thing around pls
            KeepMissionMusicPlaying keepPlaying = FindObjectOfType<KeepMissionMusicPlaying>();
            if(keepPlaying != null && keepPlaying.gameObject.activeInHierarchy) {
                return;
            }

            // resume mixtape via playlist controller transition
            playlistController.StopPlaylist(false);
            SoundManager.MixtapePlaylist.Play(null);
        }
	}
}
