// Stand-in for UnityEngine.Debug: as a Unity player does, plain messages go to the player's log, EngineLoop.DataPath/Player.log,
// not to the screen (the player program's standard output); warnings, errors and exceptions go to stderr. Drawing does nothing.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool Quiet;

        public static void Log(object message)
        {
            if (Quiet) return;
            Directory.CreateDirectory(EngineLoop.DataPath);
            File.AppendAllText(Path.Combine(EngineLoop.DataPath, "Player.log"), message + Environment.NewLine);
        }

        /// <summary>
        /// The context object is dropped; Unity's Editor uses it to highlight that object when the
        /// message is selected.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }

        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }

        public static void LogWarning(object message) { if (!Quiet) Console.Error.WriteLine("Warning: " + message); }

        public static void LogWarning(object message, Object context) { LogWarning(message); }

        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }

        public static void LogError(object message, Object context) { LogError(message); }

        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }

        public static void DrawLine(Vector3 start, Vector3 end) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        public static void DrawRay(Vector3 start, Vector3 dir) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}
