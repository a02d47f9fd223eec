using System;
using UnityEngine;

namespace AlkaidEngine
{
    public enum ShutdownType
    {
        None,
        Restart,
        Quit,
    }

    /// <summary>
    /// Log lines go to Unity's console. A message with arguments is a string.Format pattern.
    /// </summary>
    public static class Log
    {
        public static void Info(object message, params object[] args)
        {
            Debug.Log(Format(message, args));
        }

        public static void Warning(object message, params object[] args)
        {
            Debug.LogWarning(Format(message, args));
        }

        public static void Error(object message, params object[] args)
        {
            Debug.LogError(Format(message, args));
        }

        public static void Fatal(object message, params object[] args)
        {
            Debug.LogError("[Fatal] " + Format(message, args));
        }

        private static string Format(object message, object[] args)
        {
            return args.Length == 0 ? Convert.ToString(message) : string.Format(Convert.ToString(message), args);
        }
    }

    /// <summary>
    /// The frame clock, cached once a frame by StartFrame so every reader of a frame sees the same values.
    /// </summary>
    public static class GameTime
    {
        public static float Time { get; private set; }
        public static float DeltaTime { get; private set; }
        public static float UnscaledDeltaTime { get; private set; }
        public static float RealtimeSinceStartup { get; private set; }
        public static float SmoothDeltaTime { get; private set; }

        public static void StartFrame()
        {
            Time = UnityEngine.Time.time;
            DeltaTime = UnityEngine.Time.deltaTime;
            UnscaledDeltaTime = UnityEngine.Time.unscaledDeltaTime;
            RealtimeSinceStartup = UnityEngine.Time.realtimeSinceStartup;
            SmoothDeltaTime = UnityEngine.Time.smoothDeltaTime;
        }
    }

    /// <summary>
    /// Wall-clock Unix timestamps.
    /// </summary>
    public static class TimeUtil
    {
        public static long GetCurrentTimestampInSeconds()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public static long GetCurrentTimestampInMilliseconds()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public static long GetCurrentTimesStampInMinutes()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 60;
        }
    }

    /// <summary>
    /// A stable 32-bit id for a name (FNV-1a), used for event ids.
    /// </summary>
    public static class StringId
    {
        public static int StringToHash(string value)
        {
            uint hash = 2166136261;
            foreach (char c in value)
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }
    }

    /// <summary>
    /// The notch height the SDK reports, kept for safe-area layout.
    /// </summary>
    public static class SafeTop
    {
        public static float NotchHeight { get; private set; }

        public static void SetNotchHeight(float height)
        {
            NotchHeight = height;
        }
    }
}
