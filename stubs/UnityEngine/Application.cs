// Stand-in for Unity's engine: Application (paths, level loads through the host, focus and quit messages).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Reports a fixed Android player, and Quit and OpenURL only set flags, where Unity acts on
    /// them.
    /// </summary>
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string loadedLevelName { get; internal set; } = "";
        public static bool QuitRequested { get; private set; }
        public static string OpenedURL { get; private set; }

        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                p = Path.GetFullPath(string.IsNullOrEmpty(p) ? ".gamedata" : p);
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static void LoadLevel(string name) => EngineLoop.LoadLevel(name);
        public static void OpenURL(string url) => OpenedURL = url;
        /// <summary>
        /// Writes an empty file, not a screen image.
        /// </summary>
        public static void CaptureScreenshot(string filename) => File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new byte[0]);

        public static void FeedFocus(bool focused)
        {
            EngineLoop.SendToAll("OnApplicationPause", !focused, true);
            EngineLoop.SendToAll("OnApplicationFocus", focused, true);
        }

        public static void Quit()
        {
            EngineLoop.SendToAll("OnApplicationQuit", null, false);
            QuitRequested = true;
        }

        internal static void Reset() { loadedLevelName = ""; QuitRequested = false; OpenedURL = null; }
    }
}
