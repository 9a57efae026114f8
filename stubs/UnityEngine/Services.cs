// Stands in for UnityEngine's static services: Debug (to the console), Time (set by the frame loop), Random (seedable).
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0) { }

        private static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            if (type == LogType.Log) Console.WriteLine(text); else Console.Error.WriteLine(type + ": " + text);
            Application.RaiseLog(text, message is Exception e ? e.StackTrace : "", type);
        }
    }

    public static class Time
    {
        internal static double _time, _unscaledTime, _realtime, _fixedTime;
        public static float time => (float)_time;
        public static float unscaledTime => (float)_unscaledTime;
        public static float realtimeSinceStartup => (float)_realtime;
        public static float timeSinceLevelLoad => (float)(_time - Engine._levelLoadTime);
        public static float fixedTime => (float)_fixedTime;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
    }

    public static class Random
    {
        private static System.Random _rng = new System.Random();

        public static void InitState(int seed) { _rng = new System.Random(seed); }
        public static float value => (float)_rng.NextDouble();
        public static float Range(float min, float max) => min + (float)_rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : _rng.Next(min, max);
        public static Vector2 insideUnitCircle { get { var a = value * 2 * Math.PI; var r = Math.Sqrt(value); return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r)); } }
        public static Vector3 onUnitSphere { get { var z = Range(-1f, 1f); var a = value * 2 * Math.PI; var r = Math.Sqrt(1 - z * z); return new Vector3((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r), z); } }
        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3);
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
        public static Color ColorHSV() => Color.HSVToRGB(value, value, value);
    }
}
