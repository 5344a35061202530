/*
 * Describes one map row and loads its images through the ResourcesConfig row named by resource_id:
 * a book background, a map background, an animated background prefab, an auto-explore background
 * and a map icon. GetBookMapIcon, GetBg and GetIcon fall back to a fixed sprite when the lookup
 * returns null. GetAutoExploreBg has no fallback and can return null. GetFromEvent finds a map
 * from an event id through MapEventConfig.
 */
using LitJson;
using UnityEngine;

public class MapConfig : ConfigModel<MapConfig>
{
    public int map_id;                  // 地图ID
    public string map_name;             // 地图名称
    public int element;                 // 元素类型
    public string description;          // 描述
    public int map_type;                // 地图类型
    public int finish_event;            // 结束类型
    public Condition Condition;         // 开启条件（等级）
    public int start_time;              // 开始时间
    public int end_time;                // 结束时间
    public JsonData hour;               // 开放的时间小时
    public JsonData weekday;            // 开放的时间星期
    public int resource_id;             // 资源ID
    public int sort;                    // 排序
    public string version_open;         // 开放版本
    public int encounter_prob;          // 出怪概率(万分比)

    public static MapConfig GetFromEvent(int event_id)
    {
        // Two lookups: the event row first, then the map named by its map_id.
        MapEventConfig mapEvent = MapEventConfig.Get(event_id);
        return MapConfig.Get(mapEvent.map_id);
    }

    /// <summary>
    /// 图鉴大地图背景图片
    /// </summary>
    public SpriteInfo GetBookMapIcon()
    {
        ResourcesConfig resConfig = ResourcesConfig.Get(resource_id);
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageBookPath + resConfig.book_bg);
        if (icon == null)
        {
            icon = Loader.GetSpriteInfo(PathInfo.ImageBookPath + "book_map01");
        }
        return icon;
    }

    public SpriteInfo GetBg()
    {
        ResourcesConfig resConfig = ResourcesConfig.Get(resource_id);
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageMapBgPath + resConfig.icon_big);
        if (icon == null)
        {
            icon = Loader.GetSpriteInfo(PathInfo.ImageMapBgPath + "mapbg_01");
        }
        return icon;
    }

    public void SetAnimBg(GameObject root)
    {
        ResourcesConfig resConfig = ResourcesConfig.Get(resource_id);
        // Reuses icon_big as an effect prefab name under Effects/, the same field GetBg uses for
        // the static image.
        GameObject go = Loader.GetViewPrefab("Effects/" + resConfig.icon_big, root.transform, null);
        Renderer[] r = go.GetComponentsInChildren<Renderer>();
        // Every renderer under the prefab moves to the BG sorting layer, including those on
        // inactive children.
        foreach (var item in r)
        {
            item.sortingLayerName = "BG";
        }
    }

    public SpriteInfo GetAutoExploreBg()
    {
        ResourcesConfig resConfig = ResourcesConfig.Get(resource_id);
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageAutoExploreBgPath + resConfig.auto_explore_bg);
        return icon;
    }

    public SpriteInfo GetIcon()
    {
        ResourcesConfig resConfig = ResourcesConfig.Get(resource_id);
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageMapIconPath + resConfig.icon);
        if (icon == null)
        {
            icon = Loader.GetSpriteInfo(PathInfo.ImageMapIconPath + "mapicon_02");
        }
        return icon;
    }

    /// <summary>
    /// 6无属性，1～5 火水冰电雷
    /// </summary>
    public SpriteInfo GetElementIcon()
    {
        return GameImageTool.GetElementIcon(element);
    }
}
