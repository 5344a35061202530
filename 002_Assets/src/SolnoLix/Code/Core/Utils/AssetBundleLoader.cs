/*
 * Loads an effect prefab by name when the component wakes and keeps it in Asset. It can optionally
 * copy this object's layer onto the hierarchy, and it pushes a sorting layer and order onto every
 * renderer under the loaded prefab. Load does nothing once Asset is set, and SetLayer skips work
 * when the requested values match the cached ParticleLayer and ParticleOrder.
 */
using UnityEngine;

/// <summary>
/// 每一个特效播放对象，背后挂一个此脚本
/// 方便根据动态排序逻辑调整特效层级
/// </summary>
public class AssetBundleLoader : MonoBehaviour
{
    public string Path;
    public string FolderPath;
    public bool ChangeLayer;

    public UnityEngine.Object Src;
    
    public string ParticleLayer = "Effect";
    public int ParticleOrder = 0;
    public GameObject Asset;
    void Awake()
    {
        Load();
    }

    public void CleanUp()
    {
        if (Asset != null)
        {
            Asset.SetActiveEx(false);
        }
    }

    public void Load()
    {
        if (Path != string.Empty && Asset == null)
        {
            // Only the part after the last slash is kept and written back, so "fx/hit/spark"
            // becomes "spark" and a repeated Load gets the same name.
            Path = Path.Substring(Path.LastIndexOf("/") + 1);
            string file;
            if (FolderPath.Length > 0) {
                file = FolderPath + "/"+Path;
            } else {
                // An empty FolderPath falls back to the Effects folder, e.g. "Effects/spark".
                file = "Effects/" + Path;
            }
            Asset = Loader.GetViewPrefab(file, transform);
            if (ChangeLayer)
            {
                foreach (Transform child in GetComponentsInChildren<Transform>())
                {
                    child.gameObject.layer = this.gameObject.layer;
                }
            }
            //设置特效Mesh的层级
            if (ParticleLayer != string.Empty)
            {
                string layer = ParticleLayer;
                int order = ParticleOrder;
                // Clearing the cached values gets past SetLayer's no-repeat check, so the
                // inspector values are applied even though the cache already matches them.
                ParticleLayer = string.Empty;
                ParticleOrder = 0; //用于强制刷新层级
                // Passing false stops SetLayer from calling Load again.
                SetLayer(layer, order, false);
            }

        }
    }

    public void SetLayer(string name, int order, bool load = true)
    {
        if (load)
            Load();

        if (Asset == null) return;
        if (ParticleLayer == name && ParticleOrder == order) return; //不重复刷新
        ParticleLayer = name;
        ParticleOrder = order;
        Renderer[] renderList = Asset.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderList)
        {
            r.sortingLayerName = name;
            r.sortingOrder = order;
        }
    }
    public T Find<T>(string path) where T : Component
    {
        if (Asset == null) return null;
        return Asset.transform.Find(path).GetComponent<T>();
    }

    public GameObject FindObject(string path)
    {
        if (Asset == null) return null;
        return Asset.transform.Find(path).gameObject;
    }

}
