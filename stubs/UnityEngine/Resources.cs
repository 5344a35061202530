// Stand-in for UnityEngine.Resources: Load reads a text asset from the Resources folder of the game's data
// folder (Application.dataPath + "/Resources"), whatever the file's extension. Art with no file (sprites,
// textures, materials, clips...) is a blank placeholder object; a prefab is a placeholder GameObject built by
// PrefabFactory. The same path gives the same object, as loaded assets are shared.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object _asset;
        public Object asset { get { return _asset; } }
    }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> _cache = new Dictionary<(string, Type), Object>();

        internal static string FindFile(string path)
        {
            string full = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string stem = Path.GetFileName(full);
            return Directory.GetFiles(dir, stem + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
        }

        internal static TextAsset ReadText(string file)
        {
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }

        public static Object Load(string path)
        {
            string file = FindFile(path);
            if (file != null) return ReadText(file);
            return PrefabFactory.PrefabComponentType(LastPart(path)) != null ? Load(path, typeof(GameObject)) : null;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (typeof(TextAsset).IsAssignableFrom(type) || type == typeof(Object))
            {
                string file = FindFile(path);
                if (file != null) return ReadText(file);
                if (type == typeof(TextAsset)) return null;
                if (type == typeof(Object)) type = typeof(GameObject);
            }
            // Any type other than TextAsset yields a shared placeholder even when nothing exists
            // at the path; Unity's Resources.Load returns null for a missing asset.
            return Placeholder(path, type, "Resources");
        }

        // the shared placeholder asset of a path and type: prefabs as PrefabFactory builds them, the rest blank
        internal static Object Placeholder(string path, Type type, string source)
        {
            var key = (source + ":" + path, type);
            if (_cache.TryGetValue(key, out Object cached) && Object.Alive(cached)) return cached;
            Object result;
            string name = LastPart(path);
            if (type == typeof(GameObject)) result = PrefabFactory.BuildPrefab(name);
            else if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = (GameObject)Placeholder(path, typeof(GameObject), source);
                result = go.GetComponent(type) ?? (type.IsAbstract ? null : go.AddComponent(type));
            }
            else if (type.IsAbstract || type.IsInterface) return null;
            else
            {
                result = (Object)Activator.CreateInstance(type, true);
                result.name = name;
            }
            _cache[key] = result;
            return result;
        }

        internal static string LastPart(string path)
        {
            string p = path.Replace('\\', '/').TrimEnd('/');
            int slash = p.LastIndexOf('/');
            string last = slash < 0 ? p : p.Substring(slash + 1);
            int dot = last.IndexOf('.');
            return dot > 0 ? last.Substring(0, dot) : last;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string full = Path.Combine(Application.dataPath, "Resources", path);
            if (!Directory.Exists(full)) return new T[0];
            // Any T that a TextAsset cannot be cast to gives an empty array here, while Unity
            // returns the folder's assets of that type.
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return new T[0];
            return Directory.GetFiles(full).Where(f => !f.EndsWith(".meta")).OrderBy(f => f).Select(f => (T)(Object)ReadText(f)).ToArray();
        }

        public static Object[] LoadAll(string path) { return LoadAll<Object>(path); }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded before the request is returned and marked done, while Unity
            // loads it in the background over later frames.
            var r = new ResourceRequest { _asset = Load(path, type) };
            r.Complete();
            return r;
        }

        /// <summary>
        /// Empty in this stub; Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
