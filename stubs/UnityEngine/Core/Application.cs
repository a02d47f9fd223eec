// Stand-in for Unity's Application, Debug, Screen and Input: an Android player with a 1080x1920 screen and no
// touch or mouse input; logs go to standard error (standard output is the player's).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Only the two mobile platforms are listed, with the numbers Unity gives them, so
    /// isMobilePlatform is always true here.
    /// </summary>
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
    }

    public static class Application
    {
        private static string s_persistentDataPath;

        /// <summary>
        /// Always true, unlike Unity, where it is false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying => true;

        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;

        // GAME_DATA_DIR, else a folder under the user's home; made on first use.
        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                {
                    string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    if (string.IsNullOrEmpty(dir))
                    {
                        dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".hospital-game");
                    }
                    Directory.CreateDirectory(dir);
                    s_persistentDataPath = dir;
                }
                return s_persistentDataPath;
            }
        }

        public static void Quit()
        {
            if (EngineLoop.QuitRequested)
            {
                return;
            }
            EngineLoop.SendApplicationQuit();
            PlayerPrefs.Save();
            EngineLoop.QuitRequested = true;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Read from GAME_DEVELOPMENT_BUILD, whereas Unity takes it from the build's Development
        /// Build setting.
        /// </summary>
        public static bool isDebugBuild => Environment.GetEnvironmentVariable("GAME_DEVELOPMENT_BUILD") == "1";

        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    public static class Screen
    {
        public static int width => 1080;

        public static int height => 1920;
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition => Vector3.zero;

        public static int touchCount => 0;

        public static Touch GetTouch(int index)
        {
            throw new ArgumentOutOfRangeException(nameof(index), "Index out of bounds: there are no touches.");
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }
    }
}
