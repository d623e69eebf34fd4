/*
 * Each test starts the game in the bedroom level and drives it with scripted host commands: waits,
 * button presses and holds, axis values, console lines and a screen dump. It then reads the board,
 * combo history and score state through the game's static accessors. The `using` blocks dispose
 * each game when the test ends. Combos are checked in two places: as trick and gap names in
 * history order, and as points, first in the running combo score and then in the session total
 * once the combo banks.
 */
using System.Linq;
using Host;
using Skatebirb;
using Skatebirb.Gameplay;
using Skatebirb.Managers;
using Skatebirb.SkateControl;
using Skatebirb.Util;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SkateTests
    {
        /// <summary>
        /// The game started the host's way, with the level loaded through the console and the
        /// first-time options popup already seen.
        /// </summary>
        static TestGame InLevel()
        {
            // The first-time options flag is set before any frame runs, so the popup never opens
            // over the level.
            var game = new TestGame();
            OptionsManager.HasShownFirstOptions = true;
            game.Run("wait 1", "console LoadLevel bedroom_1", "wait 3");
            return game;
        }

        /// <summary>
        /// Read anew on each use, so it always returns the board of the level currently loaded.
        /// </summary>
        static ISkateboardGateway Board => ImportantStuff.PlayerSkateboard;

        static string[] ComboNames()
        {
            // An entry with a trick gives the trick's name; any other entry gives its gap's name.
            return Board.Combo.CurComboHistory
                .Select(e => e.theTrick != null ? e.theTrick.Name : e.theGap.gapName).ToArray();
        }

        [Fact]
        public void AnOllieAndAFlipScoreAComboThatBanksAfterLanding()
        {
            using (var game = InLevel())
            {
                Assert.Equal("bedroom 1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                // Two seconds of pushing carries the board over the rug, which is why the rug gap
                // comes before the ollie.
                game.Run("hold Pushing 2", "wait 1.5", "press Ollie", "wait 0.2");
                Assert.True(Board.IsOnAir);
                Assert.Equal(new[] { "Rug Gap", "Ollie" }, ComboNames());
                Assert.Equal(250 + 50 * 2, ScoreControl.CurComboScore);

                game.Run("press Flip", "wait 1");
                Assert.False(Board.IsOnAir);
                Assert.False(Board.RiderBailed);
                Assert.Equal(new[] { "Rug Gap", "Ollie", "Kickflip" }, ComboNames());
                Assert.Equal(3, ScoreControl.CurComboMult);
                // The combo is still open right after landing, so nothing has been added to the
                // session yet.
                Assert.Equal(0, ScoreControl.ScoreSessionAccum);

                game.Run("wait 3");
                Assert.Equal(250 + 100 + 300, ScoreControl.ScoreSessionAccum);
                Assert.Equal(0, ScoreControl.CurComboScore);
                // The banked total must also appear in the screen dump.
                Assert.Contains("650", game.Run("screen"));
            }
        }

        [Fact]
        public void ARepeatedTrickScoresLessAndTheComboWaitsForTheGround()
        {
            using (var game = InLevel())
            {
                game.Run("press Ollie", "wait 1", "press Ollie", "wait 0.3");
                // the second ollie is worth 1 - 0.147 of the first, times the multiplier 2
                Assert.Equal(50 + 42 * 2, ScoreControl.CurComboScore);
                game.Run("wait 2");
                Assert.False(Board.IsOnAir);
                Assert.Equal(0, ScoreControl.ScoreSessionAccum);

                game.Run("wait 1.5");
                // The 134 banked here is the combo score checked above, now moved into the session
                // total and recorded as the latest combo.
                Assert.Equal(134, ScoreControl.ScoreSessionAccum);
                Assert.Equal(134, ScoreControl.ScoreLatestCombo);

                // a new combo starts undecayed, and clearing the scores empties everything (the
                // console is shut in the level: the tests run without -devconsole)
                game.Run("press Ollie", "wait 0.3");
                Assert.Equal(50, ScoreControl.CurComboScore);
                // The console refuses the line, so the scores are cleared by calling the method
                // directly.
                Assert.Equal("(the console did not take the line)\n", game.Run("console Score.ClearScores"));
                ScoreControl.ClearScores();
                Assert.Equal(0, ScoreControl.CurComboScore);
                Assert.Equal(0, ScoreControl.ScoreSessionAccum);
                Assert.Empty(Board.Combo.CurComboHistory);
            }
        }

        [Fact]
        public void AHeldManualScoresAtItsOwnPlaceInTheComboUndecayed()
        {
            using (var game = InLevel())
            {
                // a down-up flick starts a manual; the rug gap then follows it in the combo
                game.Run("hold Pushing 1", "axis Pushing -1 0.1", "axis Pushing 1 0.1", "wait 1");
                Assert.True(Board.Trick.IsPlayingManual());
                Assert.Equal(new[] { "Manual", "Rug Gap" }, ComboNames());
                // The held time is read after the wait, so the expected score uses the manual's
                // time as it stands at that point; the cast truncates it.
                float held = Board.Combo.CurComboHistory.First.Value.heldTime;
                Assert.Equal(250 * 2 + (int)(100 * held), ScoreControl.CurComboScore);
            }
        }

        [Fact]
        public void GapGatesCountOnlyWhatTheirRulesAsk()
        {
            using (var game = InLevel())
            {
                // the level's kickflip gate (its gap ends where the flip lands) and a grind gate of the rail
                Vector3 flipGate = Object.FindObjectOfType<TrickGapGate>().transform.position;
                Vector3 grindGate = Object.FindObjectOfType<TrickCategoryGapGate>().transform.position;

                // rolling into either gate with no trick, or an ollie in the flip gate: nothing
                Board.Teleport(new Vector3(flipGate.x, 0f, flipGate.z - 1.5f), Quaternion.identity);
                game.Run("axis Pushing 1 0.6", "wait 0.5", "press Ollie", "wait 1.5");
                Board.Teleport(new Vector3(grindGate.x, 0f, grindGate.z - 1.5f), Quaternion.identity);
                game.Run("axis Pushing 1 0.6", "wait 1");
                // Both gaps are checked after both runs, so a gap counted in either run fails the
                // test.
                Assert.DoesNotContain(Scenes.FlipGap, ComboNames());
                Assert.DoesNotContain(Scenes.RailGap, ComboNames());

                // a kickflip inside the flip gate counts (once it lands past the gap)
                Board.Teleport(new Vector3(flipGate.x, 0f, flipGate.z - 1.5f), Quaternion.identity);
                game.Run("wait 0.5", "axis Pushing 1 0.3", "press Ollie", "wait 0.15", "press Flip", "wait 1");
                Assert.Contains(Scenes.FlipGap, ComboNames());
            }
        }

        [Fact]
        public void AGrindNeedsTheRailWithinReach()
        {
            using (var game = InLevel())
            {
                ITrickableElementsGateway elements = ImportantStuff.TrickableElements;
                // From the board's position at load, a rail is within reach.
                Assert.NotNull(elements.GetNearestGrindable(Board));

                // too far to the side, or a step above the rail: nothing to grind
                Board.Teleport(new Vector3(2f, 0f, 0f), Quaternion.identity);
                Assert.Null(elements.GetNearestGrindable(Board));
                game.Run("axis Pushing 1 0.4", "press Grind");
                Assert.False(Board.Trick.IsPlayingGrind());
                Board.Teleport(new Vector3(0f, 0.6f, 1f), Quaternion.identity);
                // A rail 0.6 above the board is out of reach, just as the sideways offset of 2
                // was.
                Assert.Null(elements.GetNearestGrindable(Board));

                Board.Teleport(Vector3.zero, Quaternion.identity);
                game.Run("axis Pushing 1 0.3", "press Grind");
                Assert.True(Board.Trick.IsPlayingGrind());
                Assert.Equal(new[] { "50-50 Grind" }, ComboNames());
                game.Run("wait 0.1");
                Assert.True(Board.Trick.IsPlayingGrind());
                // Partway through the grind, the board's x must sit within 0.05 of 0.5.
                Assert.InRange(Board.RigidBody.position.x, 0.45f, 0.55f);

                game.Run("wait 1.5");
                Assert.False(Board.Trick.IsPlayingGrind());
                // After 1.5 more seconds the grind has ended and left points in the open combo.
                Assert.True(ScoreControl.CurComboScore > 0);
            }
        }

        [Fact]
        public void ABailClearsTheComboAndOllieGetsUpASecondLater()
        {
            using (var game = InLevel())
            {
                // -1 shows whether the event fired; after the bail it must carry the 50 points
                // that were lost.
                int lost = -1;
                ScoreControl.singleton.OnComboBroken += points => lost = points;
                game.Run("press Ollie", "wait 0.2");
                Assert.Equal(50, ScoreControl.CurComboScore);
                game.Run("press Bail");
                Assert.True(Board.RiderBailed);
                Assert.Equal(0, ScoreControl.CurComboScore);
                Assert.Equal(50, lost);
                Assert.Empty(Board.Combo.CurComboHistory);

                // An ollie 0.3 seconds after the bail does not get the rider up; one pressed after
                // another second does.
                game.Run("wait 0.3", "press Ollie");
                Assert.True(Board.RiderBailed);
                game.Run("wait 1", "press Ollie", "wait 1");
                Assert.False(Board.RiderBailed);
                // The bailed combo never reaches the session total.
                Assert.Equal(0, ScoreControl.ScoreSessionAccum);
            }
        }

        [Fact]
        public void ResetGoesToTheSavedPointOrElseTheNearestResetPoint()
        {
            using (var game = InLevel())
            {
                Board.Teleport(Scenes.DeskResetPoint + new Vector3(0.5f, 0f, 1f), Quaternion.identity);
                game.Run("wait 0.5", "press Reset", "wait 1");
                // The board is placed half a unit to the side and one unit forward of the desk
                // point; with no saved point, reset must return it within 0.05 of that point.
                Assert.Equal(Scenes.DeskResetPoint, Board.RigidBody.position, new Vector3Near());

                Board.Teleport(new Vector3(6f, 0f, -6f), Quaternion.identity);
                // After the point is saved, the board is pushed away for a second before reset, so
                // being back at the saved point shows that reset moved it there.
                game.Run("wait 0.5", "press SetResetPoint", "hold Pushing 1", "wait 1", "press Reset", "wait 1");
                Vector3 at = Board.RigidBody.position;
                // With precision 1, xUnit compares the values rounded to one decimal place.
                Assert.Equal(6f, at.x, 1);
                Assert.Equal(-6f, at.z, 1);
            }
        }

        [Fact]
        public void ThePauseMenuSlowsTimeUntilItCloses()
        {
            using (var game = InLevel())
            {
                game.Run("press Menu", "wait 0.5");
                Assert.True(UIManager.IsShowingPauseWindow());
                // Opening the menu drops the time scale below 0.05, and an ollie pressed while it
                // is open adds nothing to the combo.
                Assert.True(Time.timeScale < 0.05f);
                game.Run("press Ollie", "wait 0.5");
                Assert.Empty(Board.Combo.CurComboHistory);

                game.Run("press UICancel", "wait 0.5");
                Assert.False(UIManager.IsShowingPauseWindow());
                // Closing the menu with UICancel brings the time scale back to exactly 1.
                Assert.Equal(1f, Time.timeScale);
            }
        }

        class Vector3Near : System.Collections.Generic.IEqualityComparer<Vector3>
        {
            public bool Equals(Vector3 a, Vector3 b) => (a - b).magnitude < 0.05f;
            /// <summary>
            /// Every vector hashes alike, so two vectors that Equals treats as near never disagree
            /// on hash; Equals alone decides.
            /// </summary>
            public int GetHashCode(Vector3 v) => 0;
        }
    }
}
