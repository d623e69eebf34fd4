/*
 * Checks the in-game command console. TestGame runs console lines and returns the printed reply,
 * while CommandRegistry and ParameterProcessor are queried directly for command names, suggestions
 * and word conversion. Replies end in a newline, and failures come back as a single line starting
 * with Error:.
 */
using System.Linq;
using ReflexCLI;
using ReflexCLI.Parameters;
using Skatebirb.Managers;
using Skatebirb.Util;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ConsoleTests
    {
        [Fact]
        public void TypedCommandsAnswerThroughTheConsole()
        {
            using (var game = new TestGame())
            {
                // The reply includes the trailing newline; the command's effect is checked
                // separately through OptionsManager.
                Assert.Equal("hello\n", game.Run("console Echo hello"));
                Assert.Equal("Birb level: 3\n", game.Run("console Options.SetBirbLevel 3"));
                Assert.Equal(3, OptionsManager.BirbLevel);
            }
        }

        [Fact]
        public void CommandNamesTakeTheClassPrefixOrNone()
        {
            using (new TestGame())
            {
                // A name is the class prefix plus the method name, or the bare method name for a
                // command with no prefix. A stray leading dot must never appear.
                var names = CommandRegistry.GetCommands().Cast<CommandDef>().Select(c => c.Name).ToList();
                Assert.Contains("Options.SetBirbLevel", names);
                Assert.Contains("Echo", names);
                Assert.Contains("LoadLevel", names);
                Assert.DoesNotContain(".Echo", names);
                // Lookup ignores case but returns the registered spelling.
                Assert.Equal("Options.SetBirbLevel", CommandRegistry.FindCommand("options.setbirblevel").Name);
            }
        }

        [Fact]
        public void MissingWordTakesTheDefaultAndBadLinesGiveOneLineErrors()
        {
            using (var game = new TestGame())
            {
                PersistenceManager.SaveInt("kept", 1, true);
                // With no argument the command still runs. It prints only an empty line and clears
                // the value that was saved with the true flag.
                Assert.Equal("\n", game.Run("console Persistence.ClearValuesForScene"));
                Assert.Equal(0, PersistenceManager.LoadInt("kept", true));
                // a missing word for a string parameter with no default reaches the command as empty
                PersistenceManager.SaveInt("kept", 1, true);
                Assert.Equal("Clearing all mission progress for current level\n", game.Run("console ResetAllMissionsForLevel"));
                Assert.Equal(0, PersistenceManager.LoadInt("kept", true));

                string unknown = game.Run("console NoSuchCommand");
                // A word that cannot become an int gives a conversion error before the command
                // runs.
                string badWord = game.Run("console Options.SetBirbLevel abc");
                Assert.StartsWith("Error:", unknown);
                Assert.StartsWith("Error:", badWord);
                // The conversion error must fit on one line.
                Assert.Single(badWord.Trim().Split('\n'));
                // 12 parses fine, so the range message is the command's own reply, not an Error:
                // line.
                Assert.Equal("Valid birb levels are 0 to 11, AAAAAAAA\n", game.Run("console Options.SetBirbLevel 12"));
            }
        }

        [Fact]
        public void TheTimescaleCommandHoldsInALevel()
        {
            using (var game = new TestGame())
            {
                OptionsManager.HasShownFirstOptions = true;
                game.Run("console LoadLevel bedroom_1", "wait 3");
                Settings.OpenConsoleKey = KeyCode.BackQuote;
                Assert.Equal("New timescale set: 0.5\n", game.Run("console Physics.SetTimescale 0.5"));
                game.Run("console Exit", "wait 1");
                // One second of play after leaving the console must not change the timescale; the
                // 3 sets the precision to three decimals.
                Assert.Equal(0.5f, Time.timeScale, 3);
            }
        }

        [Fact]
        public void EnumAndBoolWordsConvert()
        {
            // No TestGame is needed, because the processors convert words on their own.
            var levels = ParameterProcessor.GetProcessor(typeof(ImportantStuff.GameLevels));
            Assert.Equal(ImportantStuff.GameLevels.rooftop, levels.ConvertString(typeof(ImportantStuff.GameLevels), "rooftop"));
            // A numeric word converts to the enum member with that value, here 3 to office.
            Assert.Equal(ImportantStuff.GameLevels.office, levels.ConvertString(typeof(ImportantStuff.GameLevels), "3"));
            var bools = ParameterProcessor.GetProcessor(typeof(bool));
            Assert.Equal(false, bools.ConvertString(typeof(bool), "false"));
            // Bool words match regardless of case.
            Assert.Equal(true, bools.ConvertString(typeof(bool), "True"));
        }

        [Fact]
        public void SuggestionsOfferNamesOneLevelAtATime()
        {
            using (new TestGame())
            {
                // Only the next name level is offered: Op gives just Options., not each Options
                // command. The full names appear once the typed prefix reaches them.
                var first = CommandRegistry.GetSuggestions("Op", 10).Select(s => s.Value).ToList();
                Assert.Equal(new[] { "Options." }, first);
                var second = CommandRegistry.GetSuggestions("Options.Set", 10).Select(s => s.Value).ToList();
                Assert.Contains("Options.SetBirbLevel", second);
            }
        }
    }
}
