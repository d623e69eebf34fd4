using Cinemachine;
using DarkTonic.MasterAudio;
using Skatebirb.Managers;
using Skatebirb.Menus;
using Skatebirb.Util;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Music and sound: every scene's SoundManager with the mixer, the Now Playing and Mixtape
    /// windows on the canvas, and the additive "MasterAudio" scene that SoundManager loads: the
    /// MasterAudio object with the sound groups routed to their buses, and the "Music" object
    /// whose PlaylistController plays the mixtape and, during missions, the mission music, and
    /// which also reads the music list from resources. In a level, the main camera's audio
    /// listener, which the level's own listener takes over and follows.
    /// </summary>
    public static partial class Scenes
    {
        public const string MasterAudioScene = "MasterAudio";
        public const string SteamStoreScene = "Steam Store Platform";

        /// <summary>
        /// The mission music by name (the mission giver's actor, or a PlayMissionMusicOnEnable's
        /// musicName).
        /// </summary>
        public const string MissionMusicName = "Mission Giver";

        static AudioMixer mainMixer;

        /// <summary>
        /// The mixer asset every scene's SoundManager points at.
        /// </summary>
        public static AudioMixer MainMixer
        {
            get
            {
                if (mainMixer == null)
                {
                    mainMixer = new AudioMixer { name = "Main Mixer" };
                }
                return mainMixer;
            }
        }

        static partial void RegisterAdditiveScenes()
        {
            Engine.RegisterScene(MasterAudioScene, BuildMasterAudio);
            Engine.RegisterResource("SkateBIRD Music/toc", () => new TextAsset("Game OST - Title Theme") { name = "toc" });
            RegisterSteamStoreScene();
        }

        static partial void TitleMusic()
        {
            AddSound();
        }

        static partial void LevelMusic(string scene)
        {
            AddSound();
            AddListeners();
        }

        static partial void CreditsMusic()
        {
            AddSound();
        }

        static void AddSound()
        {
            Build.Component<SoundManager>("Sound Manager").Set("mainMixerRef", MainMixer);
            if (UICanvas != null)
            {
                AddNowPlayingWindow(UICanvas.gameObject);
                AddMixtapeWindow(UICanvas.gameObject);
            }
        }

        /// <summary>
        /// The main camera's audio listener, and the level's listener that turns it off and
        /// follows the camera.
        /// </summary>
        static void AddListeners()
        {
            CinemachineBrain camera = FirstInScene<CinemachineBrain>();
            if (camera == null)
            {
                return;
            }
            camera.gameObject.AddComponent<AudioListener>();
            GameObject listener = Build.Object("Audio Listener");
            listener.AddComponent<AudioListener>();
            listener.AddComponent<AudioListenerUsurper>();
        }

        // ------------------------------------------------------------------ "MasterAudio"

        static void BuildMasterAudio()
        {
            Build.Component<MasterAudio>("MasterAudio");
            RouteSoundGroups();

            AudioClip missionTrack = Track("Game OST - Mission Groove", 90f);
            GameObject music = Build.Object("Music");
            music.AddComponent<PlaylistController>().isShuffle = true;
            music.AddComponent<BuildPlaylistOnEnable>()
                .Set("tracks_SkateBIRD", new[] { Track("Game OST - Title Theme", 150f), Track("Game OST - Credits Roll", 180f) })
                .Set("tracks_WATU", new[] { Track("We Are The Union - Push Off", 160f) })
                .Set("tracks_IllicitNature", new[] { Track("Illicit Nature - Kickflip Sky", 170f) })
                .Set("tracks_GraveDanger", new[] { Track("Grave Danger - Rooftop Run", 140f) })
                .Set("tracks_HolyWOW", new[] { Track("Holy WOW - Rail Slide", 130f) })
                .Set("tracks_SkateBIRD_Missions", new[] { missionTrack })
                .Set("tracks_EmptyPlaylist", new[] { Track("Empty Tape", 60f) });
            music.AddComponent<BuildPlaylistForMissions>()
                .Set("missionMusicDefs", new[]
                {
                    new BuildPlaylistForMissions.MissionMusicDef { trackName = MissionMusicName, track = missionTrack },
                });
            music.AddComponent<BuildPlaylistFromResources>();
        }

        /// <summary>
        /// A blank clip with its name and length in seconds.
        /// </summary>
        static AudioClip Track(string name, float seconds)
        {
            return AudioClip.Create(name, (int)(seconds * 1000), 2, 1000, false);
        }

        /// <summary>
        /// The sound groups the game plays, each on its bus ("PC " and the category SoundManager
        /// asks about); rolling wheels and grinds loop until stopped.
        /// </summary>
        static void RouteSoundGroups()
        {
            string[][] buses =
            {
                new[] { "PC UI", "menu button", "music case handling", "mission complete checkbox", "mission complete", "checkbox check", "cheat success", "cheat failure" },
                new[] { "PC FX", "menu open", "menu close", "fan boost", "bonus", "lamp click" },
                new[] { "PC Bird Voice", "screm", "happy bird", "angry bird" },
                new[] { "PC Bird Body", "flapping" },
                new[] { "PC Skate Impact", "board roll off", "landed loud", "landed middling", "landed quiet", "landed sketchy", "ollie", "stall ting" },
                new[] { "PC Skate Wheels", "freespinning wheels", "rolling smooth", "rolling rough", "rolling ramp", "rolling asphalt", "rolling brick" },
                new[] { "PC Skate Grind", "grind" },
            };
            foreach (string[] bus in buses)
            {
                for (int i = 1; i < bus.Length; i++)
                {
                    MasterAudio.RouteGroupToBus(bus[i], bus[0]);
                    if (bus[0] == "PC Skate Wheels" || bus[0] == "PC Skate Grind")
                    {
                        MasterAudio.SetGroupLength(bus[i], 1f, true);
                    }
                }
            }
        }

        /// <summary>
        /// "Steam Store Platform", which ImportantStuff loads when no SteamStoreManager is there.
        /// </summary>
        static void RegisterSteamStoreScene()
        {
            Engine.RegisterScene(SteamStoreScene, () => Build.Component<SteamStoreManager>("Steam Store"));
        }

        // ------------------------------------------------------------------ windows

        /// <summary>
        /// The banner that shows each new song (a HUD window, not exclusive).
        /// </summary>
        static void AddNowPlayingWindow(GameObject canvas)
        {
            GameObject window = Ui("Now Playing", canvas);
            Label(window, "Header", "now_playing");
            Window<NowPlayingWindow>(window, false)
                .Set("songNameText", Text(window, "Song", ""))
                .Set("artistNameText", Text(window, "Artist", ""));
        }

        /// <summary>
        /// The mixtape: Enable All and Disable All, then the tracks by artist (laid out by the
        /// window from the playlist's track lists) in two columns, with page buttons.
        /// </summary>
        static void AddMixtapeWindow(GameObject canvas)
        {
            GameObject window = Ui("Mixtape", canvas);
            Label(window, "Header", "menu_name_mixtape");
            GameObject left = Ui("Left Column", window);
            GameObject right = Ui("Right Column", window);
            GameObject tooltip = Tooltip(window);
            GameObject prev = ButtonItem("Prev Page", window, "menu_button_prev_page", window, "PrevPage");
            GameObject next = ButtonItem("Next Page", window, "menu_button_next_page", window, "NextPage");
            Window<MixtapeWindow>(window, true)
                .Set("mixtapeToggle", MixtapeToggleItem().GetComponent<RectTransform>())
                .Set("mixtapeButton", MixtapeButtonItem("Mixtape Button", true).GetComponent<RectTransform>())
                .Set("mixtapeSpacer", MixtapeButtonItem("Mixtape Spacer", false).GetComponent<RectTransform>())
                .Set("mixtapeLeftParent", left.GetComponent<RectTransform>())
                .Set("mixtapeRightParent", right.GetComponent<RectTransform>())
                .Set("tooltipRef", tooltip)
                .Set("prevPageBtnRef", prev)
                .Set("nextPageBtnRef", next)
                .Set("optionDefs", new[] { MixtapeDef("mixtape_enable_all", "EnableAllTracks"), MixtapeDef("mixtape_disable_all", "DisableAllTracks") });
        }

        static MenuItemDef MixtapeDef(string key, string msg)
        {
            return new MenuItemDef { stringKey = key, itemType = MenuItemTypes.Mixtape, mixtapeType = MenuItemMixtapeTypes.Button, buttonMsg = msg };
        }

        /// <summary>
        /// A track (prefab): the song's name and a Toggle that switches it on and off.
        /// </summary>
        static GameObject MixtapeToggleItem()
        {
            GameObject item = ButtonItem("Mixtape Track", labelled: false, selectable: false);
            TMP_Text song = Text(item, "Song", "");
            Toggle toggle = item.AddComponent<Toggle>();
            item.GetComponent<TextButtonMenuItem>().Set("ourSelectable", toggle);
            ToggleMixtapeMenuItem track = item.AddComponent<ToggleMixtapeMenuItem>()
                .Set("toggleRef", toggle)
                .Set("buttonMenuItemRef", item)
                .Set("nonLocalizedText", song)
                .Set("clickSound", "menu button");
            toggle.onValueChanged.AddPersistentListener(track.ToggleValueChanged);
            return item;
        }

        /// <summary>
        /// A mixtape button (Enable All, an artist's page) or an artist's heading (not
        /// selectable, showing its text).
        /// </summary>
        static GameObject MixtapeButtonItem(string name, bool selectable)
        {
            GameObject item = ButtonItem(name, labelled: selectable, selectable: selectable);
            item.AddComponent<ButtonMixtapeMenuItem>()
                .Set("buttonMenuItemRef", item)
                .Set("nonLocalizedText", Text(item, "Text", ""));
            return item;
        }
    }
}
