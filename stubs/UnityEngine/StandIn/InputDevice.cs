// Stand-in for the Unity engine (UnityEngine.StandIn): the player's devices, set by the host between
// frames. Down/Up compare with the state at the end of the previous frame; the loop rolls the state at
// the end of each frame. Typed text is Input.inputString for the next frame only.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class InputDevice
    {
        static readonly Dictionary<string, bool> s_Buttons = new Dictionary<string, bool>();
        static readonly HashSet<string> s_PrevButtons = new HashSet<string>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_PrevKeys = new HashSet<KeyCode>();
        static string s_PendingText = "";
        internal static string s_InputString = "";

        public static void SetButton(string action, bool down) { if (action != null) s_Buttons[action] = down; }
        public static void SetAxis(string action, float value)
        {
            if (action != null) s_Axes[action] = value < -1f ? -1f : value > 1f ? 1f : value;
        }
        /// <summary>
        /// An action that was never set reads as false here, while Unity's Input.GetButton throws
        /// an ArgumentException for a button name that is not set up in the Input Manager.
        /// </summary>
        public static bool GetButton(string action) => action != null && s_Buttons.TryGetValue(action, out var d) && d;
        public static bool GetButtonDown(string action) => GetButton(action) && !s_PrevButtons.Contains(action);
        public static bool GetButtonUp(string action) => action != null && !GetButton(action) && s_PrevButtons.Contains(action);
        public static float GetAxis(string action) => action != null && s_Axes.TryGetValue(action, out var v) ? v : 0f;

        public static void SetKey(KeyCode key, bool down) { if (down) s_Keys.Add(key); else s_Keys.Remove(key); }
        public static void Type(string text) { s_PendingText += text ?? ""; }

        internal static bool KeyDown(KeyCode k) => s_Keys.Contains(k) && !s_PrevKeys.Contains(k);

        internal static void BeginFrame()
        {
            s_InputString = s_PendingText;
            s_PendingText = "";
        }
        internal static void EndFrame()
        {
            s_PrevButtons.Clear();
            foreach (var kv in s_Buttons) if (kv.Value) s_PrevButtons.Add(kv.Key);
            s_PrevKeys.Clear();
            s_PrevKeys.UnionWith(s_Keys);
            s_InputString = "";
        }
        internal static void Reset()
        {
            s_Buttons.Clear(); s_PrevButtons.Clear(); s_Axes.Clear(); s_Keys.Clear(); s_PrevKeys.Clear();
            s_PendingText = ""; s_InputString = "";
        }
    }
}
