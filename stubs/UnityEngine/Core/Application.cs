// Stand-in for Unity's Application: levels, the data folder, quitting, URLs, screenshots, log callbacks.
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static LogCallback _logCallback;
        private static bool _inCallback;
        private static string _dataPath;

        public static int loadedLevel { get; private set; }
        public static string loadedLevelName { get; private set; } = "";
        /// <summary>The last URL the game opened.</summary>
        public static string LastOpenedURL { get; private set; }

        /// <summary>A folder the host or a test sets; by default GAME_DATA_PATH or a folder under the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_dataPath == null)
                {
                    _dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    if (string.IsNullOrEmpty(_dataPath))
                        _dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn");
                }
                Directory.CreateDirectory(_dataPath);
                return _dataPath;
            }
            set { _dataPath = value; PlayerPrefs.Reload(); }
        }

        public static NetworkReachability internetReachability
        {
            get { return Engine.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        public static void LoadLevel(int index) { Engine.RequestLevel(index); }
        public static void LoadLevel(string name) { Engine.RequestLevel(name); }

        internal static void SetLoaded(int index, string name) { loadedLevel = index; loadedLevelName = name; }

        public static void Quit() { Debug.Log("Application.Quit"); Engine.Quit(); }

        public static void OpenURL(string url) { LastOpenedURL = url; Debug.Log("Application.OpenURL " + url); }

        /// <summary>Saves a blank placeholder PNG (1x1) under the data folder.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            File.WriteAllBytes(path, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));
            Debug.Log("Application.CaptureScreenshot " + path);
        }

        public static void RegisterLogCallback(LogCallback handler) { _logCallback = handler; }

        internal static void Logged(string text, string stack, LogType type)
        {
            if (_logCallback == null || _inCallback) return;
            _inCallback = true;
            try { _logCallback(text, stack, type); }
            finally { _inCallback = false; }
        }

        internal static void ResetState()
        {
            _logCallback = null; loadedLevel = 0; loadedLevelName = ""; LastOpenedURL = null;
        }
    }
}
