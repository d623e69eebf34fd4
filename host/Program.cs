// The host example: does the engine's part for the game's scripts on the engine stand-in. It starts
// the game at the title screen, then reads standard input a line at a time as the player's devices
// and screen (see README.md), running frames at 60 per second of game time between lines.
using System;
using UnityEngine.StandIn;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            GameStart.Start();
            var lines = new LineRunner(Console.Out);
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!lines.Run(line))
                {
                    break;
                }
            }
            return 0;
        }
    }
}
