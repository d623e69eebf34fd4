// Stand-in for the Unity engine: namespaces the scripts only name in `using` lines. A namespace
// exists only if something is declared in it, so each holds one small internal placeholder type.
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
    /// <summary>Placeholder so the namespace exists (the scripts only name it in a using line).</summary>
    internal static class ProfilingNamespacePlaceholder { }
}
