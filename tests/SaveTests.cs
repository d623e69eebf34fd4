/*
 * Checks the save layer. PersistenceManager keeps typed values in memory, writes them as JSON to
 * saved_<kind>.sav files in the game's data folder and reads them at the next start. Writes are
 * deferred: they wait out a cooldown that the start's own save begins, and they wait while a
 * window obstructs gameplay, so tests wait in game time before reading a file. The last test
 * checks the JSON reader and writer on their own.
 */
using System.IO;
using SimpleJSON;
using Skatebirb.Managers;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        static string FilePath(TestGame game, string kind)
        {
            return Path.Combine(game.DataPath, "saved_" + kind + ".sav");
        }

        /// <summary>
        /// The splash obstructs gameplay, and the start's own save begins a cooldown.
        /// </summary>
        static readonly string[] PastTheSplashAndTheFirstSave = { "wait 1", "press UISubmit", "wait 16" };

        [Fact]
        public void ValuesOfEachKindAreWrittenAndReadBackAtTheNextStart()
        {
            using (var game = new TestGame())
            {
                // Saved as "Flag" and read back as "flag", so key case does not matter.
                PersistenceManager.SaveBool("Flag", true);
                PersistenceManager.SaveInt("count", 42);
                PersistenceManager.SaveFloat("speed", 0.3f);
                // A quote, a backslash and a newline, all of which must survive the file's
                // escaping.
                PersistenceManager.SaveString("name", "Say \"hi\"\\\nback");
                // Lets the deferred write happen before Restart reads the files.
                game.Run("wait 16");

                using (game.Restart())
                {
                    Assert.True(PersistenceManager.LoadBool("flag"));
                    Assert.Equal(42, PersistenceManager.LoadInt("count"));
                    Assert.Equal(0.3f, PersistenceManager.LoadFloat("speed"));
                    Assert.Equal("Say \"hi\"\\\nback", PersistenceManager.LoadString("name"));
                }
            }
        }

        [Fact]
        public void SceneRelativeValuesAreKeptPerSceneAndClearedBySceneOrSubstring()
        {
            using (new TestGame())
            {
                // With the scene flag the key gets a "__<scene>__" prefix, the active scene by
                // default, so "score" saved on the title screen is stored as "__title
                // screen__score".
                PersistenceManager.SaveInt("score", 5, true);
                PersistenceManager.SaveInt("score", 9, true, "rooftop");
                PersistenceManager.SaveInt("highscore", 1);
                Assert.True(PersistenceManager.LoadedInts.ContainsKey("__title screen__score"));
                // Naming a scene keeps a separate value per scene.
                Assert.Equal(9, PersistenceManager.LoadInt("score", true, "rooftop"));

                // Clears only the active scene's values; a missing int reads back as 0.
                PersistenceManager.ClearValuesForScene();
                Assert.Equal(0, PersistenceManager.LoadInt("score", true));
                Assert.Equal(9, PersistenceManager.LoadInt("score", true, "rooftop"));

                // Removes every key containing the text regardless of case, scene-relative or not:
                // "SCORE" takes "highscore" and both scene scores.
                PersistenceManager.ClearValuesOfType("SCORE");
                Assert.DoesNotContain(PersistenceManager.LoadedInts.Keys, key => key.Contains("score"));
            }
        }

        [Fact]
        public void SavesWithinTheCooldownCollapseIntoOneLaterWrite()
        {
            using (var game = new TestGame())
            {
                game.Run(PastTheSplashAndTheFirstSave);
                PersistenceManager.SaveInt("first", 1);
                game.Run("wait 0.1");
                // The first save after the cooldown reaches the file within 0.1 seconds.
                Assert.Contains("first", File.ReadAllText(FilePath(game, "ints")));

                // These fall inside the cooldown that the previous write began: 10 seconds later
                // the file still lacks them, and 6 seconds after that one write holds both.
                PersistenceManager.SaveInt("second", 2);
                PersistenceManager.SaveInt("third", 3);
                game.Run("wait 10");
                Assert.DoesNotContain("second", File.ReadAllText(FilePath(game, "ints")));

                game.Run("wait 6");
                JSONNode saved = JSONNode.Parse(File.ReadAllText(FilePath(game, "ints")));
                Assert.Equal(2, (int)saved["contents"]["second"]);
                Assert.Equal(3, (int)saved["contents"]["third"]);
            }
        }

        [Fact]
        public void NoWriteWhileGameplayIsObstructed()
        {
            using (var game = new TestGame())
            {
                game.Run(PastTheSplashAndTheFirstSave);
                // An open console obstructs gameplay, so the save stays pending until the console
                // closes.
                game.Run("console Echo open");
                PersistenceManager.SaveInt("held", 1);
                game.Run("wait 1");
                Assert.DoesNotContain("held", File.ReadAllText(FilePath(game, "ints")));

                game.Run("console Exit", "wait 1");
                Assert.Contains("held", File.ReadAllText(FilePath(game, "ints")));
            }
        }

        [Fact]
        public void JsonTextRoundTripsEscapesAndNesting()
        {
            // Indexing a missing key and taking AsObject yields the nested object that the later
            // assignments fill.
            var root = new JSONObject();
            JSONObject contents = root["contents"].AsObject;
            contents["text"] = "tab\t quote\" slash\\ line\r\n unicode \u00e9\u4e2d";
            contents["number"] = 1.5f;
            contents["flag"] = false;

            // The argument 3 indents by three spaces, which the final assertion checks through the
            // newline before "contents".
            JSONNode read = JSONNode.Parse(root.ToString(3));
            Assert.Equal("tab\t quote\" slash\\ line\r\n unicode \u00e9\u4e2d", (string)read["contents"]["text"]);
            Assert.Equal(1.5f, (float)read["contents"]["number"]);
            Assert.False((bool)read["contents"]["flag"]);
            Assert.Contains("\n   \"contents\"", root.ToString(3));
        }
    }
}
