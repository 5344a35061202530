// Stand-in for UnityEngine.Application: the game's folders and platform. dataPath is the game's 002_Assets
// folder (found above the running program unless the host sets it); persistentDataPath, temporaryCachePath and
// platform are settable by the host; streamingAssetsPath is dataPath + "/StreamingAssets" unless set.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Three of the four paths are worked out on first read and kept, while streamingAssetsPath is
    /// worked out on every read; Quit and OpenURL leave records for the host instead of acting.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        private static string _dataPath;
        private static string _persistentDataPath;
        private static string _streamingAssetsPath;
        private static string _temporaryCachePath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;

        public static string dataPath
        {
            get { return _dataPath ?? (_dataPath = FindDataPath()); }
            set { _dataPath = value; }
        }

        public static string persistentDataPath
        {
            get { return _persistentDataPath ?? (_persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent").Replace('\\', '/')); }
            set { _persistentDataPath = value; }
        }

        public static string streamingAssetsPath
        {
            get { return _streamingAssetsPath ?? dataPath + "/StreamingAssets"; }
            set { _streamingAssetsPath = value; }
        }

        public static string temporaryCachePath
        {
            get { return _temporaryCachePath ?? (_temporaryCachePath = Path.Combine(Path.GetTempPath(), "game-cache").Replace('\\', '/')); }
            set { _temporaryCachePath = value; }
        }

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isPlaying { get; set; } = true;
        public static bool isFocused { get; set; } = true;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.ChineseSimplified;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.game.client";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "Game";
        /// <summary>
        /// Fixed here; Unity reports the version of the engine that is running.
        /// </summary>
        public static string unityVersion { get { return "2019.4.0f1"; } }

        // the URLs the game asked to open, for a host or a test to read
        public static readonly System.Collections.Generic.List<string> openedUrls = new System.Collections.Generic.List<string>();
        public static bool quitRequested { get; private set; }

        /// <summary>
        /// Nothing is opened, unlike Unity, which hands the URL to the system to open.
        /// </summary>
        public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("OpenURL: " + url); }

        public static void Quit() { Quit(0); }
        /// <summary>
        /// exitCode is ignored and the process keeps running: only the flag is set and quitting is
        /// raised, where Unity's Quit ends the player.
        /// </summary>
        public static void Quit(int exitCode)
        {
            quitRequested = true;
            quitting?.Invoke();
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        private static string FindDataPath()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "002_Assets");
                if (Directory.Exists(candidate)) return candidate.Replace('\\', '/');
            }
            return Directory.GetCurrentDirectory().Replace('\\', '/');
        }
    }
}
