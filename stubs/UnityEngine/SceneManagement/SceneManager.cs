// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode): a scene named N is built as
// a GameObject carrying the component class named N (see PrefabFactory). A load takes effect at the start of
// the next frame, as in the engine; a single load destroys the objects of the loaded scenes except those kept
// by DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    public struct Scene : IEquatable<Scene>
    {
        private readonly int _handle;

        internal Scene(int handle) { _handle = handle; }

        public int handle { get { return _handle; } }
        public string name { get { return SceneManager.NameOf(_handle); } }
        /// <summary>
        /// Built from the name under a fixed folder, whereas Unity gives the scene asset's real
        /// path.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        /// <summary>
        /// Always -1 in this stub; Unity gives the scene's index in the build settings.
        /// </summary>
        public int buildIndex { get { return -1; } }
        public bool isLoaded { get { return SceneManager.IsLoaded(_handle); } }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public bool IsValid() { return _handle != 0; }

        /// <summary>
        /// A scene that is not loaded gives an empty array here, while Unity throws an
        /// ArgumentException.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            int h = _handle;
            return GameObject.live.Where(g => !g.destroyed && g.transform.parent == null && g.sceneHandle == h && !g.dontDestroyOnLoad).ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }

        public static bool operator ==(Scene a, Scene b) { return a._handle == b._handle; }
        public static bool operator !=(Scene a, Scene b) { return a._handle != b._handle; }
        public bool Equals(Scene o) { return _handle == o._handle; }
        public override bool Equals(object o) { return o is Scene s && Equals(s); }
        public override int GetHashCode() { return _handle; }
    }

    public static class SceneManager
    {
        private sealed class Pending
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation op;
        }

        private static readonly Dictionary<int, string> _names = new Dictionary<int, string> { { 1, "Untitled" } };
        private static readonly List<int> _loaded = new List<int> { 1 };
        private static readonly List<Pending> _pending = new List<Pending>();
        private static int _nextHandle = 2;
        internal static int activeHandle = 1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager() { PlayerLoop.FrameStarting += ProcessPending; }

        internal static string NameOf(int handle) { return _names.TryGetValue(handle, out string n) ? n : null; }
        internal static bool IsLoaded(int handle) { return _loaded.Contains(handle); }

        public static int sceneCount { get { return _loaded.Count; } }
        public static Scene GetActiveScene() { return new Scene(activeHandle); }
        public static Scene GetSceneAt(int index) { return new Scene(_loaded[index]); }
        public static Scene GetSceneByName(string name) { return new Scene(_loaded.LastOrDefault(h => _names[h] == name)); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!_loaded.Contains(scene.handle)) return false;
            var old = GetActiveScene();
            activeHandle = scene.handle;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var p = new Pending { name = sceneName, mode = mode, op = new AsyncOperation() };
            p.op.poll = () => p.op == null;
            _pending.Add(p);
            return p.op;
        }

        // runs at the start of each frame: the loads asked for (and allowed to activate) take effect
        private static void ProcessPending()
        {
            foreach (var p in _pending.ToArray())
            {
                if (!p.op.allowSceneActivation) continue;
                _pending.Remove(p);
                Load(p.name, p.mode);
                AsyncOperation op = p.op;
                p.op = null;
                op.Poll();
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var h in _loaded.ToArray()) Unload(h, false);
                _loaded.Clear();
            }
            int handle = _nextHandle++;
            _names[handle] = sceneName;
            _loaded.Add(handle);
            int previous = activeHandle;
            if (mode == LoadSceneMode.Single) activeHandle = handle;
            // The error is logged but the scene is still built and loaded, whereas Unity loads
            // nothing for a scene it cannot find.
            if (PrefabFactory.FindComponentType(sceneName) == null) Debug.LogError("Scene '" + sceneName + "' has no class of that name to build it from.");
            int keep = activeHandle;
            activeHandle = handle;
            GameObject root = PrefabFactory.BuildPrefab(sceneName);
            GameObject.MakeLive(root);
            activeHandle = keep;
            Time.LevelLoaded();
            var scene = new Scene(handle);
            if (mode == LoadSceneMode.Single && previous != handle) activeSceneChanged?.Invoke(new Scene(previous), scene);
            sceneLoaded?.Invoke(scene, mode);
        }

        private static void Unload(int handle, bool removeFromList)
        {
            foreach (var go in GameObject.live.ToArray())
                if (!go.destroyed && go.transform.parent == null && go.sceneHandle == handle && !go.dontDestroyOnLoad)
                    Object.DestroyNow(go);
            if (removeFromList) _loaded.Remove(handle);
            sceneUnloaded?.Invoke(new Scene(handle));
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        /// <summary>
        /// The options are ignored in this stub.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName, UnloadSceneOptions options) { return UnloadSceneAsync(GetSceneByName(sceneName)); }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!_loaded.Contains(scene.handle) || _loaded.Count < 2) return null;
            // The unload happens at once and the operation is complete when returned, whereas
            // Unity unloads over later frames.
            var op = new AsyncOperation();
            Unload(scene.handle, true);
            if (activeHandle == scene.handle) SetActiveScene(new Scene(_loaded[_loaded.Count - 1]));
            op.Complete();
            return op;
        }
    }
}
