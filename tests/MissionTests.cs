/*
 * Plays missions through the game the way a player would: offers at givers, acceptance, the intro
 * cutscene, goals, completion, failure by timeout or from the pause menu, and retry. It also
 * checks progress saved per scene and reread by a new game on the same data path, objects and
 * giver markers that follow mission state, and the mission console commands. Each test starts from
 * InLevel, and AcceptAtGiver stands in for walking up to a giver and accepting its offer.
 */
using Host;
using PixelCrushers.DialogueSystem;
using Skatebirb.Gameplay;
using Skatebirb.Managers;
using Skatebirb.Util;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class MissionTests
    {
        const string Lesson = Scenes.OllieLesson, TapeRun = Scenes.TapeRun;

        /// <summary>
        /// The game in a level, past the first-time options, with the console key kept as
        /// -devconsole keeps it.
        /// </summary>
        static TestGame InLevel(string dataPath = null)
        {
            // A null dataPath lets TestGame choose its own. Passing an earlier game's DataPath
            // reopens that game's saved progress.
            var game = new TestGame(dataPath);
            OptionsManager.HasShownFirstOptions = true;
            game.Run("console LoadLevel bedroom_1", "wait 4");
            // Set after the level loads. Because the console then stays open after a command,
            // tests send "console Exit" after their console commands.
            ReflexCLI.Settings.OpenConsoleKey = KeyCode.BackQuote;
            return game;
        }

        /// <summary>
        /// Puts the rider between the givers and accepts the offer there.
        /// </summary>
        static void AcceptAtGiver(TestGame game)
        {
            Scenes.Board.Teleport(Scenes.GiverSpot, Quaternion.identity);
            // Waits before pressing so the offer can appear, and after so the acceptance can take
            // effect.
            game.Run("wait 0.5", "press Screm", "wait 0.5");
        }

        static GameObject Toggled(string name)
        {
            // Finds only active MissionToggled components and returns the object toggled by the
            // first one with the given name, or null if none matches.
            foreach (MissionToggled toggled in Object.FindObjectsOfType<MissionToggled>())
            {
                if (toggled.name == name)
                {
                    return toggled.ThingToToggle;
                }
            }
            return null;
        }

        /// <summary>
        /// Whether the active giver of the mission shows its story and its side-mission marker.
        /// </summary>
        static (bool, bool) Markers(string mission)
        {
            foreach (MissionGiver giver in Object.FindObjectsOfType<MissionGiver>())
            {
                if (giver.MissionName == mission)
                {
                    // The first active giver for the mission wins. The pair is story marker then
                    // side marker, and it is (false, false) when no active giver offers the
                    // mission.
                    return (giver.transform.Find("Story Marker").gameObject.activeSelf, giver.transform.Find("Side Marker").gameObject.activeSelf);
                }
            }
            return (false, false);
        }

        [Fact]
        public void GiverOffersTheLessonAndAnOllieCompletesIt()
        {
            using (var game = InLevel())
            {
                Assert.Contains("Ollie Lesson", game.Run("axis Pushing 1 0.5", "wait 0.4", "screen"));
                Assert.True(UIManager.IsShowingMissionOffer(Lesson));

                // Accepting starts the mission's cutscene. The submit press below dismisses it,
                // and only then does the lesson become the current mission.
                game.Run("press Screm", "wait 3");
                Assert.True(MissionManager.MissionCutsceneActive);
                string goals = game.Run("press UISubmit", "wait 1.5", "screen");
                Assert.Equal(Lesson, MissionManager.CurMissionName);
                Assert.False(MissionManager.MissionCutsceneActive);
                // The goal line shows an unticked box and a count of 0 of 1.
                Assert.Contains("Do a Ollie [ ]", goals);
                Assert.Contains("0 / 1", goals);

                string done = game.Run("press Ollie", "wait 2", "screen");
                Assert.False(MissionManager.MissionActive);
                Assert.Contains("Mission complete!", done);
                // Completion is stored and read back, and the next mission, the tape run, is
                // offered straight away.
                Assert.True(MissionManager.LoadMissionCompletion(Lesson));
                Assert.True(UIManager.IsShowingMissionOffer(TapeRun));
            }
        }

        [Fact]
        public void TimedMissionRunsOutAndTheRetryStartsItAgain()
        {
            using (var game = InLevel())
            {
                // Skipping the lesson makes the tape run the mission offered at the giver.
                game.Run("console SkipMission ollie_lesson", "console Exit");
                AcceptAtGiver(game);
                Assert.Equal(TapeRun, MissionManager.CurMissionName);

                // Waiting the full time limit fails the mission, and no completion is saved.
                string failed = game.Run("wait " + Scenes.TapeRunTime, "screen");
                Assert.False(MissionManager.MissionActive);
                Assert.False(MissionManager.LoadMissionCompletion(TapeRun));
                Assert.Contains("Mission failed", failed);

                game.Run("press UISubmit", "wait 1");
                Assert.Equal(TapeRun, MissionManager.CurMissionName);
                // Submitting on the failure screen restarts the run with the clock close to full,
                // within 2 s of the limit.
                Assert.InRange(MissionManager.CurMissionTimeRemaining, Scenes.TapeRunTime - 2f, Scenes.TapeRunTime);
            }
        }

        [Fact]
        public void MissionWithoutTimeLimitRunsUntilEndedFromThePauseMenu()
        {
            using (var game = InLevel())
            {
                AcceptAtGiver(game);
                // A full minute passes with the lesson still current, so it has no time limit.
                game.Run("wait 3", "press UISubmit", "wait 60");
                Assert.Equal(Lesson, MissionManager.CurMissionName);

                // Ends the mission from the pause menu by moving down one entry and then
                // confirming twice, which counts as a failure.
                string failed = game.Run("press Menu", "wait 1", "axis UIVertical -1", "wait 0.5", "press UISubmit", "wait 1",
                    "press UISubmit", "wait 2", "screen");
                Assert.False(MissionManager.MissionActive);
                Assert.False(MissionManager.LoadMissionCompletion(Lesson));
                Assert.Contains("Mission failed", failed);
            }
        }

        [Fact]
        public void InOrderGoalsWaitForTheItemsWhichAreCollectedOnContact()
        {
            using (var game = InLevel())
            {
                SkateCollectible[] items = MissionManager.GetMissionGoalDef(TapeRun, 0).collectionItems;
                // The tape run's first-goal items stay hidden until that mission is accepted.
                Assert.All(items, item => Assert.False(item.gameObject.activeSelf));
                game.Run("console SkipMission ollie_lesson", "console Exit");
                AcceptAtGiver(game);
                Assert.All(items, item => Assert.True(item.gameObject.activeSelf));
                Assert.True(Scenes.Board.Rider.transform.Find("Objective Arrow").gameObject.activeSelf);
                // The dialogue variable holds the item count as text, "3" for the three items.
                Assert.Equal("3", DialogueLua.GetVariable("target_amount1").asString);

                Scenes.Board.Teleport(Scenes.DropSpot, Quaternion.identity);
                game.Run("wait 0.5");
                // Reaching the drop spot first does not complete goal 1, because goal 0 must be
                // done before it.
                Assert.False(MissionManager.IsMissionGoalCompleted(TapeRun, 1));

                // Goal 0 stays incomplete until the last of the three items has been touched; each
                // item is collected on contact.
                foreach (Vector3 spot in new[] { Scenes.TapeSpot, Scenes.CaseSpot, Scenes.StickerSpot })
                {
                    Assert.False(MissionManager.IsMissionGoalCompleted(TapeRun, 0));
                    Scenes.Board.Teleport(spot, Quaternion.identity);
                    game.Run("wait 0.5");
                }
                Assert.All(items, item => Assert.True(item.HasBeenCollected()));
                Assert.True(MissionManager.IsMissionGoalCompleted(TapeRun, 0));

                Scenes.Board.Teleport(Scenes.DropSpot, Quaternion.identity);
                game.Run("wait 1.5");
                Assert.False(MissionManager.MissionActive);
                Assert.True(MissionManager.LoadMissionCompletion(TapeRun));
                // Finishing the run hides the items again.
                Assert.All(items, item => Assert.False(item.gameObject.activeSelf));
            }
        }

        [Fact]
        public void ProgressIsSavedPerSceneAndReadBackForLevelSelect()
        {
            string dataPath;
            using (var game = InLevel())
            {
                dataPath = game.DataPath;
                game.Run("console SkipMission ollie_lesson", "console Exit", "wait 16");
                MissionManager.GetLevelProgress(ImportantStuff.GameLevels.bedroom_1, out bool story, out int finished, out int total);
                // The bedroom reports its story mission done, with one of two missions finished.
                // The rooftop, with no missions shown here, reports false, 0 and 0.
                Assert.Equal((true, 1, 2), (story, finished, total));
                MissionManager.GetLevelProgress(ImportantStuff.GameLevels.rooftop, out story, out finished, out total);
                Assert.Equal((false, 0, 0), (story, finished, total));

                game.Run("console LoadLevel rooftop", "wait 5");
                Assert.Equal("rooftop", SceneManager.GetActiveScene().name);
                // With no scene name given, the lookup uses the active scene, so the lesson is
                // found only by naming "bedroom 1".
                Assert.False(MissionManager.LoadMissionCompletion(Lesson));
                Assert.True(MissionManager.LoadMissionCompletion(Lesson, "bedroom 1"));
            }
            // A fresh game on the same data path reads the same bedroom progress back from disk.
            using (var again = new TestGame(dataPath))
            {
                again.Run("wait 1");
                MissionManager.GetLevelProgress(ImportantStuff.GameLevels.bedroom_1, out bool story, out int finished, out int total);
                Assert.Equal((true, 1, 2), (story, finished, total));
            }
        }

        [Fact]
        public void MissionToggledObjectsAndGiverMarkersFollowTheMissionState()
        {
            using (var game = InLevel())
            {
                GameObject cones = Toggled("Lesson Cones"), shelf = Toggled("Tape Shelf");
                Assert.False(cones.activeSelf);
                Assert.False(shelf.activeSelf);
                // At first the lesson giver shows only its story marker.
                Assert.Equal((true, false), Markers(Lesson));

                AcceptAtGiver(game);
                Assert.True(MissionManager.MissionCutsceneActive);
                // Accepting does not show the cones yet. They appear once the cutscene is
                // dismissed and disappear when the lesson is complete.
                Assert.False(cones.activeSelf);
                game.Run("wait 3", "press UISubmit", "wait 1.5");
                Assert.True(cones.activeSelf);
                game.Run("press Ollie", "wait 2");
                Assert.True(MissionManager.LoadMissionCompletion(Lesson));
                Assert.False(cones.activeSelf);
                // After the lesson, the tape run giver shows only its side marker.
                Assert.Equal((false, true), Markers(TapeRun));

                game.Run("console SkipMission tape_run");
                // The shelf follows the tape run's completion both ways: skipping shows it and
                // resetting hides it.
                Assert.True(shelf.activeSelf);
                game.Run("console ResetMission tape_run");
                Assert.False(shelf.activeSelf);
            }
        }

        [Fact]
        public void ConsoleCommandsSkipResetAndLoadByName()
        {
            using (var game = InLevel())
            {
                game.Run("console SkipNextMission");
                // Here SkipNextMission leaves the lesson incomplete. After the lesson is skipped
                // by name, the same command completes the tape run.
                Assert.False(MissionManager.LoadMissionCompletion(Lesson));
                Assert.Equal("No mission found under 'no such mission', call is ignored.\n", game.Run("console SkipMission no_such_mission"));
                // Underscores in the argument become spaces in the mission name, and an unknown
                // name is reported and ignored.
                Assert.Equal("Skipping mission 'ollie lesson'\n", game.Run("console SkipMission ollie_lesson"));
                game.Run("console SkipNextMission");
                Assert.True(MissionManager.LoadMissionCompletion(TapeRun));
                Assert.Equal("Resetting mission 'ollie lesson'\n", game.Run("console ResetMission ollie_lesson"));
                Assert.False(MissionManager.LoadMissionCompletion(Lesson));
                game.Run("console ResetAllMissionsForLevel bedroom_1");
                Assert.False(MissionManager.LoadMissionCompletion(TapeRun));

                // An unknown level prints the usage text. A known one reports the scene it loads,
                // which is the active scene 5 s later.
                Assert.StartsWith("Usage: LoadLevel <level_name>", game.Run("console LoadLevel nowhere"));
                Assert.Equal("Loading scene: rooftop\n", game.Run("console LoadLevel rooftop"));
                game.Run("wait 5");
                Assert.Equal("rooftop", SceneManager.GetActiveScene().name);
            }
        }
    }
}
