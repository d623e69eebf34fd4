// Stand-in for the Unity engine (UnityEngine): plain enums the scripts name.
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0, HideAndDontSave = 61,
    }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum RenderMode { ScreenSpaceOverlay = 0 }
    public enum TextAnchor { UpperLeft = 0, UpperRight = 2 }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }
    public enum AudioType { UNKNOWN = 0, OGGVORBIS = 14, WAV = 20 }
}
