// Stands in for UnityEngine's static services: Debug (to the console), Time (set by the frame loop), Random (seedable).
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }

        private static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            if (type == LogType.Log) Console.WriteLine(text); else Console.Error.WriteLine(type + ": " + text);
            Application.RaiseLog(text, message is Exception e ? e.StackTrace : "", type);
        }
    }

    public static class Time
    {
        internal static double _time, _realtime;
        public static float time => (float)_time;
        public static float realtimeSinceStartup => (float)_realtime;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Random
    {
        private static System.Random _rng = new System.Random();

        public static void InitState(int seed) { _rng = new System.Random(seed); }

        /// <summary>
        /// NextDouble never reaches 1, so this float Range never returns max; Unity's float
        /// Random.Range includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)_rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : _rng.Next(min, max);
    }
}
