using DarkTonic.MasterAudio;
using Skatebirb.Util;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Skatebirb.Managers
{
    /// <summary>
    /// Routes game sounds into mixer buses named by emitter plus category, caches what is playing
    /// per bus once a frame, and pushes the player's volume options into the mixer.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// The order here must match CategoryBUS, because a category's integer value is used as its
        /// index into that array.
        /// </summary>
        public enum SoundCategories
        {
            BirdVoice,
            BirdBody,
            SkateboardImpact,
            SkateboardWheels,
            SkateboardGrind,
            WorldInteract,
            FX,
            UI,

            /// <summary>
            /// NumTypes is a count, not a real category; it sizes the per-category cache and must
            /// stay last.
            /// </summary>
            NumTypes
        }

        public enum SoundEmitters
        {
            PC,

            /// <summary>
            /// NumTypes is a count and must stay last; each category row of the cache only holds
            /// one emitter slot regardless of this value.
            /// </summary>
            NumTypes
        }

        private static SoundManager singleton;

        [Header("References")]
        [SerializeField] private AudioMixer mainMixerRef = null;
        private AudioListener curAudioListener = null;

        private bool audioSettingsUnapplied = true;
        private bool getMusicGoing = true;

        public static AudioListener CurAudioListener
        {
            get
            {
                if (singleton == null)
                {
                    return null;
                }

                if (singleton.curAudioListener == null)
                {
                    // Looked up lazily, so the first call after the listener is destroyed or
                    // replaced does a scene search.
                    singleton.curAudioListener = FindObjectOfType<AudioListener>();
                }
                return singleton.curAudioListener;
            }
        }

        private Skatebirb.Util.BuildPlaylistOnEnable mixtapePlaylist = null;
        public static Skatebirb.Util.BuildPlaylistOnEnable MixtapePlaylist
        {
            get
            {
                if (singleton == null)
                {
                    return null;
                }

                if (singleton.mixtapePlaylist == null)
                {
                    // Whichever instance is found first is kept and marked to survive scene loads,
                    // so the same playlist persists across levels.
                    singleton.mixtapePlaylist = FindObjectOfType<Skatebirb.Util.BuildPlaylistOnEnable>();
                    if (singleton.mixtapePlaylist != null)
                    {
                        DontDestroyOnLoad(singleton.mixtapePlaylist.gameObject);
                    }
                }
                return singleton.mixtapePlaylist;
            }
        }

        private Skatebirb.Util.BuildPlaylistForMissions missionMusicPlaylist = null;
        public static Skatebirb.Util.BuildPlaylistForMissions MissionMusicPlaylist
        {
            get
            {
                if (singleton == null)
                {
                    return null;
                }

                if (singleton.missionMusicPlaylist == null)
                {
                    singleton.missionMusicPlaylist = FindObjectOfType<Skatebirb.Util.BuildPlaylistForMissions>();
                    if (singleton.missionMusicPlaylist != null)
                    {
                        DontDestroyOnLoad(singleton.missionMusicPlaylist.gameObject);
                    }
                }
                return singleton.missionMusicPlaylist;
            }
        }

        private DarkTonic.MasterAudio.MasterAudio masterAudio = null;

        /// <summary>
        /// Indexed by (int)SoundCategories, so it needs one entry per category in the same order; a
        /// missing entry throws in GetBusName.
        /// </summary>
        string[] CategoryBUS = new string[]
        {
            "Bird Voice",
            "Bird Body",

            "Skate Impact",
            "Skate Wheels",
            "Skate Grind",

            "World Interact",
            "FX",

            "UI",
        };

        /// <summary>
        /// Indexed by (int)SoundEmitters and joined to a category name with a space, for example
        /// "PC" + " " + "Skate Grind" gives "PC Skate Grind".
        /// </summary>
        string[] EmitterBUSPrepend = new string[]
        {
            "PC"
        };

        private void Awake()
        {
            // A later duplicate destroys its whole GameObject, so anything else on that object
            // goes with it.
            if (singleton != null && singleton != this)
            {
                Debug.LogWarning("Warning: Duplicate singleton manager found: " + gameObject.name);
                Destroy(gameObject);
                return;
            }

            singleton = this;
        }

        private void Start()
        {
            masterAudio = FindObjectOfType<DarkTonic.MasterAudio.MasterAudio>();
            if (masterAudio == null)
            {
                Debug.Log("Unable to acquire MasterAudio reference, loading MasterAuio scene and lying in wait...");
                // The additive load finishes later, so the reference is picked up by the polling
                // in Update instead of here.
                UnityEngine.SceneManagement.SceneManager.LoadScene("MasterAudio", UnityEngine.SceneManagement.LoadSceneMode.Additive);
            }
            else
            {
                Debug.Log("Re-acquired reference to already-loaded MasterAudio");
            }
        }

        private void Update()
        {
            if (masterAudio == null)
            {
                masterAudio = FindObjectOfType<DarkTonic.MasterAudio.MasterAudio>();
                if (masterAudio != null)
                {
                    Debug.Log("Acquired reference to freshly loaded MasterAudio");
                    // Only a MasterAudio found after the additive load is marked persistent here;
                    // one already present at Start is left as it is.
                    DontDestroyOnLoad(masterAudio.gameObject);
                }
            }

            if (mixtapePlaylist == null)
            {
                mixtapePlaylist = FindObjectOfType<Skatebirb.Util.BuildPlaylistOnEnable>();
                if (mixtapePlaylist != null)
                {
                    Debug.Log("Acquired reference to (hopefully primary?) BuildPlaylistOnEnable");
                    DontDestroyOnLoad(mixtapePlaylist.gameObject);

                    // Title music plays once per run because hasPlayedTitleMusic is static;
                    // returning to level 0 later keeps the current track.
                    if (ImportantStuff.GetCurLevel() == 0)
                    {
                        if (!hasPlayedTitleMusic)
                        {
                            MixtapePlaylist.Play("SkateBIRD OST - Skatebird Time to Ride");
                            hasPlayedTitleMusic = true;
                        }
                    }
                    else if (ImportantStuff.GetCurLevel() == ImportantStuff.GameLevels.credits)
                    {
                        MixtapePlaylist.Play("SkateBIRD OST - Growing Up Red Tails");
                    }
                    else
                    {
                        MixtapePlaylist.NextTrack();
                    }
                }
            }

            if (missionMusicPlaylist == null)
            {
                missionMusicPlaylist = FindObjectOfType<Skatebirb.Util.BuildPlaylistForMissions>();
                if (missionMusicPlaylist != null)
                {
                    Debug.Log("Acquired reference to (hopefully primary?) BuildPlaylistForMissions");
                    DontDestroyOnLoad(missionMusicPlaylist.gameObject);
                }
            }

            // The cache is rebuilt each frame, so sound queries made earlier in the same frame see
            // the previous frame's buses.
            if (playingSoundsInBus == null)
            {
                playingSoundsInBus = new List<SoundGroupVariation>[(int)SoundCategories.NumTypes][];
            }

            for (int curCategoryIndex = 0; curCategoryIndex < playingSoundsInBus.Length; ++curCategoryIndex)
            {
                if (playingSoundsInBus[curCategoryIndex] == null)
                {
                    playingSoundsInBus[curCategoryIndex] = new List<SoundGroupVariation>[1]; // so this bit is way more confusing than you might think. we're (possible would be a better phrase to use here) using the category/emitter enum to determine the first index of the make-the-bus-name given the two input enums (which are identifying the bus we wanna check in the future). the 1 in the z-record raw text here is to make it so theres only ever 1 of those things, not creating an extra category "type" or something
                }

                for (int curEmitterIndex = 0; curEmitterIndex < playingSoundsInBus[curCategoryIndex].Length; ++curEmitterIndex)
                {
                    if (masterAudio == null)
                    {
                        // While MasterAudio is missing every slot stays null, and the play, stop
                        // and query methods return early instead of acting.
                        playingSoundsInBus[curCategoryIndex][curEmitterIndex] = null;
                        continue;
                    }

                    string curBusName = GetBusName((SoundCategories)curCategoryIndex, (SoundEmitters)curEmitterIndex);

                    playingSoundsInBus[curCategoryIndex][curEmitterIndex] = DarkTonic.MasterAudio.MasterAudio.GetAllPlayingVariationsInBus(curBusName);
                }
            }

            // Read before the last values are overwritten, so it reflects whether music was muted
            // in the previous frame.
            bool soundsWereMuted = MathHelper.IsNearZero(lastMusicVol);
            // might seem dirty-ish to check for options changing in update but that also means its updating real time i guess. if we had a way to trigger something on slider change event it would be cooler but eh
            audioSettingsUnapplied |= !MathHelper.IsNear(lastMasterVol, OptionsManager.MasterVolume);
            audioSettingsUnapplied |= !MathHelper.IsNear(lastMusicVol, OptionsManager.MusicVolume);
            audioSettingsUnapplied |= !MathHelper.IsNear(lastSoundsVol, OptionsManager.SoundsVolume);
            audioSettingsUnapplied |= !MathHelper.IsNear(lastInteractionsVol, OptionsManager.InteractionsVolume);
            audioSettingsUnapplied |= !MathHelper.IsNear(lastSkateboardVol, OptionsManager.SkateboardsVolume);
            audioSettingsUnapplied |= !MathHelper.IsNear(lastBirdsVol, OptionsManager.BirdsVolume);
            audioSettingsUnapplied |= !MathHelper.IsNear(lastEnvironmentalVol, OptionsManager.EnvironmentalVolume);
            audioSettingsUnapplied |= !MathHelper.IsNear(lastUIVol, OptionsManager.UIVolume);

            lastMasterVol = OptionsManager.MasterVolume;
            lastMusicVol = OptionsManager.MusicVolume;
            lastSoundsVol = OptionsManager.SoundsVolume;
            lastInteractionsVol = OptionsManager.InteractionsVolume;
            lastSkateboardVol = OptionsManager.SkateboardsVolume;
            lastBirdsVol = OptionsManager.BirdsVolume;
            lastEnvironmentalVol = OptionsManager.EnvironmentalVolume;
            lastUIVol = OptionsManager.UIVolume;

            // Unmuting music after it was near zero arms getMusicGoing, so ApplyAudioSettings
            // starts the playlist again.
            if (!MathHelper.IsNearZero(lastMusicVol) && soundsWereMuted)
            {
                singleton.getMusicGoing = true;
            }

            // Applying is postponed until both MasterAudio and the playlist exist, because
            // ApplyAudioSettings dereferences mixtapePlaylist.
            if (audioSettingsUnapplied && masterAudio != null && mixtapePlaylist != null)
            {
                ApplyAudioSettings();

                audioSettingsUnapplied = false;
            }
        }

        private float
            lastMasterVol,
            lastMusicVol,
            lastSoundsVol,
            lastInteractionsVol,
            lastSkateboardVol,
            lastBirdsVol,
            lastEnvironmentalVol,
            lastUIVol;

        //applies audio volume settings to mixer
        private const string Volume_Master = "Master Volume";
        private const string Volume_Music = "Music Volume";
        private const string Volume_AllSounds = "All Sounds Volume";
        private const string Volume_Interactions = "Interactions Volume";
        private const string Volume_Skateboards = "Skateboards Volume";
        private const string Volume_Birds = "Birds Volume";
        private const string Volume_Environmental = "Environmental Volume";
        private const string Volume_UI = "UI Volume";

        /// <summary>
        /// Also callable directly; it then requires mixtapePlaylist to be set already, since Play
        /// and Stop are called on it without a null check.
        /// </summary>
        public static void ApplyAudioSettings()
        {
            if (singleton == null)
            {
                return;
            }

            // Linear 0..1 sliders become decibels as 20*log10(v); the 0.001 floor keeps log10 away
            // from zero, so 1 gives 0 dB, 0.5 about -6 dB and 0 gives -60 dB.
            singleton.mainMixerRef.SetFloat(Volume_Master, Mathf.Log10(Mathf.Clamp(OptionsManager.MasterVolume, 0.001f, 1.0f)) * 20);
            singleton.mainMixerRef.SetFloat(Volume_Music, Mathf.Log10(Mathf.Clamp(OptionsManager.MusicVolume, 0.001f, 1.0f)) * 20);
            singleton.mainMixerRef.SetFloat(Volume_AllSounds, Mathf.Log10(Mathf.Clamp(OptionsManager.SoundsVolume, 0.001f, 1.0f)) * 20);
            singleton.mainMixerRef.SetFloat(Volume_Interactions, Mathf.Log10(Mathf.Clamp(OptionsManager.InteractionsVolume, 0.001f, 1.0f)) * 20);
            singleton.mainMixerRef.SetFloat(Volume_Skateboards, Mathf.Log10(Mathf.Clamp(OptionsManager.SkateboardsVolume, 0.001f, 1.0f)) * 20);
            singleton.mainMixerRef.SetFloat(Volume_Birds, Mathf.Log10(Mathf.Clamp(OptionsManager.BirdsVolume, 0.001f, 1.0f)) * 20);
            singleton.mainMixerRef.SetFloat(Volume_Environmental, Mathf.Log10(Mathf.Clamp(OptionsManager.EnvironmentalVolume, 0.001f, 1.0f)) * 20);
            singleton.mainMixerRef.SetFloat(Volume_UI, Mathf.Log10(Mathf.Clamp(OptionsManager.UIVolume, 0.001f, 1.0f)) * 20);

            // if we did, play song now
            if (!MathHelper.IsNearZero(OptionsManager.MusicVolume) && singleton.getMusicGoing)
            {
                singleton.mixtapePlaylist.Play();
                singleton.getMusicGoing = false;
            } else if (MathHelper.IsNearZero(OptionsManager.MusicVolume))
            {
                singleton.mixtapePlaylist.Stop();
            }
        }

        /// <summary>
        /// Contains the indices of our playing sounds grouped by category and emitter type
        /// </summary>
        private List<SoundGroupVariation>[][] playingSoundsInBus = null;

        /// <summary>
        /// Checks to see if a sound group is currently playing in a specific bus
        /// </summary>
        /// <param name="soundsPlayingInRelevantBus"> See CheckGroupStatus for usage</param>
        /// <param name="soundGroupName"> See CheckGroupStatus for usage</param>
        /// <returns> See CheckGroupStatus for usage</returns>
        private static bool IsGroupPlayingInBus(List<SoundGroupVariation> soundsPlayingInRelevantBus, string soundGroupName)
        {
            if (singleton == null)
            {
                return false;
            }

            if (soundsPlayingInRelevantBus == null)
            {
                return false;
            }

            if (soundsPlayingInRelevantBus.Count == 0)
            {
                return false;
            }

            for (int curSoundInBusIndex = 0; curSoundInBusIndex < soundsPlayingInRelevantBus.Count; ++curSoundInBusIndex)
            {
                // Matches by substring of the variation's object name, so a group name that is
                // part of another group's name also counts as playing.
                if (soundsPlayingInRelevantBus[curSoundInBusIndex].name.Contains(soundGroupName))
                {
                    return true;
                }
            }

            return false;
        }

        private static string GetBusName(SoundCategories category, SoundEmitters emitter)
        {
            if (singleton == null)
            {
                return null;
            }

            // Builds "emitter category", for example "PC Bird Voice"; returns null when there is
            // no manager instance.
            return singleton.EmitterBUSPrepend[(int)emitter] + " " + singleton.CategoryBUS[(int)category];
        }

        /// <summary>
        /// Splits an artist-and-track name into 2 variables: one representing the artist and one representing the track
        /// </summary>
        /// <param name="artistAndTrackName"> in: formatted "artistname - trackname"</param>
        /// <param name="artistName"> out: artist name</param>
        /// <param name="trackName"> out: track name</param>
        public static void SplitTrackName(string artistAndTrackName, out string artistName, out string trackName)
        {
            artistName = null;
            trackName = null;

            // Splits on every " - ", so "A - B - C" yields artist "A" and track "B" and drops "C";
            // empty pieces are removed first.
            string[] splitStrings = artistAndTrackName.Split(new string[] { " - " }, System.StringSplitOptions.RemoveEmptyEntries);

            // A null input throws before this point; an empty input ends up with both outputs
            // null.
            if (splitStrings == null || splitStrings.Length == 0)
            {
                Debug.LogWarning("SplitTrackName ERROR: was handed invalid artistAndTrackName");
            }
            else if (splitStrings.Length == 1)
            {
                trackName = splitStrings[0];
                Debug.LogWarning("SplitTrackName WARNING: malformed track name '" + artistAndTrackName +
                                "' didn't contain the ' - ' separator expected. Can't extract artist name.");
            }
            else
            {
                artistName = splitStrings[0];
                trackName = splitStrings[1];
            }
        }

        private static bool hasPlayedTitleMusic = false;


        /// <summary>
        /// Plays any sound in any category (as declared in DarkTonic.MasterAudio.SoundGroupVariation)
        /// </summary>
        /// <param name="groupName">The name of the sound you would like to play</param>
        /// <param name="category">The category of sound you would like to play</param>
        /// <param name="followTransform">Optional transform that this sound will "follow" in 3D space (if is a 3D sound group)</param>
        /// <param name="emitter">Only play on a certain emitter (PC player, other player, co-op player, etc...)</param>
        /// <param name="forcePlay">Play overlapped sounds (play 2 of the same sound at once)</param>
        public static void PlaySoundGroup(string groupName, SoundCategories category, SoundEmitters emitter, Transform followTransform = null, bool forcePlay = false)
        {
            // Missions are told about the request even when the sound is then skipped as a
            // duplicate or because audio isn't ready.
            if (MissionManager.MissionActive)
            {
                MissionManager.SoundPlayedDuringMission(groupName);
            }

            if (singleton == null)
            {
                return;
            }

            if (singleton.playingSoundsInBus == null)
            {
                return;
            }

            if ((int)category >= singleton.playingSoundsInBus.Length || singleton.playingSoundsInBus[(int)category] == null)
            {
                return;
            }

            if ((int)emitter >= singleton.playingSoundsInBus[(int)category].Length || singleton.playingSoundsInBus[(int)category][(int)emitter] == null)
            {
                return;
            }

            List<SoundGroupVariation> relevantSoundsPlayingInBus = singleton.playingSoundsInBus[(int)category][(int)emitter];

            // Without forcePlay, a group already in the bus is not started again; that check uses
            // the cache from the last Update.
            if (forcePlay || !IsGroupPlayingInBus(relevantSoundsPlayingInBus, groupName))
            {
                if (OptionsManager.Debug_SoundID)
                {
                    Debug.Log("playing sound group: " + groupName);
                }

                if (followTransform != null)
                {
                    DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransform(groupName, followTransform);
                }
                else
                {
                    DarkTonic.MasterAudio.MasterAudio.PlaySound(groupName);
                }
            }
        }

        /// <summary>
        /// Stops all sounds of the specified category and emitter type
        /// </summary>
        /// <param name="category">Category of sounds to stop</param>
        /// <param name="emitter">Emitter of sounds to stop</param>
        public static void StopSoundCategory(SoundCategories category, SoundEmitters emitter)
        {
            if (singleton == null)
            {
                return;
            }

            if (singleton.playingSoundsInBus == null)
            {
                return;
            }

            if ((int)category >= singleton.playingSoundsInBus.Length || singleton.playingSoundsInBus[(int)category] == null)
            {
                return;
            }

            if ((int)emitter >= singleton.playingSoundsInBus[(int)category].Length || singleton.playingSoundsInBus[(int)category][(int)emitter] == null)
            {
                return;
            }

            // Stops the whole bus, including sounds started this frame that aren't in the cache
            // yet.
            DarkTonic.MasterAudio.MasterAudio.StopBus(GetBusName(category, emitter));
        }

        /// <summary>
        /// Check if a sound group is playing from the specified emitter/bus
        /// </summary>
        /// <param name="category"> Category of sound to check for</param>
        /// <param name="emitter"> Emitter type to check for</param>
        /// <returns>Returns whether any sound group is playing in the specified emitter/category bus</returns>
        public static bool IsSoundCategoryPlaying(SoundCategories category, SoundEmitters emitter)
        {
            if (singleton == null)
            {
                return false;
            }

            if (singleton.playingSoundsInBus == null)
            {
                return false;
            }

            if ((int)category >= singleton.playingSoundsInBus.Length || singleton.playingSoundsInBus[(int)category] == null)
            {
                return false;
            }

            if ((int)emitter >= singleton.playingSoundsInBus[(int)category].Length || singleton.playingSoundsInBus[(int)category][(int)emitter] == null)
            {
                return false;
            }

            List<SoundGroupVariation> relevantSoundsPlayingInBus = singleton.playingSoundsInBus[(int)category][(int)emitter];

            if (relevantSoundsPlayingInBus != null &&
                relevantSoundsPlayingInBus.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if a sound group is playing from the specified emitter/bus
        /// </summary>
        /// <param name="groupName"> Group to check for</param>
        /// <param name="category"> Category of group to check for</param>
        /// <param name="emitter"> Emitter type to check for</param>
        /// <returns>Returns whether the specified sound group is playing in the specified emitter/category bus</returns>
        public static bool IsSoundGroupPlaying(String groupName, SoundCategories category, SoundEmitters emitter)
        {
            if (singleton == null)
            {
                return false;
            }

            if (singleton.playingSoundsInBus == null)
            {
                return false;
            }

            if ((int)category >= singleton.playingSoundsInBus.Length || singleton.playingSoundsInBus[(int)category] == null)
            {
                return false;
            }

            if ((int)emitter >= singleton.playingSoundsInBus[(int)category].Length || singleton.playingSoundsInBus[(int)category][(int)emitter] == null)
            {
                return false;
            }

            return IsGroupPlayingInBus(singleton.playingSoundsInBus[(int)category][(int)emitter], groupName);
        }

        // designed for the default wheel sound, so we dont need to know what wheel its actually playing
        // ^^no we do now so we can scale the tire sound accordingly i think
        public static void SetCurrentWheelVolume(SoundEmitters emitter, float volume)
        {
            // Only the first playing variation in the wheels bus is adjusted; any other wheel
            // sounds keep their volume.
            SoundCategories category = SoundCategories.SkateboardWheels;

            if (singleton == null)
            {
                return;
            }

            if (singleton.playingSoundsInBus == null)
            {
                return;
            }

            if ((int)category >= singleton.playingSoundsInBus.Length || singleton.playingSoundsInBus[(int)category] == null)
            {
                return;
            }

            if ((int)emitter >= singleton.playingSoundsInBus[(int)category].Length || singleton.playingSoundsInBus[(int)category][(int)emitter] == null)
            {
                return;
            }

            List<SoundGroupVariation> relevantSoundsPlayingInBus = singleton.playingSoundsInBus[(int)category][(int)emitter];
            if (relevantSoundsPlayingInBus == null || relevantSoundsPlayingInBus.Count == 0)
            {
                return;
            }

            relevantSoundsPlayingInBus[0].AdjustVolume(volume);
        }
    }
}
