// Stand-in for UnityEngine.Debug: the log goes to the console and to Application.logMessageReceived
// listeners, as in the player; the last lines are kept for the host to print (Debug.lines).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static int maxLines = 2000;
        private static readonly List<string> _lines = new List<string>();

        /// <summary>
        /// Fixed to true here, unlike Unity, where it is false in a non-development player.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static bool echoToConsole = true;

        // the last lines written, oldest first
        public static string[] lines { get { lock (_lines) return _lines.ToArray(); } }
        public static void ClearLines() { lock (_lines) _lines.Clear(); }

        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void Log(object message, Object context) { Write(LogType.Log, message, null); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, null); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message, null); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace); }
        public static void LogException(Exception e, Object context) { LogException(e); }
        public static void LogAssertion(object message) { Write(LogType.Assert, message, null); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        /// <summary>
        /// Does nothing here; Unity pauses the editor.
        /// </summary>
        public static void Break() { }

        private static void Write(LogType type, object message, string stack)
        {
            string text = message == null ? "Null" : message.ToString();
            string line = type == LogType.Log ? text : "[" + type + "] " + text;
            if (type == LogType.Exception && stack != null) line += "\n" + stack;
            lock (_lines)
            {
                _lines.Add(line);
                if (_lines.Count > maxLines) _lines.RemoveRange(0, _lines.Count - maxLines);
            }
            if (echoToConsole) Console.WriteLine(stack == null || type == LogType.Exception ? line : line + "\n" + stack);
            Application.RaiseLog(text, stack ?? "", type);
        }
    }
}
