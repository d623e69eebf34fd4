// Stand-in for the Unity engine (UnityEngine): Debug writes to standard error with its level,
// "[Log] ...", "[Warning] ...", "[Error] ...", "[Exception] ...".
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(LogType type, string prefix, object message, string stack = "")
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine("[" + prefix + "] " + text);
            Application.RaiseLog(text, stack, type);
        }

        public static void Log(object message) => Write(LogType.Log, "Log", message);
        public static void LogWarning(object message) => Write(LogType.Warning, "Warning", message);
        public static void LogError(object message) => Write(LogType.Error, "Error", message);
        public static void LogException(Exception exception) => LogException(exception, null);
        /// <summary>
        /// The context argument is ignored in this stub; Unity uses it to link the logged message
        /// to that object in the Editor console.
        /// </summary>
        public static void LogException(Exception exception, Object context)
            => Write(LogType.Exception, "Exception", exception == null ? "null" : exception.GetType().FullName + ": " + exception.Message + Environment.NewLine + exception.StackTrace, exception?.StackTrace ?? "");
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }
}
