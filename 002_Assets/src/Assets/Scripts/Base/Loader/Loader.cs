/*
 * Resolves text, JSON, sprites and prefabs from several sources. Text lookups try the download
 * folder, then Resources with the extension removed, then StreamingAssets, and return the first
 * hit, so a downloaded file overrides the packaged one. Sprites come from AtlasLoadMgr, with an
 * optional fallback path. Prefabs come from asset bundles when ABManager reports them updated, and
 * from Resources otherwise.
 */
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// 资源读取: 先读下载目录 (PathInfo.DocumentPath), 再读包内 Resources / StreamingAssets
/// </summary>
public class Loader
{
    /// <summary>
    /// 读文本, path 带扩展名 (如 Config/ViewPath.txt)
    /// </summary>
    public static string GetText(string path, bool noError = false)
    {
        string file = PathInfo.DocumentPath + path;
        if (File.Exists(file))
        {
            return File.ReadAllText(file);
        }

        // Resources.Load takes a path without extension, so Config/ViewPath.txt is looked up as
        // Config/ViewPath.
        TextAsset asset = Resources.Load<TextAsset>(WithoutExtension(path));
        if (asset != null)
        {
            return asset.text;
        }

        file = PathInfo.StreamingPath + path;
        if (File.Exists(file))
        {
            return File.ReadAllText(file);
        }

        if (!noError)
        {
            // noError only silences the log; null is returned either way.
            Utils.LogError("Loader: 文件不存在 " + path);
        }
        return null;
    }

    /// <summary>
    /// Returns the file's text, not raw bytes, and uses the same lookup order as GetText.
    /// </summary>
    public static string GetBytes(string path, bool noError = false)
    {
        return GetText(path, noError);
    }

    public static JsonData GetJsonData(string path, bool noError = false)
    {
        string text = GetText(path, noError);
        // Empty text is treated like a missing file and gives null instead of a parse error.
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        return JsonMapper.ToObject(text);
    }

    private static string WithoutExtension(string path)
    {
        int dot = path.LastIndexOf('.');
        int slash = path.LastIndexOf('/');
        // Only a dot after the last slash counts as an extension, so a.b/c stays unchanged while
        // a/b.txt becomes a/b.
        return dot > slash ? path.Substring(0, dot) : path;
    }

    /// <summary>
    /// 图片路径 (如 Head/xxx) 对应的图集与精灵, 图集列表里没有时为 null
    /// </summary>
    public static SpriteInfo GetSpriteInfo(string path)
    {
        if (AtlasLoadMgr.I.IsSpriteExist(path))
        {
            return AtlasLoadMgr.I.GetSpriteInfo(path);
        }
        return null;
    }

    private static SpriteInfo GetSpriteInfo(string path, string defaultPath)
    {
        // The default path is used only when the main sprite is missing and the default exists.
        // Otherwise the main path is tried, which can give null.
        if (!string.IsNullOrEmpty(defaultPath) && !AtlasLoadMgr.I.IsSpriteExist(path) && AtlasLoadMgr.I.IsSpriteExist(defaultPath))
        {
            return AtlasLoadMgr.I.GetSpriteInfo(defaultPath);
        }
        return GetSpriteInfo(path);
    }

    public static void SetSpriteAsync(UIImage image, string path, string defaultPath = "", bool nativeSize = false)
    {
        // The sprite is assigned before the method returns; nothing here waits on a load.
        image.spriteInfo = GetSpriteInfo(path, defaultPath);
        if (nativeSize)
        {
            image.SetNativeSize();
        }
    }

    public static void SetSpriteAsync(UISpriteRenderer image, string path, string defaultPath = "")
    {
        image.spriteInfo = GetSpriteInfo(path, defaultPath);
    }

    private static GameObject GetPrefab(string path)
    {
        if (ABManager.IsUpdated(path))
        {
            return ABManager.LoadPrefab(path);
        }
        return Resources.Load<GameObject>(path);
    }

    /// <summary>
    /// 实例化预制体并挂到 parent 下
    /// </summary>
    public static GameObject GetViewPrefab(string path, Transform parent, Callback_Prefab cb = null)
    {
        GameObject prefab = GetPrefab(path);
        if (prefab == null)
        {
            Utils.LogError("Loader: 预制体不存在 " + path);
            return null;
        }
        GameObject go = Object.Instantiate(prefab, parent, false);
        // Renaming the instance to the prefab name drops Unity's "(Clone)" suffix.
        go.name = prefab.name;
        if (cb != null)
        {
            // The callback runs only after a successful instantiation.
            cb(go);
        }
        return go;
    }

    public static void LoadPrefab(string path, Transform parent, Callback_Object cb)
    {
        // No callback is passed on to GetViewPrefab, so cb runs once, here, and only for a
        // non-null instance.
        GameObject go = GetViewPrefab(path, parent);
        if (go != null && cb != null)
        {
            cb(go);
        }
    }
}
