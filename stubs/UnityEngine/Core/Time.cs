// Stand-in for the Unity engine (UnityEngine): Time, advanced only by StandIn.Engine.Frame at a fixed
// frame time (never the wall clock), scaled by timeScale for game time.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_Realtime, s_FixedTime, s_LevelLoadTime;
        static float s_DeltaTime, s_UnscaledDeltaTime, s_TimeScale = 1f, s_FixedDeltaTime = 0.02f;
        static int s_FrameCount;
        static bool s_InFixedStep;

        public static float time => s_InFixedStep ? (float)s_FixedTime : (float)s_Time;
        public static float deltaTime => s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime;
        public static float unscaledTime => (float)s_Realtime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float realtimeSinceStartup => (float)s_Realtime;
        /// <summary>
        /// In this stub this is the same value as deltaTime, with no smoothing; Unity averages it
        /// over recent frames.
        /// </summary>
        public static float smoothDeltaTime => s_DeltaTime;
        public static float fixedTime => (float)s_FixedTime;
        public static float fixedDeltaTime { get => s_FixedDeltaTime; set => s_FixedDeltaTime = Math.Max(0.0001f, value); }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeSinceLevelLoad => (float)(s_Time - s_LevelLoadTime);
        public static float timeScale
        {
            get => s_TimeScale;
            // This stub rejects only negative values; Unity also rejects values above 100.
            set { if (value < 0f) { Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); return; } s_TimeScale = value; }
        }
        public static int frameCount => s_FrameCount;

        internal static void Advance(float frameTime)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = frameTime;
            // This stub does not cap deltaTime at maximumDeltaTime, unlike Unity.
            s_DeltaTime = frameTime * s_TimeScale;
            s_Realtime += frameTime;
            s_Time += s_DeltaTime;
        }
        internal static void BeginFixedStep() { s_FixedTime += s_FixedDeltaTime; s_InFixedStep = true; }
        internal static void EndFixedStep() { s_InFixedStep = false; }
        internal static void LevelLoaded() { s_LevelLoadTime = s_Time; }
        internal static void Reset()
        {
            s_Time = s_Realtime = s_FixedTime = s_LevelLoadTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_FrameCount = 0;
            s_InFixedStep = false;
            maximumDeltaTime = 0.3333333f;
        }
    }
}
