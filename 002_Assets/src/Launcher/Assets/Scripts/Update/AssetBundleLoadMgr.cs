/*
 * Loads the asset bundle manifest through the lazily created singleton I. LoadMainfest clears
 * Manifest, then asks FileVersionMgr for the "assetbundles" file, looking in the download folder
 * first and then the packaged StreamingAssets. It reads the AssetBundleManifest asset and unloads
 * the bundle. When no file is found or the bundle fails to load, Manifest stays null.
 */
using UnityEngine;

/// <summary>
/// 资源包清单: 下载或包内有清单包时读取
/// </summary>
public class AssetBundleLoadMgr
{
    public const string ManifestBundle = "assetbundles";

    private static AssetBundleLoadMgr _instance;

    public static AssetBundleLoadMgr I
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AssetBundleLoadMgr();
            }
            return _instance;
        }
    }

    public AssetBundleManifest Manifest { get; private set; }

    public void LoadMainfest()
    {
        Manifest = null;
        string path = FileVersionMgr.I.GetFilePathByExist(ManifestBundle);
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        AssetBundle bundle = AssetBundle.LoadFromFile(path);
        if (bundle != null)
        {
            Manifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            // Unload(false) releases the bundle but keeps the assets already loaded from it, so
            // Manifest stays usable.
            bundle.Unload(false);
        }
    }
}
