using System;
using ReflexCLI.UI;

namespace ReflexCLI.User
{
    /// <summary>
    /// The console's open state for the game's code, and the handlers told when it opens and closes.
    /// </summary>
    public static class ConsoleStatus
    {
        public static Action OnConsoleOpened;
        public static Action OnConsoleClosed;

        public static bool IsConsoleOpen()
        {
            return ReflexUIManager.IsOpen;
        }

        public static void CloseConsole()
        {
            ReflexUIManager.StaticClose();
        }

        internal static void RaiseOpened()
        {
            Action handlers = OnConsoleOpened;
            if (handlers != null)
                handlers();
        }

        internal static void RaiseClosed()
        {
            Action handlers = OnConsoleClosed;
            if (handlers != null)
                handlers();
        }
    }
}
