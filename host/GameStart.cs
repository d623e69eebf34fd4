using System.Globalization;
using UnityEngine.StandIn;

namespace Host
{
    /// <summary>
    /// Starts the game as the engine would: a fresh engine, the project's layers, the console's
    /// resources, the scene builders, then the boot scene with the game's start-up methods, run
    /// until it has handed on to the title screen.
    /// Tests start the game through this too.
    /// </summary>
    public static class GameStart
    {
        public static void Start()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Engine.Reset();
            Scenes.RegisterAll();
            ConsoleResources.Register();
            Engine.Boot(Scenes.Boot, typeof(Skatebirb.Util.ImportantStuff).Assembly);
            while (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != Scenes.Title)
            {
                Engine.Frame();
            }
        }
    }
}
