/*
 * Tracks each map event's progress from MapEventConfig: whether it is open, whether it is
 * explored, and how often it was completed. Init creates one model per config, attaches it to its
 * explore point and links each predecessor to its successor. UpdateEventId then stores the
 * server's progress ids, recomputes open states and picks the next event. CheckOpenState finishes
 * by cascading to MapExploreModel and MapModel, which read the flags set here. Explore points
 * should exist before Init runs, because AddEvent only logs a warning when a point is missing.
 */
using LitJson;
using UnityEngine;

/// <summary>
///     探索点下的事件（任务）
/// </summary>
public class MapEventModel : UserModel<MapEventModel, MapEventConfig>
{
    /// <summary>
    /// Looks the explore point up by the config's explore_id on every access.
    /// </summary>
    public MapExploreModel Explore
    {
        get { return UserModel<MapExploreModel, MapExploreConfig>.Get(Config.explore_id); }
    }

    public int explore_Time;
    public bool isOpen;
    public bool isExplored;
    public int FinishCount;
    public int next_event_id;
    /// <summary>
    /// Progress ids from the server: last_event_id and latest_event_id drive the main line, and
    /// act_latest_event_id drives story-act progress. A value of 0 means not yet set.
    /// </summary>
    public static int last_event_id;
    public static int latest_event_id;

    public static int act_latest_event_id;
    //事件跳转点的事件ID
    public static MapEventModel latest_next_event;
    public static MapEventModel act_latest_next_event;

    public MapEventModel() { }
    public override void updateExtra(JsonData json)
    {
        // Expects an object keyed by event id whose value is the completion count. A null, array
        // or missing entry leaves the model untouched and skips even the base update.
        if (json == null || json.IsArray || json[id] == null)
        {
            return;
        }
        base.updateExtra(json);
        FinishCount = json[id].ToInt();
        // Any completion counts as explored; a count of 2 gives true.
        isExplored = FinishCount > 0;
    }

    public static int last_map_id
    {
        get
        {
            // The getter writes the fallback id into the static field, so later reads see it
            // instead of 0; latest_map_id does the same.
            if (last_event_id == 0)
                last_event_id = 10010101;//动态列表第一页 临时处理
            return ConfigModel<MapEventConfig>.Get(last_event_id, true).map_id;
        }
    }
    public static int latest_map_id
    {
        get
        {
            if (latest_event_id == 0)
                latest_event_id = 10010101;//战斗结算为空 临时处理
            return ConfigModel<MapEventConfig>.Get(latest_event_id, true).map_id;
        }
    }
    public static void Init(JsonData data)
    {
        foreach (var config in ConfigModel<MapEventConfig>.Datas.Values)
        {
            MapEventModel model = new MapEventModel();
            model.id = "" + config.event_id;
            model.config_id = config.event_id;
            model.Config = config;
            Datas[model.id] = model;
            MapExploreModel.AddEvent(model);//加入所属探索点
        }
        // Runs as a second pass after every model exists, so predecessor lookups work regardless
        // of config order. A predecessor with several successors keeps whichever one is processed
        // last.
        foreach (var config in ConfigModel<MapEventConfig>.Datas.Values)
        {
            if (config.prev_event_id <= 0) continue;
            MapEventModel preEvent = Datas[config.prev_event_id.ToString()];
            preEvent.next_event_id = config.event_id;
        }
        UpdateEventId(data);
        _dataChanged = true;
    }
    public static void UpdateEventId(JsonData data)
    {
        // Each id is replaced only when present in the data, so a partial reply keeps the previous
        // values.
        if (data["last_event_id"] != null)
            last_event_id = data["last_event_id"].ToInt();
        if(data["latest_event_id"]!=null)
            latest_event_id = data["latest_event_id"].ToInt();
        if (data["story_act_max_event_id"] != null)
            act_latest_event_id = data["story_act_max_event_id"].ToInt();
        // Open states are computed first, then SetNextMap, whose result is read on the next line.
        CheckOpenState();
        SetNextMap();
        QuestViewHelper.UpdateLastMapId(latest_next_event.Config.event_id);
        
    }

    /// <summary>
    ///     计算当前主线进度
    /// </summary>
    public static void CheckOpenState()
    {
        foreach (MapEventModel model in Datas.Values)
        {
            MapModel map = UserModel<MapModel, MapConfig>.Get(model.Config.map_id);
            // Events on type 2 maps are judged by that map's own story_act_max_event_id. All other
            // events, including those whose map model is not found, use the global
            // latest_event_id.
            if (map != null && map.Config.map_type == 2)
            {
                if (map.story_act_max_event_id>0)
                {
                    // An event is open when its predecessor id is within progress: with progress
                    // 105, prev 105 opens and prev 106 doesn't. Only event_type 1 gets its
                    // explored flag from the id comparison.
                    model.isOpen = model.Config.prev_event_id <= map.story_act_max_event_id;
                    if (model.Config.event_type == 1)
                    {
                        model.isExplored = model.Config.event_id <= map.story_act_max_event_id;
                    }
                }
                else
                {
                    // With no progress on the map, only events without a predecessor open.
                    model.isOpen = model.Config.prev_event_id == 0;
                }
                // 如果是场景奇遇点的话就要强制打开场景奇遇点
                if (model.Config.prev_event_id > 0)
                {
                    // If the predecessor's explore point has autoquest_type 4 or 5, the event with
                    // index 1 is forced open regardless of progress.
                    MapExploreConfig explorepoint = ConfigModel<MapExploreConfig>.Get(ConfigModel<MapEventConfig>.Get(model.Config.prev_event_id, true).explore_id, true);
                    if (explorepoint.autoquest_type == 4 || explorepoint.autoquest_type == 5)
                    {
                        if (model.Config.index == 1)
                        {
                            model.isOpen = true;
                        }
                    }
                }
            }
            else
            {
                model.isOpen = model.Config.prev_event_id <= latest_event_id;
                if (model.Config.event_type == 1)
                {
                    model.isExplored = model.Config.event_id <= latest_event_id;
                }
            }

        }
        // Runs after every event flag is set, because explore points and maps derive their state
        // from these flags.
        MapExploreModel.CheckOpenState();
        MapModel.CheckOpenState();
    }
    /// <summary>
    /// 设置当前进行的事件点
    /// </summary>
    public static void SetNextMap()
    {
        // The current event is the successor of the latest_event_id event. If that event has no
        // successor, it stays current. If the id is unknown (for example 0), a fixed default event
        // is used. The story-act id follows the same rule below.
        MapEventModel nextmodel = Get(latest_event_id.ToString());
        if (nextmodel == null)
        {
            nextmodel = Get("10010101");
            latest_next_event = nextmodel;
        }
        else
        {
            if (nextmodel.next_event_id <= 0)
            {
                latest_next_event = nextmodel;
                Utils.Log("没有后续事件："+nextmodel.id);
            }else 
                latest_next_event = Get(nextmodel.next_event_id.ToString());
        }
        //剧情活动
        MapEventModel nextmodel_act = Get(act_latest_event_id.ToString());
        if (nextmodel_act == null)
        {
            nextmodel_act = Get("10010101");
            act_latest_next_event = nextmodel_act;
        }
        else
        {
            if (nextmodel_act.next_event_id <= 0)
            {
                act_latest_next_event = nextmodel_act;
                Utils.Log("没有后续事件：" + nextmodel_act.id);
            }
            else
                act_latest_next_event = Get(nextmodel_act.next_event_id.ToString());
        }
    }
    /// <summary>
    /// 战斗结束的动态展示点
    /// </summary>
    /// <returns></returns>
    public bool CanShow()
    {
        // A configured entry condition overrides the open flag entirely. In each branch that
        // allows showing, an explored event shows only if is_repeat is above 0.
        if (Config.IntoCondition.Unit != null)
        {
            if (Config.IntoCondition.CanEnter())
            {
                return isExplored ? Config.is_repeat > 0 : true;
            }
            return false;
        } else
        if (isOpen)
        {
            return isExplored ? Config.is_repeat > 0 : true;
        }
        else
        {
            // A closed event that isn't event_type 1 still shows once its predecessor is explored.
            if (Config.event_type != 1 && Config.prev_event_id > 0)
            {
                MapEventModel preEvent = Get(Config.prev_event_id.ToString());
                return preEvent.isExplored ? isExplored ? Config.is_repeat > 0 : true : false;
            }
            return false;
        }
    }

    /// <summary>
    /// 掉落最高的沙漏
    /// </summary>
    /// <returns></returns>
    public int RewardRarity()
    {
        return Config.Reward.Unit.rarity;
    }

    //剩余挑战次数
    public int SurplusChallengeTime
    {
        get
        {
            // With 3 allowed and 1 done this gives 2. For unlimited (-1) it goes negative, which
            // CanAgainBattle handles separately.
            return Config.challenge_times - FinishCount;
        }
    }

    //是否还可以挑战
    public bool CanAgainBattle
    {
        get
        {
            // A challenge_times of -1 means unlimited attempts.
            return Config.challenge_times == -1 || SurplusChallengeTime > 0;
        }
    }
}
