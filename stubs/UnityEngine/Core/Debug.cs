// Stand-in for the Unity engine (UnityEngine): Debug writes to standard error with its level,
// "[Log] ...", "[Warning] ...", "[Error] ...", "[Exception] ..."; drawing calls do nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static bool developerConsoleVisible { get; set; }

        static void Write(LogType type, string prefix, object message, string stack = "")
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine("[" + prefix + "] " + text);
            Application.RaiseLog(text, stack, type);
        }

        public static void Log(object message) => Write(LogType.Log, "Log", message);
        public static void Log(object message, Object context) => Write(LogType.Log, "Log", message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, "Log", string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, "Log", string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, "Warning", message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, "Warning", message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, "Warning", string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, "Warning", string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, "Error", message);
        public static void LogError(object message, Object context) => Write(LogType.Error, "Error", message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, "Error", string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, "Error", string.Format(format, args));
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
            => Write(LogType.Exception, "Exception", exception == null ? "null" : exception.GetType().FullName + ": " + exception.Message + Environment.NewLine + exception.StackTrace, exception?.StackTrace ?? "");
        public static void LogAssertion(object message) => Write(LogType.Assert, "Assert", message);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assert", "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, "Assert", message); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, "Assert", message); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, "Assert", message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }
    public class UnassignedReferenceException : Exception
    {
        public UnassignedReferenceException() { }
        public UnassignedReferenceException(string message) : base(message) { }
    }
    public class MissingComponentException : Exception
    {
        public MissingComponentException() { }
        public MissingComponentException(string message) : base(message) { }
    }
}
