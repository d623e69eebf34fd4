// Stand-in for the Unity engine (UnityEngine): Application - data folders from environment variables,
// Quit ends the host's loop (after OnApplicationQuit and the quitting event), OpenURL only logs.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Application reads its data folders from environment variables and creates them, OpenURL only
    /// logs instead of opening the address, and isPlaying is always true; LogType here has no
    /// Assert value, which Unity's has as 1.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        public static event LogCallback logMessageReceived;

        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        /// <summary>The folder GAME_DATA_PATH names, else ~/.local/share/skategame; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "skategame");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>The folder GAME_STREAMING_ASSETS names, else a StreamingAssets folder beside the save folder; created when missing.</summary>
        public static string streamingAssetsPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("GAME_STREAMING_ASSETS");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetDirectoryName(persistentDataPath.TrimEnd('/', '\\')) ?? ".", "StreamingAssets");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        static bool s_Quitting;
        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            if (Engine.QuitRequested || s_Quitting) return;
            var w = wantsToQuit;
            if (w != null)
                foreach (Func<bool> d in w.GetInvocationList())
                    if (!d()) return;
            s_Quitting = true;
            try
            {
                foreach (var go in Engine.SceneObjects())
                    if (go.activeInHierarchy) Messages.Send(go, "OnApplicationQuit", null);
                Engine.Safe(quitting);
            }
            finally { s_Quitting = false; }
            Engine.RequestQuit();
        }
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var l = logMessageReceived;
            if (l == null) return;
            try { l(condition, stackTrace, type); } catch { }
        }
        internal static void ResetStatics()
        {
            quitting = null; wantsToQuit = null; logMessageReceived = null;
            backgroundLoadingPriority = ThreadPriority.BelowNormal;
            targetFrameRate = -1;
        }
    }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
}
