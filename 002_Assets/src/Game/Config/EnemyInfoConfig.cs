/*
 * Describes one enemy row and turns its resource_id into visuals through the matching
 * ResourcesConfig row: a boss title image, head icons, a Live2D model and a spine graphic. A
 * static name index is built lazily from Datas on the first GetConfigByName call and kept until
 * Reset clears it. Reset therefore has to run whenever Datas is reloaded, or name lookups keep
 * returning the old rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyInfoConfig : ConfigModel<EnemyInfoConfig>
{
    public int enemy_info_id;
    public string enemy_name;
    public int role_id;
    public int target_choose_method;
    public int come_from;
    public string description;
    public int element;
    public int resource_id;
    public int enemy_type;
    public int entry_type;
    public int scale;
    public int shadow_width;
    public string CV;
    public string illust;
    public int gallery_id;
    public int entry_delay_time;
    public List<int> BossPosition;                  // Array<number>
    public int boss_entry;                          // 演出
    public int boss_bound_x;                         // 出场界限
    public string boss_entry_effect;                // 入场特效
    public List<int> BossCenter;                    // Array<number> 特效位置
    public int hide_skillname;                      // 隐藏怪物技能名

    /// <summary>
    /// Keyed by enemy_name; when two rows share a name, the one met later while enumerating Datas
    /// wins.
    /// </summary>
    private static Dictionary<string, EnemyInfoConfig> _configByNames = new Dictionary<string, EnemyInfoConfig>();
    public static void Reset()
    {
        _configByNames.Clear();
    }

    public static EnemyInfoConfig GetConfigByName(string name)
    {
        // Names containing Chinese are replaced by Localization.CalHashString before the lookup,
        // so the key used is the hash string, not the raw text.
        if (Localization.HasChinese(name))
        {
            name = Localization.CalHashString(name);
        }
        // An empty index is taken to mean not built; if Datas is also empty, it is scanned again
        // on every call.
        if (_configByNames.Count == 0)
        {
            foreach (KeyValuePair<int, EnemyInfoConfig> pair in Datas)
            {
                _configByNames[pair.Value.enemy_name] = pair.Value;
            }
        }
        if (_configByNames.ContainsKey(name))
        {
            return _configByNames[name];
        }
        return null;
    }

    public void SetBossTitleImage(UIImage image)
    {
        ResourcesConfig resConfig = ResourcesConfig.Get(resource_id);
        resConfig.SetBossIcon(image, true);
    }

    /// <summary>
    /// 6无属性，1～5 火水冰电雷
    /// </summary>
    /// <returns></returns>
    public SpriteInfo GetElementIcon()
    {
        return GameImageTool.GetElementIcon(element);
    }

    /// <summary>
    /// 获取角色头像 小头像
    /// </summary>
    public SpriteInfo GetIcon(int star)
    {
        ResourcesConfig resConfig = ResourcesConfig.Get(resource_id);
        // Star 0 picks the icon name with a trailing y; every other value, negatives included,
        // uses the plain icon name.
        if (star == 0)
        {
            return Loader.GetSpriteInfo("Icon/Head/" + resConfig.icon + "y");
        }
        return Loader.GetSpriteInfo("Icon/Head/" + resConfig.icon);
    }

    public void SetIconAsync(UIImage img, int star = 0, bool nativeSize = false)
    {
        ResourcesConfig resConfig = ResourcesConfig.Get(resource_id);
        if (star == 0)
        {
            // Follows the same y-suffix rule as GetIcon, but loads asynchronously from
            // PathInfo.ImageRoleHeadPath instead of the literal Icon/Head/ path.
            Loader.SetSpriteAsync(img, PathInfo.ImageRoleHeadPath + resConfig.icon + "y", string.Empty, nativeSize);
        }
        else
        {
            Loader.SetSpriteAsync(img, PathInfo.ImageRoleHeadPath + resConfig.icon, string.Empty, nativeSize);
        }
    }

    /// <summary>
    /// Live2D更新
    /// </summary>
    /// <param name="role"></param>
    /// <param name="evo"></param>
    public void UpdateLive2D(AVG.Live2DRole role, int evo, Callback_Prefab cb = null)
    {
        ResourcesConfig resConfig = ResourcesConfig.Get(resource_id);
        resConfig.UpdateLive2D(role, evo, cb);
    }

    /// <summary>
    /// spine资源生成
    /// </summary>
    /// <returns></returns>
    public void UpdateSpine(Transform parent, Callback_Prefab cb = null)
    {
        ResourcesConfig resConfig = ResourcesConfig.Get(resource_id);
        // Always starts the idle2 animation with the resource's spine_skin; the true flag and cb
        // are passed unchanged to SpineManager.
        SpineManager.SetSpineGraphic(parent, resConfig.spine, "idle2", resConfig.spine_skin, true, cb);
    }
}
