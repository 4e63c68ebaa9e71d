// Stand-in for Unity's Debug (writes to the console and Host.Logs) and Time (set by the host loop).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string kind, object message)
        {
            var text = kind + ": " + (message ?? "Null");
            lock (Host.Logs) Host.Logs.Add(text);
            Console.WriteLine(text);
        }
        public static void Log(object message) { Write("Log", message); }
        /// <summary>
        /// The context is ignored here; Unity links the console entry to it.
        /// </summary>
        public static void Log(object message, Object context) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogWarning(object message, Object context) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogError(object message, Object context) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Exception", exception); }
        /// <summary>
        /// Draws nothing here; Unity shows these lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }
}
