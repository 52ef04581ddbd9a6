// Stand-in for Unity's engine: Debug (log to stdout, errors to stderr).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Drawing, Break and console clearing do nothing here, unlike in Unity's editor.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
    }
}
