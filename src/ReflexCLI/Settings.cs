using UnityEngine;

namespace ReflexCLI
{
    /// <summary>
    /// Console settings: the key that opens the console (the back quote unless changed or
    /// cleared) and whether inactive objects count when a parameter names a scene object.
    /// </summary>
    public static class Settings
    {
        private static KeyCode _OpenConsoleKey = KeyCode.BackQuote;
        private static bool _HasOpenConsoleKey = true;

        public static bool IncludeInactiveObjects { get; set; }

        /// <summary>
        /// Setting a key also gives the console its key back after ClearOpenConsoleKey.
        /// </summary>
        public static KeyCode OpenConsoleKey
        {
            get { return _OpenConsoleKey; }
            set
            {
                _OpenConsoleKey = value;
                _HasOpenConsoleKey = true;
            }
        }

        public static bool HasOpenConsoleKey()
        {
            return _HasOpenConsoleKey;
        }

        /// <summary>
        /// Leaves the console without an open key, so it can no longer be opened.
        /// </summary>
        public static void ClearOpenConsoleKey()
        {
            _HasOpenConsoleKey = false;
        }

        /// <summary>
        /// Every start of the game begins with the defaults, as a fresh load of the scripts would.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void ResetToDefaults()
        {
            _OpenConsoleKey = KeyCode.BackQuote;
            _HasOpenConsoleKey = true;
            IncludeInactiveObjects = false;
        }
    }
}
