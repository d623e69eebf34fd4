// Stand-in for the Unity engine (UnityEngine): Screen, Resolution, QualitySettings and Cursor keep
// what is set on them and hand it back; nothing is drawn.

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        /// <summary>
        /// This stub always reports these four fixed resolutions; Unity lists the modes the
        /// connected display actually supports.
        /// </summary>
        static readonly Resolution[] s_Resolutions =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 2560, height = 1440, refreshRate = 60 },
        };
        static int s_Width, s_Height, s_Refresh;
        static bool s_FullScreen;
        static Screen() { Reset(); }

        public static int width => s_Width;
        public static int height => s_Height;
        public static Resolution[] resolutions => (Resolution[])s_Resolutions.Clone();
        public static Resolution currentResolution => new Resolution { width = s_Width, height = s_Height, refreshRate = s_Refresh };
        public static bool fullScreen
        {
            get => s_FullScreen;
            set { s_FullScreen = value; }
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            s_Width = width; s_Height = height;
            if (preferredRefreshRate > 0) s_Refresh = preferredRefreshRate;
            fullScreen = fullscreen;
        }
        internal static void Reset()
        {
            s_Width = 1920; s_Height = 1080; s_Refresh = 60; s_FullScreen = true;
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// These four names are fixed in this stub; Unity reads its quality levels from the
        /// project's Quality settings.
        /// </summary>
        static readonly string[] s_Names = { "Low", "Medium", "High", "Ultra" };
        static int s_Level = 2;
        public static string[] names => (string[])s_Names.Clone();
        public static int GetQualityLevel() => s_Level;
        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (index < 0 || index >= s_Names.Length) { Debug.LogWarning("SetQualityLevel: no quality level " + index); return; }
            s_Level = index;
        }
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static float shadowDistance { get; set; } = 150f;
        public static float lodBias { get; set; } = 1f;
        public static int masterTextureLimit { get; set; }
        internal static void Reset() { s_Level = 2; vSyncCount = 1; antiAliasing = 0; shadowDistance = 150f; lodBias = 1f; masterTextureLimit = 0; }
    }

    public enum CursorLockMode { None = 0, Locked = 1 }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;
    }
}
