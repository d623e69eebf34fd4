/*
 * Exercises the in-game music. Each test starts a game through FreshRun, which points
 * GAME_STREAMING_ASSETS at a new temporary folder before TestGame starts the game, so no sound
 * files of the player's are present unless a test writes some. Tests then drive input lines
 * through TestGame.Run and read the live playlist through Player and Songs, which look up the
 * scene's PlaylistController on every call. Dispose clears the variable after each test so it does
 * not reach games started by other classes.
 */
using System;
using System.IO;
using System.Linq;
using DarkTonic.MasterAudio;
using Host;
using Skatebirb.Managers;
using Skatebirb.Util;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MusicTests : IDisposable
    {
        /// <summary>
        /// First of the game's own tracks in playlist order; it heads both expected track lists.
        /// </summary>
        const string TitleTrack = "Game OST - Title Theme";
        /// <summary>
        /// Last entry of the full mixtape; the first test switches it off through the mixtape page
        /// and expects it to stay gone after a restart.
        /// </summary>
        const string SwitchedOff = "Holy WOW - Rail Slide";

        /// <summary>
        /// Submit, cancel, four rows down and submit, with waits between so each window is shown
        /// before the next input arrives.
        /// </summary>
        static readonly string[] OpenMixtape =
        {
            "press UISubmit", "wait 2", "press UICancel", "wait 1",
            "axis UIVertical -1", "axis UIVertical -1", "axis UIVertical -1", "axis UIVertical -1", "press UISubmit", "wait 1",
        };

        /// <summary>
        /// Looked up on each access rather than kept, so it follows the scene of whichever TestGame
        /// is running.
        /// </summary>
        static PlaylistController Player => UnityEngine.Object.FindObjectOfType<PlaylistController>();

        static string[] Songs()
        {
            // Clip names in the playlist's stored order; tests compare them with exact arrays, so
            // the order matters.
            return Player.CurrentPlaylist.MusicSettings.Select(song => song.clip.name).ToArray();
        }

        /// <summary>
        /// Starts the game with its own StreamingAssets folder (empty unless given).
        /// </summary>
        static TestGame FreshRun(string dataPath = null, string streamingAssets = null)
        {
            streamingAssets = streamingAssets ?? Path.Combine(Path.GetTempPath(), "game-tests-music-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(streamingAssets);
            // Set before the TestGame constructor starts the game, so the start sees this folder.
            Environment.SetEnvironmentVariable("GAME_STREAMING_ASSETS", streamingAssets);
            return new TestGame(dataPath);
        }

        public void Dispose()
        {
            // Runs after every test in this class; other classes start TestGame directly and
            // should not inherit the last folder.
            Environment.SetEnvironmentVariable("GAME_STREAMING_ASSETS", null);
        }

        [Fact]
        public void MixtapePlaysTheEnabledTracksSkipsAndDropsATrackSwitchedOff()
        {
            using (TestGame game = FreshRun())
            {
                game.Run("wait 1");
                string first = Player.CurrentPlaylistClip.name;
                Assert.Contains(first, Songs());
                // On a fresh data folder all six tracks are enabled, in this order.
                Assert.Equal(new[]
                {
                    TitleTrack, "Game OST - Credits Roll", "Game OST - Mission Groove",
                    "We Are The Union - Push Off", "Illicit Nature - Kickflip Sky", SwitchedOff,
                }, Songs());

                // The short wait lets the controller change clips; the state check shows that
                // skipping keeps the playlist playing.
                game.Run("press UINextTrack", "wait 0.1");
                Assert.NotEqual(first, Player.CurrentPlaylistClip.name);
                Assert.Equal(PlaylistController.PlaylistStates.Playing, Player.PlaylistState);

                game.Run(OpenMixtape);
                // Six more steps down from the mixtape's first row reach the sixth track, which
                // the screen prints as selected and switched on.
                game.Run("axis UIVertical -1", "axis UIVertical -1", "axis UIVertical -1", "axis UIVertical -1", "axis UIVertical -1", "axis UIVertical -1");
                Assert.Contains("> Rail Slide [x]", game.Run("screen"));
                // Submitting switches it off; the playlist is rebuilt without it, 6 minus 1 leaves
                // 5, and the mixtape keeps playing.
                game.Run("press UISubmit", "wait 0.1");
                Assert.DoesNotContain(SwitchedOff, Songs());
                Assert.Equal(5, Songs().Length);
                Assert.True(SoundManager.MixtapePlaylist.IsOurPlaylistPlaying());

                // Backs out of the mixtape and the title menu, then waits 16 seconds so the
                // pending save is written before the second run reads it.
                game.Run("press UICancel", "wait 1", "press UICancel", "wait 16");
                // Same data folder, new streaming folder: the switched-off state comes only from
                // the saved data.
                using (TestGame again = FreshRun(game.DataPath))
                {
                    again.Run("wait 1");
                    Assert.DoesNotContain(SwitchedOff, Songs());
                    Assert.False(UnlocksManager.IsMusicEnabled(SwitchedOff));
                }
            }
        }

        [Fact]
        public void LockedTracksStayOutAndDisableAllLeavesOnlyTheGamesOwn()
        {
            using (TestGame game = FreshRun())
            {
                game.Run("wait 1");
                // A locked track never enters the playlist.
                Assert.DoesNotContain("Grave Danger - Rooftop Run", Songs());

                // The flag true is followed by a short wait, after which the playlist holds only
                // the game's three own tracks.
                UnlocksManager.DisableAll3rdPartyMusic(true);
                game.Run("wait 0.1");
                Assert.Equal(new[] { TitleTrack, "Game OST - Credits Roll", "Game OST - Mission Groove" }, Songs());

                UnlocksManager.ClearDisabledMusic(true);
                game.Run("wait 0.1");
                Assert.Contains(SwitchedOff, Songs());

                // With every track off the playlist falls back to its empty-playlist tape.
                UnlocksManager.DisableAll3rdPartyMusic(false);
                // Switches off each track of both the main and the mission lists, so no enabled
                // track remains.
                foreach (AudioClip own in SoundManager.MixtapePlaylist.tracks_SkateBIRD.Concat(SoundManager.MixtapePlaylist.tracks_SkateBIRD_Missions))
                {
                    UnlocksManager.DisableMusic(own.name, true);
                }
                // Rebuilt explicitly here because the calls above pass false and true in a mix;
                // afterwards the playlist holds only its fallback tape.
                SoundManager.MixtapePlaylist.RebuildPlaylist();
                game.Run("wait 0.1");
                Assert.Equal(new[] { "Empty Tape" }, Songs());
            }
        }

        [Fact]
        public void VolumeOptionsReachTheMixerInDecibelsAndSilenceStopsTheMusic()
        {
            using (TestGame game = FreshRun())
            {
                game.Run("wait 1");
                // A linear 0.5 is expected as about -6.02 dB, which is 20·log10(0.5), and 0 as -60
                // dB rather than minus infinity; the untouched UI volume stays at 0 dB.
                OptionsManager.MusicVolume = 0.5f;
                OptionsManager.MasterVolume = 0f;
                game.Run("wait 0.1");
                Scenes.MainMixer.GetFloat("Music Volume", out float music);
                Scenes.MainMixer.GetFloat("Master Volume", out float master);
                Scenes.MainMixer.GetFloat("UI Volume", out float ui);
                // The third argument is the number of decimal places compared: two here, three for
                // the others.
                Assert.Equal(-6.02f, music, 2);
                Assert.Equal(-60f, master, 3);
                Assert.Equal(0f, ui, 3);

                // A music volume of zero stops the playlist instead of only muting it, and a
                // nonzero value starts it again.
                OptionsManager.MusicVolume = 0f;
                game.Run("wait 0.1");
                Assert.Equal(PlaylistController.PlaylistStates.Stopped, Player.PlaylistState);

                OptionsManager.MusicVolume = 0.8f;
                game.Run("wait 0.1");
                Assert.Equal(PlaylistController.PlaylistStates.Playing, Player.PlaylistState);
            }
        }

        [Fact]
        public void TrackNamesSplitIntoArtistAndSong()
        {
            using (TestGame game = FreshRun())
            {
                game.Run("wait 1");
                // Splits on " - " and keeps only the first two parts, so "Live" is dropped; with
                // no separator the artist is null, and an empty name gives null for both.
                SoundManager.SplitTrackName("Band - Tune - Live", out string artist, out string track);
                Assert.Equal(("Band", "Tune"), (artist, track));
                SoundManager.SplitTrackName("Tune", out artist, out track);
                Assert.Equal((null, "Tune"), (artist, track));
                SoundManager.SplitTrackName("", out artist, out track);
                Assert.Equal((null, null), (artist, track));

                // The mixtape's own splitter agrees on separated names, but without a separator it
                // gives an empty artist rather than null.
                SoundManager.MixtapePlaylist.SplitArtistAndSong("Band - Tune - Live", out artist, out track);
                Assert.Equal(("Band", "Tune"), (artist, track));
                SoundManager.MixtapePlaylist.SplitArtistAndSong("my tune.ogg", out artist, out track);
                Assert.Equal(("", "my tune.ogg"), (artist, track));
            }
        }

        [Fact]
        public void ThePlayersOwnSoundFilesJoinThePlaylist()
        {
            // Written before the start. Eight songs means the six built-in tracks plus both sound
            // files: the upper-case .WAV counts and notes.txt does not, even though three bytes
            // are no real audio.
            string folder = Path.Combine(Path.GetTempPath(), "game-tests-music-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "My Band - Tune.ogg"), new byte[] { 1, 2, 3 });
            File.WriteAllBytes(Path.Combine(folder, "Other - Song.WAV"), new byte[] { 1, 2, 3 });
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "not music");
            using (TestGame game = FreshRun(null, folder))
            {
                game.Run("wait 1");
                string[] songs = Songs();
                Assert.Contains("My Band - Tune.ogg", songs);
                Assert.Contains("Other - Song.WAV", songs);
                Assert.Equal(8, songs.Length);

                // a rebuild, as switching a track in the mixtape does, keeps them
                SoundManager.MixtapePlaylist.RebuildPlaylist();
                game.Run("wait 0.1");
                // Same names in the same order after the rebuild.
                Assert.Equal(songs, Songs());

                SoundManager.MixtapePlaylist.SplitArtistAndSong("Other - Song.WAV", out string artist, out string song);
                // The extension stays in the song part.
                Assert.Equal(("Other", "Song.WAV"), (artist, song));
            }
        }

        [Fact]
        public void MissionMusicTakesOverWhileKeptAndHandsBackToTheMixtape()
        {
            using (TestGame game = FreshRun())
            {
                game.Run("wait 1");
                // Asking for a name that is not a mission track leaves the mixtape playing.
                SoundManager.MissionMusicPlaylist.Play("Nobody Knows This One");
                Assert.True(SoundManager.MixtapePlaylist.IsOurPlaylistPlaying());

                var cutscene = new GameObject("Mission Cutscene");
                // Components are added while the object is inactive, so PlayMissionMusicOnEnable
                // reacts only when the object is switched on, after its musicName has been set.
                cutscene.SetActive(false);
                cutscene.AddComponent<KeepMissionMusicPlaying>();
                cutscene.AddComponent<PlayMissionMusicOnEnable>().Set("musicName", Scenes.MissionMusicName);
                cutscene.SetActive(true);
                game.Run("wait 1");
                // The mission list takes over with the single mission track, looping, while the
                // object carrying KeepMissionMusicPlaying stays active.
                Assert.True(SoundManager.MissionMusicPlaylist.IsOurPlaylistPlaying());
                Assert.False(SoundManager.MixtapePlaylist.IsOurPlaylistPlaying());
                Assert.Equal(new[] { "Game OST - Mission Groove" }, Songs());
                Assert.True(Player.CurrentSong.isLoop);

                // Switching the object off hands playback back to the mixtape.
                cutscene.SetActive(false);
                game.Run("wait 0.1");
                Assert.False(SoundManager.MissionMusicPlaylist.IsOurPlaylistPlaying());
                Assert.True(SoundManager.MixtapePlaylist.IsOurPlaylistPlaying());
            }
        }

        [Fact]
        public void TheConsoleSwitchesTheMusicObjectOff()
        {
            using (TestGame game = FreshRun())
            {
                game.Run("wait 1");
                // The console command deactivates the mixtape object itself, and its controller
                // then reports Stopped.
                game.Run("console System.EnableMusic false", "wait 0.1");
                Assert.False(SoundManager.MixtapePlaylist.gameObject.activeSelf);
                Assert.Equal(PlaylistController.PlaylistStates.Stopped, SoundManager.MixtapePlaylist.GetComponent<PlaylistController>().PlaylistState);
                Assert.False(SoundManager.MixtapePlaylist.IsOurPlaylistPlaying());
            }
        }
    }
}
