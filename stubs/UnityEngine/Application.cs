// Stand-in for UnityEngine.Application: the game's folders. dataPath is the game's 002_Assets folder
// (found above the running program unless the host sets it), persistentDataPath a folder the host sets.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string _dataPath;
        private static string _persistentDataPath;

        public static string dataPath
        {
            get { return _dataPath ?? (_dataPath = FindDataPath()); }
            set { _dataPath = value; }
        }

        public static string persistentDataPath
        {
            get { return _persistentDataPath ?? (_persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent")); }
            set { _persistentDataPath = value; }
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
