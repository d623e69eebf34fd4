// Stand-in for the Unity engine: namespaces the scripts only name in `using` lines, and the
// profiler (which measures nothing here). A namespace exists only if something is declared in it, so
// each holds one small internal placeholder type.
namespace UnityEngine.Rendering
{
    /// <summary>Placeholder so the namespace exists (the scripts only name it in a using line).</summary>
    internal static class RenderingNamespacePlaceholder { }
}

namespace UnityEngine.Serialization
{
    /// <summary>Placeholder so the namespace exists (the scripts only name it in a using line).</summary>
    internal static class SerializationNamespacePlaceholder { }
}

namespace UnityEngine.Video
{
    /// <summary>Placeholder so the namespace exists (the scripts only name it in a using line).</summary>
    internal static class VideoNamespacePlaceholder { }
}

namespace Unity
{
    /// <summary>Placeholder so the namespace exists (the scripts only name it in a using line).</summary>
    internal static class UnityNamespacePlaceholder { }
}

namespace UnityEngine.Profiling
{
    /// <summary>Profiler samples are accepted and measure nothing.</summary>
    public static class Profiler
    {
        public static bool enabled { get; set; }
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object targetObject) { }
        public static void EndSample() { }
        public static long GetTotalAllocatedMemoryLong() => System.GC.GetTotalMemory(false);
        public static long GetMonoUsedSizeLong() => System.GC.GetTotalMemory(false);
    }
}
