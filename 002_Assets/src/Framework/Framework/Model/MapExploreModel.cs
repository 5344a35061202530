/*
 * Represents an explore point on a map, holding the events configured under it along with derived
 * open, explored and attempt-count state. Init creates one model per MapExploreConfig and
 * registers it with its map; MapEventModel.Init later attaches events through AddEvent. After
 * event flags change, CheckOpenState runs CheckState on every point, which reads the events'
 * isOpen, isExplored and event_type. updateExtra resets the point's counters and passes its part
 * of the server data to its events.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 探索点
/// </summary>
public class MapExploreModel : UserModel<MapExploreModel, MapExploreConfig>
{
    public bool isOpen;
    public bool isExplored = true;
    public Vector3 position;
    public int finish_count;

    public static MapExploreModel CurrentShowingPoint;
    //包含的子事件
    public List<MapEventModel> PointEvents = new List<MapEventModel>();
    //最大事件次数
    public int total_count=-1;

    public MapExploreModel() { }

    public void AddPointEvent(MapEventModel model)
    {
        PointEvents.Add(model);
    }
    /// <summary>
    ///     计算开启状态
    /// </summary>
    public void CheckState()
    {
        // A configured condition alone decides the open flag; without one, the events decide.
        if (Config.Condition.Unit != null)
        {
            isOpen = Config.Condition.CanEnter();
        }
        else
        {
            foreach (MapEventModel model in PointEvents)
            {
                //失效事件
                if (!ConfigModel<MapConfig>.Datas.ContainsKey(Config.map_id))
                {
                    // When the point's map has no config, each event is closed and can't open the
                    // point.
                    model.isOpen = false;
                    continue;
                }
                // On type 1 maps, any open event opens the point; on other maps, only an open
                // event_type 1 event does.
                if (Config.GetMap().map_type == 1)
                {
                    if (model.isOpen)
                    {
                        isOpen = true;
                        break;
                    }
                } else if (model.isOpen && model.Config.event_type == 1)
                {
                    isOpen = true;
                    break;
                }
            }
        }
        // The point counts as explored unless some event_type 1 event is unexplored. Other event
        // types don't count, and a point with no events is explored.
        isExplored = true;
        foreach (MapEventModel model in PointEvents)
        {
            if (!model.isExplored && model.Config.event_type == 1)
            {
                isExplored = false;
                break;
            }
        }
    }

    public int GetExplorFinishCount()
    {
        return finish_count;
    }

    /// <summary>
    /// 更新次数显示信息
    /// </summary>
    public void UpdateLimitCount(MapEventModel eventModel,out int haveCount,out int limitCount)
    {
        //无限个数显示
        if (total_count == -1 && eventModel.Config.challenge_times == -1)
        {
            // Neither the point nor the event has a limit (-1), so both outputs are -1.
            haveCount = -1;
            limitCount = -1;
        }
        else if(total_count == -1)//事件有有限个数
        {
            // Only the event is limited: haveCount is its allowance and limitCount what remains,
            // floored at 0.
            haveCount = eventModel.Config.challenge_times;
            limitCount = Mathf.Max(0,eventModel.Config.challenge_times - eventModel.FinishCount);
        }
        else if (eventModel.Config.challenge_times == -1)
        {
            haveCount = total_count;
            limitCount = Mathf.Max(0, total_count - GetExplorFinishCount());
        }
        else
        {
            // When both are limited, the smaller allowance and the smaller remainder win. For
            // example, total_count 5 with 4 point completions and an event allowing 3 with 1 done
            // gives haveCount 3 and limitCount min(1, 2) = 1.
            haveCount = Mathf.Min(total_count, eventModel.Config.challenge_times);
            int exploreLimit = Mathf.Max(0, total_count- GetExplorFinishCount());
            int eventLimit = Mathf.Max(0, eventModel.Config.challenge_times - eventModel.FinishCount);
            limitCount = Mathf.Min(exploreLimit, eventLimit);
        }
    }

    /// <summary>
    ///     是否探索全部事件
    /// </summary>
    /// <returns></returns>
    public bool IsFinished()
    {
        // Applies the same test as the explored flag in CheckState, but evaluates the current
        // event flags on each call.
        foreach (MapEventModel model in PointEvents)
        {
            if (!model.isExplored )
            {
                if (model.Config.event_type == 1)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public MapEventModel MainEvent
    {
        get
        {
            // Returns the first unexplored event_type 1 event in the order events were added, and
            // returns null exactly when IsFinished is true.
            foreach (MapEventModel model in PointEvents)
            {
                if (!model.isExplored )
                {
                    if (model.Config.event_type == 1)
                    {
                        return model;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    ///     解锁的事件
    /// </summary>
    public List<MapEventModel> GetOpenEvents()
    {
        List<MapEventModel> list = new List<MapEventModel>();
        foreach (MapEventModel model in PointEvents)
        {
            if (model.isOpen)
            {
                list.Add(model);
            }
        }
        return list;
    }

    public List<MapEventModel> GetShowEvent()
    {
        List<MapEventModel> list = new List<MapEventModel>();
        foreach (MapEventModel model in PointEvents)
        {
            // Filters by CanShow, which also admits closed events whose predecessor is explored.
            if (model.CanShow())
            {
                list.Add(model);
            }
        }
        return list;
    }

    public static void Init(JsonData data)
    {
        foreach (var config in ConfigModel<MapExploreConfig>.Datas.Values)
        {
            MapExploreModel model = new MapExploreModel();
            model.id = "" + config.explore_id;
            model.config_id = config.explore_id;
            model.Config = config;
            model.position = config.position.ToPosition();
            Datas[model.id] = model;
            MapModel.AddOnePoint(model);
        }
        _dataChanged = true;
    }

    public static void AddEvent(MapEventModel model)
    {
        string mapid = model.Config.explore_id.ToString();
        // An event whose explore point is missing is not attached anywhere; it is only logged.
        if (Datas.ContainsKey(mapid))
        {
            Datas[mapid].AddPointEvent(model);
        }
        else
        {
            Utils.LogWarning("未找到探索点：" + mapid + "/" + model.id);
        }
    }

    public override void updateExtra(JsonData json)
    {
        // total_count is refreshed from the config and finish_count set to 0 before the early
        // return, so a null or array reply still resets them.
        base.updateExtra(json);
        total_count = Config.times;
        finish_count = 0;
        if (json == null || json.IsArray) return;
        // The reply is keyed by explore id. Each event receives this point's entry and reads its
        // own id from it, so counts nest as explore id, then event id.
        JsonData data = json[id];
        foreach (MapEventModel model in PointEvents)
        {
            model.updateExtra(data);
        }
    }

    /// <summary>
    ///     计算地图是否解锁
    /// </summary>
    public static void CheckOpenState()
    {
        foreach (MapExploreModel model in Datas.Values)
        {
            model.CheckState();
        }
    }

    /// <summary>
    /// 地图上所包含的探索点列表
    /// </summary>
    /// <param name="mapid"></param>
    /// <returns></returns>
    public static List<MapExploreModel> GetPointList(int mapid)
    {
        // Scans all points with the predicate on each call.
        return ListWith(o => o.Config.map_id == mapid);
    }

}
