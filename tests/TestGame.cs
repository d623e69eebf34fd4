using System;
using System.IO;
using Host;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the game the way the host does, on its own temporary data folder, and drives it
    /// with the host's input lines.
    /// </summary>
    public sealed class TestGame : IDisposable
    {
        public readonly string DataPath;
        public readonly StringWriter Output = new StringWriter();
        private readonly LineRunner lines;

        public TestGame(string dataPath = null)
        {
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
            lines = new LineRunner(Output);
            Engine.Reset();
            GameStatics.Restore();
            GameStart.Start();
        }

        /// <summary>
        /// Runs input lines as the host reads them; gives back what they printed.
        /// </summary>
        public string Run(params string[] inputLines)
        {
            Output.GetStringBuilder().Clear();
            foreach (string line in inputLines)
            {
                lines.Run(line);
            }
            return Output.ToString();
        }

        /// <summary>
        /// Starts the game again on the same data folder, as a new run of the program would.
        /// </summary>
        public TestGame Restart()
        {
            return new TestGame(DataPath);
        }

        public void Dispose()
        {
            Engine.Reset();
        }
    }
}
