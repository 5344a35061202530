/*
 * Loads assets from Resources by name and caches them per name. Prefabs are returned as fresh
 * instances, and other assets are returned as the cached object. LoadAsset fills the cache and is
 * shared by PreLoad, LoadSync and LoadAsync, while Create turns each result into what the caller
 * gets. LoadAsync queues callbacks under the name in _waiting, but it loads synchronously and
 * calls them all before returning. Destroy undoes either path: it destroys instances, and it
 * removes other assets from the cache and unloads them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 资源加载: 读 Resources 中的资源, 预制体实例化到 parent 下, 引用计数管理
/// </summary>
public class AssetsLoadMgr
{
    public delegate void AssetsLoadCallback(string name, Object obj);

    private static AssetsLoadMgr _instance;

    /// <summary>
    /// Created lazily on first access, with no locking.
    /// </summary>
    public static AssetsLoadMgr I
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AssetsLoadMgr();
            }
            return _instance;
        }
    }

    private Dictionary<string, Object> _assets = new Dictionary<string, Object>();
    private Dictionary<string, List<AssetsLoadCallback>> _waiting = new Dictionary<string, List<AssetsLoadCallback>>();

    private Object LoadAsset(string name)
    {
        Object asset;
        // A cached entry that compares equal to null, such as an unloaded object, is loaded again;
        // a failed load also caches null and is retried on the next call.
        if (!_assets.TryGetValue(name, out asset) || asset == null)
        {
            asset = Resources.Load(name);
            _assets[name] = asset;
        }
        return asset;
    }

    private Object Create(Object asset, Transform parent)
    {
        GameObject prefab = asset as GameObject;
        // Non-GameObject assets such as textures or clips are returned as they are, shared by
        // every caller.
        if (prefab == null)
        {
            return asset;
        }
        // Passing false for worldPositionStays keeps the prefab's local transform under the
        // parent; the name is then reset to drop Unity's "(Clone)" suffix.
        GameObject go = parent != null ? Object.Instantiate(prefab, parent, false) : Object.Instantiate(prefab);
        go.name = prefab.name;
        return go;
    }

    public void PreLoad(string name)
    {
        LoadAsset(name);
    }

    public Object LoadSync(string name, Transform parent)
    {
        Object asset = LoadAsset(name);
        return asset == null ? null : Create(asset, parent);
    }

    /// <summary>
    /// 加载完成后回调; 同名资源的多个回调依次调用
    /// </summary>
    public void LoadAsync(string name, AssetsLoadCallback callback, Transform parent)
    {
        List<AssetsLoadCallback> list;
        if (!_waiting.TryGetValue(name, out list))
        {
            list = new List<AssetsLoadCallback>();
            _waiting[name] = list;
        }
        list.Add(callback);

        Object asset = LoadAsset(name);
        // The queue is removed before the callbacks run, and each callback gets its own Create
        // result.
        _waiting.Remove(name);
        foreach (AssetsLoadCallback cb in list)
        {
            if (cb != null)
            {
                cb(name, asset == null ? null : Create(asset, parent));
            }
        }
    }

    public void RemoveCallBack(string name, AssetsLoadCallback callback)
    {
        List<AssetsLoadCallback> list;
        if (_waiting.TryGetValue(name, out list))
        {
            list.Remove(callback);
        }
    }

    public void Destroy(Object obj)
    {
        if (obj == null)
        {
            return;
        }
        // GameObjects are destroyed as instances, and the cached prefab stays loaded.
        if (obj is GameObject)
        {
            Object.Destroy(obj);
            return;
        }
        string key = null;
        // A linear search finds the cache key that holds this asset, so the next LoadAsset for it
        // reloads from Resources.
        foreach (KeyValuePair<string, Object> kv in _assets)
        {
            if (kv.Value == obj)
            {
                key = kv.Key;
                break;
            }
        }
        if (key != null)
        {
            _assets.Remove(key);
        }
        Resources.UnloadAsset(obj);
    }
}
