/*
 * Drives the title menu with input lines. OpenTitle waits out the splash and opens the menu,
 * OpenOptions goes on two rows down to the options page, and tests read the printed "screen"
 * output, where ">" marks the selected row. LoadingManager's IsLoading and TargetScene show that a
 * load has started without waiting for it to finish.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Skatebirb.Managers;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class TitleTests
    {
        /// <summary>
        /// A negative vertical axis moves the selection one row down.
        /// </summary>
        const string Down = "axis UIVertical -1";

        /// <summary>
        /// Waits out the splash and opens the title menu; New Game is selected.
        /// </summary>
        static void OpenTitle(TestGame game)
        {
            // After 3.5 seconds the splash is gone, so a single submit opens the menu; the first
            // test needs two because it submits during the splash.
            game.Run("wait 3.5", "press UISubmit", "wait 0.2");
        }

        /// <summary>
        /// From the title menu to the options page (third button), first row selected.
        /// </summary>
        static void OpenOptions(TestGame game)
        {
            OpenTitle(game);
            game.Run(Down, Down, "press UISubmit", "wait 0.2");
        }

        [Fact]
        public void SplashIsSkippedByAPressAndTheNextOpensTheTitleMenu()
        {
            // A new run of the program shows the splash once.
            typeof(UIManager).GetField("hasShownSplashWindow", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            using (var game = new TestGame())
            {
                Assert.Contains("[StudioSplashWindow]", game.Run("wait 1", "screen"));

                string skipped = game.Run("press UISubmit", "wait 1", "screen");
                Assert.DoesNotContain("[StudioSplashWindow]", skipped);
                // Skipping the splash does not open the menu yet; a second submit does.
                Assert.False(UIManager.IsShowingTitleWindow());

                string title = game.Run("press UISubmit", "wait 0.2", "screen");
                Assert.True(UIManager.IsShowingTitleWindow());
                // A fresh save offers New Game, already selected, and no Resume.
                Assert.Contains("  > menu_button_new_game", title);
                Assert.DoesNotContain("menu_button_resume_game", title);
                Assert.Contains("menu_button_quit_game", title);
            }
        }

        [Fact]
        public void OptionsChangedThroughTheirItemsAreStoredAndReadBackAfterARestart()
        {
            using (var game = new TestGame())
            {
                OpenOptions(game);
                // music volume: right to "+" and click; then down twice to the mission music toggle.
                string options = game.Run(Down, "axis UIHorizontal 1", "press UISubmit", Down, Down, "press UISubmit", "screen");
                Assert.Contains("    option_music_volume < 0.9 >", options);
                Assert.Contains("  > option_enable_mission_music [ ]", options);
                // The printed value and the stored option agree.
                Assert.Equal(0.9f, OptionsManager.MusicVolume, 3);
                Assert.False(OptionsManager.EnableMissionMusic);

                // Saves wait until no menu is open and the save cooldown has passed.
                game.Run("press UICancel", "wait 0.2", "press UICancel", "wait 15");
                using (game.Restart())
                {
                    Assert.Equal(0.9f, OptionsManager.MusicVolume, 3);
                    Assert.False(OptionsManager.EnableMissionMusic);
                }
            }
        }

        [Fact]
        public void ResetProgressAsksFirstAndOnlyConfirmingResets()
        {
            using (var game = new TestGame())
            {
                OpenOptions(game);
                // vertical sync, across to "rebind keys", down to "reset progress"
                string ask = game.Run(Down, Down, Down, Down, "axis UIHorizontal 1", Down, Down, "press UISubmit", "wait 0.2", "screen");
                Assert.Contains("[ConfirmationWindow] Confirmation", ask);
                Assert.Contains("menu_name_reset_progress", ask);

                // Cancelling the confirmation starts no load.
                game.Run("press UICancel", "wait 0.2");
                Assert.False(LoadingManager.IsLoading);

                OpenTitle(game);
                // Opens the options page again, by the same steps as OpenOptions.
                game.Run(Down, Down, "press UISubmit", "wait 0.2");
                // The final submit confirms, which starts a load back to the title scene.
                game.Run(Down, Down, Down, Down, "axis UIHorizontal 1", Down, Down, "press UISubmit", "wait 0.2", "press UISubmit");
                Assert.True(LoadingManager.IsLoading);
                Assert.Equal("title screen", LoadingManager.TargetScene);
            }
        }

        [Fact]
        public void ReachedLevelsAreUnlockedAndResumeGoesToTheFurthest()
        {
            using (var game = new TestGame())
            {
                // Awarded before the menu opens, so the title offers Resume instead of New Game.
                UnlocksManager.AwardLocalAchievement(UnlocksManager.BirbAchievements.ReachedBedroom1);
                UnlocksManager.AwardLocalAchievement(UnlocksManager.BirbAchievements.ReachedOffice);
                OpenTitle(game);
                // The second row opens the level list: reached levels show their names and three
                // others show as locked.
                string levels = game.Run(Down, "press UISubmit", "wait 0.2", "screen");
                Assert.Contains("  > level_name_bedroom 1", levels);
                Assert.Contains("    level_name_office", levels);
                Assert.Equal(3, levels.Split('\n').Count(line => line == "    level_name__LOCKED"));

                // A locked level loads nothing.
                game.Run(Down, "press UISubmit", "wait 0.2");
                Assert.False(LoadingManager.IsLoading);

                string title = game.Run("press UICancel", "wait 0.2", "screen");
                Assert.Contains("  > menu_button_resume_game", title);
                Assert.DoesNotContain("menu_button_new_game", title);
                // Resume targets the furthest level reached, office, not bedroom 1.
                game.Run("press UISubmit");
                Assert.Equal("office", LoadingManager.TargetScene);
            }
        }

        [Fact]
        public void NewGameLoadsTheLevelBehindTheLoadingSceneAndIgnoresASecondLoad()
        {
            var scenes = new List<string>();
            // Subscribed only once the title is open, so only the load's scene changes are
            // recorded.
            UnityEngine.Events.UnityAction<Scene, Scene> changed = (from, to) => scenes.Add(to.name);
            using (var game = new TestGame())
            {
                OpenTitle(game);
                SceneManager.activeSceneChanged += changed;
                try
                {
                    game.Run("press UISubmit", "wait 0.5");
                    Assert.True(LoadingManager.IsLoading);
                    Assert.True(UIManager.IsShowingFade());
                    // A second request while loading is ignored, and the target stays bedroom 1.
                    LoadingManager.LoadScene("credits");
                    Assert.Equal("bedroom 1", LoadingManager.TargetScene);

                    // The loading scene is active and shows its canvas while the level is still
                    // loading.
                    string loading = game.Run("wait 0.7", "screen");
                    Assert.Equal("loading", SceneManager.GetActiveScene().name);
                    Assert.True(LoadingManager.IsLoading);
                    Assert.Contains("[Loading Canvas]", loading);

                    game.Run("wait 2");
                    Assert.False(LoadingManager.IsLoading);
                    // The active scene changed exactly twice: first to loading, then to the level.
                    Assert.Equal(new[] { "loading", "bedroom 1" }, scenes);
                }
                finally
                {
                    // Unsubscribed in finally so that a failed assertion still removes the handler
                    // before later tests.
                    SceneManager.activeSceneChanged -= changed;
                }
            }
        }
    }
}
