// Stand-in for UnityEngine.AssetBundle and AssetBundleManifest. Bundles are not built here: a bundle is its
// path. A bundle that is a folder gives its files as text assets; a bundle file gives itself as the text asset
// of the same name. Everything else it is asked for is a placeholder, prefabs as Resources gives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each request is completed before it is returned, and each loaded bundle stays in one static
    /// list until Unload takes it out.
    /// </summary>
    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle _bundle;
        public AssetBundle assetBundle { get { return _bundle; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object _asset;
        public Object asset { get { return _asset; } }
        public Object[] allAssets { get { return _asset == null ? new Object[0] : new[] { _asset }; } }
    }

    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> _loaded = new List<AssetBundle>();
        private string _path;

        public bool isStreamedSceneAssetBundle { get { return false; } }

        public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0u, 0ul); }
        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path, crc, 0ul); }

        /// <summary>
        /// crc and offset are ignored and nothing is checked: a missing path or a repeat load still
        /// gives a new bundle, where Unity returns null.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            var b = new AssetBundle { _path = path, name = Path.GetFileName(path) };
            _loaded.Add(b);
            return b;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var r = new AssetBundleCreateRequest { _bundle = LoadFromFile(path) };
            r.Complete();
            return r;
        }

        /// <summary>
        /// The bytes are ignored; the result is the bundle at path memory.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) { return LoadFromFile("memory"); }

        public static AssetBundle[] GetAllLoadedAssetBundles() { return _loaded.ToArray(); }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (var b in _loaded.ToArray()) b.Unload(unloadAllObjects);
        }

        public T LoadAsset<T>(string assetName) where T : Object { return (T)LoadAsset(assetName, typeof(T)); }
        public Object LoadAsset(string assetName) { return LoadAsset(assetName, typeof(Object)); }

        public Object LoadAsset(string assetName, Type type)
        {
            if (typeof(TextAsset).IsAssignableFrom(type) || type == typeof(Object))
            {
                string file = FindFile(assetName);
                if (file != null) return Resources.ReadText(file);
                if (type == typeof(TextAsset)) return null;
                if (type == typeof(Object)) type = typeof(GameObject);
            }
            return Resources.Placeholder(assetName, type, "Bundle:" + _path);
        }

        private string FindFile(string assetName)
        {
            if (_path == null) return null;
            string stem = Resources.LastPart(assetName);
            if (Directory.Exists(_path))
            {
                string direct = Path.Combine(_path, assetName);
                if (File.Exists(direct)) return direct;
                return Directory.GetFiles(_path, "*", SearchOption.AllDirectories).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem);
            }
            if (File.Exists(_path) && Resources.LastPart(_path) == stem) return _path;
            return null;
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var r = new AssetBundleRequest { _asset = LoadAsset(name, type) };
            r.Complete();
            return r;
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            if (!Directory.Exists(_path) || !typeof(T).IsAssignableFrom(typeof(TextAsset))) return new T[0];
            return Directory.GetFiles(_path).OrderBy(f => f).Select(f => (T)(Object)Resources.ReadText(f)).ToArray();
        }

        public Object[] LoadAllAssets() { return LoadAllAssets<Object>(); }

        public string[] GetAllAssetNames()
        {
            if (!Directory.Exists(_path)) return new string[0];
            return Directory.GetFiles(_path, "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(_path, f).Replace('\\', '/').ToLowerInvariant()).ToArray();
        }

        public bool Contains(string name) { return FindFile(name) != null; }

        /// <summary>
        /// unloadAllLoadedObjects is ignored; Unity destroys assets already handed out when it is
        /// true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            _loaded.Remove(this);
            destroyed = true;
        }
    }

    /// <summary>
    /// Every query gives an empty array, not Unity's bundle graph.
    /// </summary>
    public class AssetBundleManifest : Object
    {
        public string[] GetAllAssetBundles() { return new string[0]; }
        public string[] GetAllDependencies(string assetBundleName) { return new string[0]; }
        public string[] GetDirectDependencies(string assetBundleName) { return new string[0]; }
    }
}
