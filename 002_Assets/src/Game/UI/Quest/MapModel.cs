/*
 * Init builds one map record per map config. AddOnePoint then attaches explore points, and
 * SetMapInfo applies server details. CheckOpenState sets isOpen for non-activity maps, either from
 * the config's entry condition or from having any open point. Open maps of one type, ordered by
 * config sort and then map id, give the previous and next neighbours and the highest main map.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 地图：所含探索点、开启状态、左右切换的地图
/// </summary>
public class MapModel : UserModel<MapModel, MapConfig>
{
    public bool isOpen;
    //剧情活动地图已完成到的事件
    public int story_act_max_event_id;
    //地图上的探索点
    public List<MapExploreModel> Points = new List<MapExploreModel>();

    public MapModel PreMapModel { get; private set; }
    public MapModel NextMapModel { get; private set; }

    public bool IsCanLeftJump
    {
        get { return PreMapModel != null; }
    }

    public bool IsCanRightJump
    {
        get { return NextMapModel != null; }
    }

    public static void Init()
    {
        // All records and their Points lists are replaced, so points must be added again after
        // Init.
        Datas.Clear();
        foreach (var config in ConfigModel<MapConfig>.Datas.Values)
        {
            MapModel model = new MapModel();
            // The record id is the map_id as text, which is the key that AddOnePoint and
            // SetMapInfo pass to Get.
            model.id = "" + config.map_id;
            model.config_id = config.map_id;
            model.Config = config;
            Datas[model.id] = model;
        }
        _dataChanged = true;
    }

    public static void AddOnePoint(MapExploreModel point)
    {
        MapModel map = Get(point.Config.map_id.ToString());
        if (map == null)
        {
            Utils.LogWarning("未找到地图：" + point.Config.map_id + "/" + point.id);
            return;
        }
        map.Points.Add(point);
    }

    /// <summary>
    /// 地图详细信息：探索点和事件的完成次数
    /// </summary>
    public static void SetMapInfo(int map_id, JsonData json)
    {
        MapModel map = Get(map_id.ToString());
        if (map == null || json == null || !json.IsObject)
        {
            return;
        }
        if (json["story_act_max_event_id"] != null)
        {
            map.story_act_max_event_id = json["story_act_max_event_id"].ToInt();
        }
        foreach (MapExploreModel point in map.Points)
        {
            point.updateExtra(json);
        }
        // Every point of the map receives the whole JSON object, and then event open state is
        // recomputed.
        MapEventModel.CheckOpenState();
    }

    /// <summary>
    /// 计算开启状态（活动地图由活动开启）
    /// </summary>
    public static void CheckOpenState()
    {
        foreach (MapModel map in Datas.Values)
        {
            if (map.Config.map_type == (int)MapType.Activity)
            {
                // Activity maps keep their current isOpen value.
                continue;
            }
            if (map.Config.Condition != null && map.Config.Condition.Unit != null)
            {
                map.isOpen = map.Config.Condition.CanEnter();
            }
            else
            {
                // Without a usable condition, a map is open when any of its points is open, so a
                // map with no points stays closed.
                map.isOpen = map.Points.Exists(p => p.isOpen);
            }
        }
    }

    /// <summary>
    /// 所有主线探索点都已探索
    /// </summary>
    public bool isFinished()
    {
        // A map with no points counts as finished.
        foreach (MapExploreModel point in Points)
        {
            if (!point.IsFinished())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 同类型地图中前后已开启的地图
    /// </summary>
    public void SetJumpInfo()
    {
        List<MapModel> maps = GetOpenMaps(Config.map_type);
        int index = maps.IndexOf(this);
        PreMapModel = index > 0 ? maps[index - 1] : null;
        // If this map is not open, IndexOf returns -1 and both neighbours become null.
        NextMapModel = index >= 0 && index + 1 < maps.Count ? maps[index + 1] : null;
    }

    /// <summary>
    /// 已开启的最后一张主线地图
    /// </summary>
    public static MapModel GetHighestMainMapModel()
    {
        List<MapModel> maps = GetOpenMaps((int)MapType.Main);
        return maps.Count > 0 ? maps[maps.Count - 1] : null;
    }

    static List<MapModel> GetOpenMaps(int map_type)
    {
        List<MapModel> maps = ListWith(m => m.isOpen && m.Config.map_type == map_type);
        // Example: sorts 2, 1, 1 with map ids 7, 9, 4 come out as ids 4, 9, 7.
        maps.Sort((a, b) => a.Config.sort != b.Config.sort ? a.Config.sort - b.Config.sort : a.config_id - b.config_id);
        return maps;
    }
}
