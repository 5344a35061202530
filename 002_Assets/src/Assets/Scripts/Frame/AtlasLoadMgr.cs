/*
 * Maps sprite paths to atlas and sprite names from a tab-separated list read at construction, and
 * loads, reference-counts and destroys UI atlas prefabs under one persistent root object through
 * AssetsLoadMgr. Load queues callbacks while an atlas loads asynchronously. LoadedCallback then
 * fires them, counting one reference per callback, and destroys the atlas if none remain and it
 * was not preloaded. Preload registers an atlas with zero references and keeps it after loading.
 * Unload and AddAssetRef find the entry by the atlas's own _name, which must match the name it was
 * loaded under.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AtlasLoadMgr
{
    /// <summary>
    /// Keyed by sprite path and filled only by LoadSpriteInfo.
    /// </summary>
    Dictionary<string, SpriteInfo> _path2SpriteInfo;            //精灵信息
    /// <summary>
    /// Keyed by atlas name without the "Atlas/" prefix. An entry exists from the first Load or
    /// Preload, before the asset arrives, until its count returns to zero.
    /// </summary>
    Dictionary<string, AtlasObject> _atlasList;                 //已加载列表
    GameObject _root;

    private AtlasLoadMgr()
    {
        _path2SpriteInfo = new Dictionary<string, SpriteInfo>();
        _atlasList = new Dictionary<string, AtlasObject>();
        // Parent of every loaded atlas, kept across scene loads.
        _root = new GameObject("Atlas");
        MonoBehaviour.DontDestroyOnLoad(_root);
        // The constructor is private, so the list is read on the first access to I.
        LoadSpriteInfo();

    }
    static AtlasLoadMgr _Instance = null;
    public static AtlasLoadMgr I
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new AtlasLoadMgr();
            }
            return _Instance;
        }
    }
    public int GetAtlasCount()
    {
        return _atlasList.Count;
    }
    public void LoadSpriteInfo()
    {
        _path2SpriteInfo.Clear();
        string filePath;
        string[] info;

        TextAsset asset = null;
        AssetBundle bundle = null;
        // In the macOS editor the list is read straight from disk. Elsewhere it comes from the
        // atlas bundle if FileVersionMgr finds one, otherwise from Resources.
        if (Utils.Platform == RuntimePlatform.OSXEditor)
        {
            filePath = PathInfo.ResourcePath + "Atlas/spriteinfolist.bytes";
            info = File.ReadAllLines(filePath);
        }
        else
        {
            filePath = FileVersionMgr.I.GetFilePathByExist("atlas/spriteinfolist.ab");
            if (!string.IsNullOrEmpty(filePath))
            {
                bundle = AssetBundle.LoadFromFile(filePath);
                asset = bundle.LoadAsset<TextAsset>("spriteinfolist.bytes");
            }
            else
            {
                asset = Resources.Load<TextAsset>("Atlas/spriteinfolist");
            }
            // Normalising line endings lets the split on '\n' give one entry per line with no
            // trailing '\r'.
            info = asset.text.Replace("\r\n", "\n").Split('\n');
        }

        foreach (string s in info)
        {
            if (string.IsNullOrEmpty(s))
            {
                continue;
            }

            // Each line is path, atlas and sprite separated by tabs: "ui/icon_a\tcommon\ticon_a"
            // maps "ui/icon_a" to atlas "common", sprite "icon_a". A repeated path makes
            // Dictionary.Add throw, and a line with fewer than three fields throws on the index.
            string[] split = s.Split('\t');
            SpriteInfo sprite = new SpriteInfo();
            sprite._atlasName = split[1];
            sprite._spriteName = split[2];
            _path2SpriteInfo.Add(split[0], sprite);
        }
        Resources.UnloadAsset(asset);
        if (bundle != null)
        {
            // Unload(true) also frees objects loaded from the bundle, so this runs only after
            // every line has been parsed.
            bundle.Unload(true);
            bundle = null;
        }

        Utils.Log("AtlasLoadMgr LoadSpriteInfo count=" + _path2SpriteInfo.Count);
    }
    public bool IsSpriteExist(string path)
    {
        return _path2SpriteInfo.ContainsKey(path);
    }

    /// <summary>
    /// Returns a new copy. An unknown path yields a SpriteInfo with unset names rather than null.
    /// </summary>
    public SpriteInfo GetSpriteInfo(string path)
    {
        SpriteInfo sprite = new SpriteInfo();
        if (_path2SpriteInfo.ContainsKey(path))
        {
            sprite._spriteName = _path2SpriteInfo[path]._spriteName;
            sprite._atlasName = _path2SpriteInfo[path]._atlasName;
        }
        else
        {
            Utils.Log("AtlasLoadMgr No Find SpriteInfo " + path);
        }
        return sprite;
    }
    public void Preload(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        SpriteInfo info = GetSpriteInfo(path);
        if (info == null)
        {
            return;
        }
        // Skips an atlas that is already loaded or still loading.
        if (_atlasList.ContainsKey(info._atlasName))
        {
            return;
        }

        AtlasObject obj = new AtlasObject();
        obj._name = info._atlasName;
        obj._refCount = 0;
        obj._isPreload = true;
        _atlasList.Add(info._atlasName, obj);
        string atlaspath = "Atlas/" + info._atlasName;
        AssetsLoadMgr.I.LoadAsync(atlaspath, LoadedCallback, _root.transform);
    }
    /// <summary>
    /// If the atlas is loaded, one reference is counted and the callback runs at once. If it is
    /// still pending, the callback is queued once, with duplicates ignored, and no reference is
    /// taken until loading finishes.
    /// </summary>
    public void Load(string name, DAtlas callback)
    {
        AtlasObject obj;
        if (_atlasList.ContainsKey(name))
        {
            obj = _atlasList[name];
            if (obj._atlas != null)
            {
                obj._refCount++;
                callback(obj._atlas);
            }
            else if (!obj._callbackList.Contains(callback))
            {
                obj._callbackList.Add(callback);
            }
            return;
        }

        obj = new AtlasObject();
        obj._name = name;
        obj._refCount = 0;
        obj._callbackList.Add(callback);
        _atlasList.Add(name, obj);
        name = "Atlas/" + name;
        AssetsLoadMgr.I.LoadAsync(name, LoadedCallback, _root.transform);
    }
    void LoadedCallback(string name, UnityEngine.Object obj)
    {

        name = name.Replace("Atlas/", string.Empty);
        AtlasObject atlasObj = _atlasList[name];
        atlasObj._go = obj as GameObject;
        atlasObj._atlas = atlasObj._go.GetComponent<UIAtlas>();
        atlasObj._atlas.transform.localPosition = Vector3.zero;
        atlasObj._atlas.transform.localRotation = Quaternion.identity;
        atlasObj._atlas.transform.localScale = Vector3.one;

        // The extra reference keeps the count above zero while callbacks run, so an Unload inside
        // a callback cannot destroy the atlas mid-loop. With two callbacks the count goes 0→1→2→3,
        // then back to 2.
        atlasObj._refCount++;
        foreach (DAtlas d in atlasObj._callbackList)
        {
            atlasObj._refCount++;
            d(atlasObj._atlas);
        }
        atlasObj._refCount--;
        atlasObj._callbackList.Clear();
        // If every queued callback was removed, the count ends at 0, and a non-preloaded atlas is
        // destroyed straight away.
        if (atlasObj._refCount == 0 && !atlasObj._isPreload)
        {
            AssetsLoadMgr.I.Destroy(atlasObj._go);
            atlasObj._go = null;
            atlasObj._atlas = null;
            _atlasList.Remove(name);
        }
    }

    /// <summary>
    /// For extra holders of an atlas that is already loaded; each call needs a matching Unload.
    /// </summary>
    public void AddAssetRef(UIAtlas _atlas)
    {
        if (_atlas == null)
        {
            return;
        }
        if (!_atlasList.ContainsKey(_atlas._name))
        {
            string error = string.Format("AtlasLoadMgr AddAssetRef error ! assetName:{0}", _atlas._name);
            Utils.LogError(error);
            return;
        }
        AtlasObject atlasObj = _atlasList[_atlas._name];
        atlasObj._refCount++;
    }

    public delegate void DAtlas(UIAtlas atlas);
    public void RemoveAtlasCallback(string name, DAtlas callback)
    {
        if (string.IsNullOrEmpty(name) || !_atlasList.ContainsKey(name))
        {
            return;
        }

        AtlasObject obj = _atlasList[name];
        // Removes only one matching delegate.
        for (int i = obj._callbackList.Count - 1; i >= 0; --i)
        {
            if (obj._callbackList[i] == callback)
            {
                obj._callbackList.Remove(callback);
                break;
            }
        }
    }

    public void Unload(UIAtlas _atlas)
    {
        if (_atlas == null)
        {
            return;
        }
        if (!_atlasList.ContainsKey(_atlas._name))
        {
            string error = string.Format("AtlasLoadMgr Unload error ! assetName:{0}", _atlas._name);
            Utils.LogError(error);
            return;
        }
        AtlasObject atlasObj = _atlasList[_atlas._name];
        atlasObj._refCount--;
        // A preloaded atlas is destroyed here too, once a later Load/Unload pair brings its count
        // back to zero.
        if (atlasObj._refCount == 0)
        {
            AssetsLoadMgr.I.Destroy(atlasObj._go);
            atlasObj._go = null;
            atlasObj._atlas = null;
            _atlasList.Remove(_atlas._name);
        }
    }
    [System.Serializable]
    public class AtlasObject
    {
        public string _name;
        public GameObject _go;
        public UIAtlas _atlas;
        public int _refCount;
        public bool _isPreload;                     //预加载
        /// <summary>
        /// Callbacks waiting for the async load; cleared after they fire.
        /// </summary>
        public List<DAtlas> _callbackList = new List<DAtlas>();

    }
}
