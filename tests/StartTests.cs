/*
 * Writes saved_ints.sav by hand before the start, then checks that the game opens on the title
 * scene and takes the option value 7 from the stored key.
 */
using System.IO;
using Skatebirb.Managers;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void TitleSceneLoadsAndReadsTheSaveFiles()
        {
            string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-start-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            File.WriteAllText(Path.Combine(dataPath, "saved_ints.sav"), "{\"contents\": {\"__options_birb_level\": 7}}");

            using (var game = new TestGame(dataPath))
            {
                game.Run("wait 1");

                Assert.Equal("title screen", SceneManager.GetActiveScene().name);
                Assert.Equal(7, OptionsManager.BirbLevel);
            }
        }
    }
}
