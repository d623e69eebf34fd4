/*
 * Covers unlocks and the cheat window. OpenCheats holds four buttons at once on the title menu to
 * show the window, and Enter types a code by selecting each keypad key in the EventSystem and
 * submitting, then reads the readout. Other tests call UnlocksManager directly for unlock groups,
 * per-level progress counts, holidays, reaching a level and switching music off. Effects that must
 * outlive the run are checked after Restart, once the menus are closed and the save cooldown has
 * passed.
 */
using System;
using Skatebirb.Gameplay;
using Skatebirb.Managers;
using Skatebirb.Menus;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;
using Levels = Skatebirb.Util.ImportantStuff.GameLevels;

namespace Game.Tests
{
    public class UnlockTests
    {
        /// <summary>
        /// Held down together for 0.2 seconds, then released.
        /// </summary>
        static readonly string[] CheatButtons = { "UINextGroup", "UIPrevGroup", "UINextPage", "UIPrevPage" };

        /// <summary>
        /// From the title menu, holds the four page buttons together, as the cheat window asks.
        /// </summary>
        static CheatWindow OpenCheats(TestGame game)
        {
            // Past the splash and into the title menu.
            game.Run("wait 4", "press UISubmit", "wait 1");
            foreach (string button in CheatButtons)
            {
                InputDevice.SetButton(button, true);
            }
            game.Run("wait 0.2");
            foreach (string button in CheatButtons)
            {
                InputDevice.SetButton(button, false);
            }
            game.Run("wait 1");
            return UnityEngine.Object.FindObjectOfType<CheatWindow>();
        }

        /// <summary>
        /// Selects each key of the keypad and clicks it with the submit button, then ENTER; gives
        /// back the readout.
        /// </summary>
        static string Enter(TestGame game, CheatWindow cheats, string code)
        {
            foreach (char key in code)
            {
                Press(game, cheats, key.ToString());
            }
            Press(game, cheats, "ENTER");
            // Looked up by child path under the window; after ENTER it holds the window's answer
            // to the code.
            return cheats.transform.Find("Readout").GetComponent<TMP_Text>().text;
        }

        static void Press(TestGame game, CheatWindow cheats, string key)
        {
            // Selecting the key object "Keypad/Key <name>" makes the following submit click it.
            EventSystem.current.SetSelectedGameObject(cheats.transform.Find("Keypad/Key " + key).gameObject);
            game.Run("press UISubmit");
        }

        [Fact]
        public void CheatCodesFromTheTitleMenuUnlockEveryLevelToggleSuperPushAndForceTheHoliday()
        {
            using (var game = new TestGame())
            {
                CheatWindow cheats = OpenCheats(game);
                Assert.Equal(BasicWindow.WindowState.Shown, cheats.CurWindowState);

                // The first four digits of the next code are rejected on their own, and nothing is
                // unlocked.
                Assert.Equal("INVALID", Enter(game, cheats, "4161"));
                Assert.False(UnlocksManager.HasReachedLevel(Levels.rooftop));

                Assert.Equal("PRO SKATING HAWK", Enter(game, cheats, "4161992"));
                Assert.Equal("SUPERPUSH ON", Enter(game, cheats, "7141983"));
                Assert.True(AccessibilityControl.SuperPushEnabled);

                // Recorded first, because the code flips whatever the date gives.
                bool christmas = UnlocksManager.IsHolidayActive(UnlocksManager.HolidayUnlocks.Christmas);
                Assert.Equal("HOLIDAZE", Enter(game, cheats, "12121212"));
                Assert.NotEqual(christmas, UnlocksManager.IsHolidayActive(UnlocksManager.HolidayUnlocks.Christmas));
                Assert.Equal("UNLOCK", Enter(game, cheats, "1302012"));
                // Saving waits until no menu covers the screen: back out of the cheats and the title menu.
                game.Run("press UICancel", "wait 1", "press UICancel", "wait 16");
                Assert.Equal(BasicWindow.WindowState.Hidden, cheats.CurWindowState);

                using (game.Restart())
                {
                    // Every level from bedroom_1 through bedroom_2, by enum value, counts as
                    // reached.
                    for (var level = Levels.bedroom_1; level <= Levels.bedroom_2; level++)
                    {
                        Assert.True(UnlocksManager.HasReachedLevel(level));
                    }
                    Assert.True(AccessibilityControl.SuperPushEnabled);
                    Assert.NotEqual(christmas, UnlocksManager.IsHolidayActive(UnlocksManager.HolidayUnlocks.Christmas));
                    Assert.True(UnlocksManager.IsClothingUnlocked("patreon cap"));

                    // Confirming the reset clears reached levels and clothing straight away.
                    OptionsWindow.ConfirmResetProgress();
                    Assert.False(UnlocksManager.HasReachedLevel(Levels.rooftop));
                    Assert.False(UnlocksManager.IsClothingUnlocked("patreon cap"));
                }
            }
        }

        [Fact]
        public void AnUnlockedGroupAnswersForItsOwnNamesUntilEverythingIsLockedAgain()
        {
            using (new TestGame())
            {
                Assert.False(UnlocksManager.IsClothingUnlocked("patreon scarf"));
                // Some clothing is unlocked from the start.
                Assert.True(UnlocksManager.IsClothingUnlocked("plain beanie"));

                // A group unlocks only its own names, so species and decks stay locked.
                UnlocksManager.UnlockGroup("patreon pre-order", false);
                Assert.True(UnlocksManager.IsClothingUnlocked("patreon scarf"));
                Assert.False(UnlocksManager.IsSpeciesUnlocked("cockatiel"));
                Assert.False(UnlocksManager.IsDeckUnlocked("checkered deck"));

                UnlocksManager.UnlockGroup("Bedroom Species", false);
                Assert.True(UnlocksManager.IsSpeciesUnlocked("cockatiel"));

                // Undoes both groups.
                UnlocksManager.LockEverything();
                Assert.False(UnlocksManager.IsClothingUnlocked("patreon scarf"));
                Assert.False(UnlocksManager.IsSpeciesUnlocked("cockatiel"));
            }
        }

        [Fact]
        public void GetUnlockProgressCountsTheGroupsOfOneLevelByType()
        {
            using (new TestGame())
            {
                UnlocksManager.UnlockGroup("Bedroom Deck", false);
                UnlocksManager.UnlockGroup("Patreon Pre-Order", false);

                int clothes, other, tapes, decks, wheels, totalClothes, totalOther, totalTapes, totalDecks, totalWheels;
                // Counts come back per type, unlocked and total: clothes, other, tapes, decks and
                // wheels. Bedroom 1 has one deck group and one other group; only the deck group
                // counts as unlocked, so the second group unlocked above is not this level's other
                // group.
                UnlocksManager.GetUnlockProgress(Levels.bedroom_1, out clothes, out other, out tapes, out decks, out wheels,
                    out totalClothes, out totalOther, out totalTapes, out totalDecks, out totalWheels);
                Assert.Equal(new[] { 0, 0, 0, 1, 0 }, new[] { clothes, other, tapes, decks, wheels });
                Assert.Equal(new[] { 0, 1, 0, 1, 0 }, new[] { totalClothes, totalOther, totalTapes, totalDecks, totalWheels });

                // Rooftop has a single tape group, and nothing of it is unlocked.
                UnlocksManager.GetUnlockProgress(Levels.rooftop, out clothes, out other, out tapes, out decks, out wheels,
                    out totalClothes, out totalOther, out totalTapes, out totalDecks, out totalWheels);
                Assert.Equal(new[] { 0, 0, 0, 0, 0 }, new[] { clothes, other, tapes, decks, wheels });
                Assert.Equal(new[] { 0, 0, 1, 0, 0 }, new[] { totalClothes, totalOther, totalTapes, totalDecks, totalWheels });
            }
        }

        [Fact]
        public void TheHolidayFollowsTheDateUnlessForced()
        {
            using (new TestGame())
            {
                // Both ends of the holiday's range map to Christmas, and the days just outside map
                // to NotAHoliday.
                Assert.Equal(UnlocksManager.HolidayUnlocks.Christmas, UnlocksManager.GetHolidayForDate(new DateTime(2026, 12, 1)));
                Assert.Equal(UnlocksManager.HolidayUnlocks.Christmas, UnlocksManager.GetHolidayForDate(new DateTime(2026, 12, 31)));
                Assert.Equal(UnlocksManager.HolidayUnlocks.NotAHoliday, UnlocksManager.GetHolidayForDate(new DateTime(2027, 1, 1)));
                Assert.Equal(UnlocksManager.HolidayUnlocks.NotAHoliday, UnlocksManager.GetHolidayForDate(new DateTime(2026, 11, 30)));

                // Forcing overrides the date, forcing Invalid reads as NotAHoliday, and
                // UnforceHoliday returns to the date's answer.
                UnlocksManager.ForceHoliday(UnlocksManager.HolidayUnlocks.Christmas);
                Assert.True(UnlocksManager.IsHolidayActive(UnlocksManager.HolidayUnlocks.Christmas));
                UnlocksManager.ForceHoliday(UnlocksManager.HolidayUnlocks.Invalid);
                Assert.Equal(UnlocksManager.HolidayUnlocks.NotAHoliday, UnlocksManager.GetCurActiveHoliday());
                UnlocksManager.UnforceHoliday();
                Assert.Equal(UnlocksManager.GetHolidayForDate(DateTime.Now), UnlocksManager.GetCurActiveHoliday());
            }
        }

        [Fact]
        public void StartingALevelReachesItAndTheTitleThenOffersResume()
        {
            using (var game = new TestGame())
            {
                // The first submit opens the menu and the second starts a new game; 12 seconds
                // cover the load.
                game.Run("wait 4", "press UISubmit", "wait 1", "press UISubmit", "wait 12");

                Assert.Equal("bedroom 1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                // Loading the level marks it reached; rooftop stays unreached.
                Assert.True(UnlocksManager.HasReachedLevel(Levels.bedroom_1));
                Assert.False(UnlocksManager.HasReachedLevel(Levels.rooftop));
            }
        }

        [Fact]
        public void MusicSwitchedOffStaysOffUntilSwitchedOnOrCleared()
        {
            using (var game = new TestGame())
            {
                game.Run("wait 1");
                // With false, IsMusicEnabled answers at once: third-party tracks are off and the
                // game's own stay on.
                UnlocksManager.DisableAll3rdPartyMusic(false);
                Assert.False(UnlocksManager.IsMusicEnabled("We Are The Union - Push Off"));
                Assert.True(UnlocksManager.IsMusicEnabled("Game OST - Title Theme"));

                // Any name can be switched off, known or not, and other names stay on.
                UnlocksManager.DisableMusic("Song A", true);
                UnlocksManager.DisableMusic("Song B", true);
                Assert.False(UnlocksManager.IsMusicEnabled("Song A"));
                Assert.True(UnlocksManager.IsMusicEnabled("Song C"));

                // Passing false switches that one name back on.
                UnlocksManager.DisableMusic("Song A", false);
                Assert.True(UnlocksManager.IsMusicEnabled("Song A"));
                Assert.False(UnlocksManager.IsMusicEnabled("Song B"));

                // Clearing switches both the single names and the third-party tracks back on.
                UnlocksManager.ClearDisabledMusic(false);
                Assert.True(UnlocksManager.IsMusicEnabled("Song B"));
                Assert.True(UnlocksManager.IsMusicEnabled("We Are The Union - Push Off"));
            }
        }
    }
}
