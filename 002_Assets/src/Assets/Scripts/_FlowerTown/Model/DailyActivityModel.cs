/*
 * Holds the daily activities sent by the server, grouped into map, town, role and task lists plus
 * one combined list that shares the same instances. ParserData empties every list, refills them
 * from objects keyed by activity id, then sends a "DailyActivity" message. GetDailyActivities
 * first drops expired entries from the requested list and keeps the other lists in step, then
 * optionally filters by exact type. A category is derived as type / 100. DailyActivityModel stores
 * one activity's fields and lazily loads its icon config for icon, name and formatted description.
 */
using LitJson;
using System.Collections.Generic;

public class DailyActivityData : BaseDataModel
{
    /// <summary>
    /// The values match type / 100: type 103 gives 1, which is Map.
    /// </summary>
    public enum ActivityType
    {
        All = -1,
        None = 0,
        Map = 1,
        Town = 2,
        Role = 3,
        Task = 4
    };

    /// <summary>
    /// Every instance here also sits in one category list, so a removal has to reach both lists or
    /// they drift apart.
    /// </summary>
    private List<DailyActivityModel> allActivities = new List<DailyActivityModel>();
    private List<DailyActivityModel> mapActivities = new List<DailyActivityModel>();
    private List<DailyActivityModel> townActivities = new List<DailyActivityModel>();
    private List<DailyActivityModel> roleActivities = new List<DailyActivityModel>();
    private List<DailyActivityModel> taskActivities = new List<DailyActivityModel>();
    
    public void ParserData(JsonData data)
    {
        if (data == null)
        {
            return;
        }

        Utils.Log("日常活动////////" + data.ToJson());
        
        allActivities.Clear();
        mapActivities.Clear();
        townActivities.Clear();
        roleActivities.Clear();
        taskActivities.Clear();

        // Each category is a JSON object mapping an activity id string to that activity's fields.
        // A missing category leaves its list empty.
        JsonData dataJson = data["map"];
        if (dataJson != null)
        {
            AddActivities(dataJson.ToObject(), mapActivities);
        }
        dataJson = data["town"];
        if (dataJson != null)
        {
            AddActivities(dataJson.ToObject(), townActivities);
        }
        dataJson = data["role"];
        if (dataJson != null)
        {
            AddActivities(dataJson.ToObject(), roleActivities);
        }
        dataJson = data["task"];
        if (dataJson != null)
        {
            AddActivities(dataJson.ToObject(), taskActivities);
        }
        
        // Sent only after every list has been refilled, so listeners read complete data.
        Request.SendMessage("DailyActivity","__");
    }

    void AddActivities(IDictionary<string, JsonData> dic,List<DailyActivityModel> targetList)
    {
        if (dic == null)
        {
            return;
        }
        foreach (KeyValuePair<string, JsonData> kv in dic)
        {
            DailyActivityModel dam = JsonMapper.ToObject<DailyActivityModel>(kv.Value.ToJson());
            // act_id comes from the key, not the body. A non-numeric key is logged, and the
            // activity is still added with act_id 0.
            if (!int.TryParse(kv.Key, out dam.act_id))
            {
                Utils.LogError(string.Format("DailyActivityModel 的 act_id（{0}） 赋值失败！", kv.Key));
            }
            targetList.Add(dam);
            allActivities.Add(dam);
        }
    }

    /// <summary>
    /// With typeValue -1, the internal list itself is returned, so callers that change it change
    /// the model. Any other value keeps only entries whose full type equals it (for example 103),
    /// not entries of a category.
    /// </summary>
    public List<DailyActivityModel> GetDailyActivities(ActivityType type,int typeValue = -1)
    {
        switch (type)
        {
            case ActivityType.All:
                CheckTimeOut(allActivities);
                return FilterByTypeValue(allActivities, typeValue);
            case ActivityType.Map:
                CheckTimeOut(mapActivities);
                return FilterByTypeValue(mapActivities, typeValue);
            case ActivityType.Town:
                CheckTimeOut(townActivities);
                return FilterByTypeValue(townActivities, typeValue);
            case ActivityType.Role:
                CheckTimeOut(roleActivities);
                return FilterByTypeValue(roleActivities, typeValue);
            case ActivityType.Task:
                CheckTimeOut(taskActivities);
                return FilterByTypeValue(taskActivities, typeValue);
            default:
                // None or an unknown value gives a new empty list.
                return new List<DailyActivityModel>(0);
        }
    }

    List<DailyActivityModel> FilterByTypeValue(List<DailyActivityModel> targetList,int typeValue)
    {
        if(typeValue == -1)
        {
            return targetList;
        }
        else
        {
            List<DailyActivityModel> result = new List<DailyActivityModel>();
            foreach (DailyActivityModel ac in targetList)
            {
                if(ac.type == typeValue)
                {
                    result.Add(ac);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Entries whose end_time is earlier than server time are dropped; end_time equal to server
    /// time is still kept. Removals are gathered first because removing inside the foreach would
    /// break the enumeration.
    /// </summary>
    void CheckTimeOut(List<DailyActivityModel> targetList)
    {
        int serverTime = GameTimeTool.ServerTime();
        List<DailyActivityModel> rmList = new List<DailyActivityModel>();
        foreach (DailyActivityModel daModel in targetList)
        {
            if (serverTime > daModel.end_time)
            {
                rmList.Add(daModel);
            }
        }
        // When pruning the combined list, each entry's category list is found from type / 100. An
        // entry whose category is All, None or out of range is removed from allActivities only.
        if (targetList == allActivities)
        {
            foreach (DailyActivityModel dam in rmList)
            {
                switch((ActivityType)(dam.type/100))
                {
                    case ActivityType.All:
                        break;
                    case ActivityType.None:
                        break;
                    case ActivityType.Map:
                        mapActivities.Remove(dam);
                        break;
                    case ActivityType.Town:
                        townActivities.Remove(dam);
                        break;
                    case ActivityType.Role:
                        roleActivities.Remove(dam);
                        break;
                    case ActivityType.Task:
                        taskActivities.Remove(dam);
                        break;
                }
                allActivities.Remove(dam);
            }
        }
        else
        {
            // A category list prunes itself and the combined list, but expired entries in other
            // category lists stay until those lists are requested.
            foreach (DailyActivityModel dam in rmList)
            {
                targetList.Remove(dam);
                allActivities.Remove(dam);
            }
        }
    }
}

/// <summary>
/// Public fields are filled by JsonMapper from the server object by name. act_id is filled from the
/// key afterwards.
/// </summary>
public class DailyActivityModel
{
    public int act_id;
    public int start_time;
    public int end_time;
    public int type;
    public int son_type;
    public int rate;
    public int open_id;
    public int icon_id;

    /// <summary>
    /// Loaded from icon_id on the first call to any getter and reused after that, so a later change
    /// to icon_id is not picked up.
    /// </summary>
    private ActivityIconConfig config;
    public SpriteInfo GetIcon()
    {
        if (config == null)
        {
            config = ConfigModel<ActivityIconConfig>.Get(icon_id);
        }
        return config.GetIcon();
    }

    public SpriteInfo GetSmallIcon()
    {
        if (config == null)
        {
            config = ConfigModel<ActivityIconConfig>.Get(icon_id);
        }
        return config.GetSmallIcon();
    }

    public string GetActivityName()
    {
        if (config == null)
        {
            config = ConfigModel<ActivityIconConfig>.Get(icon_id);
        }
        return config.name;
    }

    public string GetActivityDescription()
    {
        if (config == null)
        {
            config = ConfigModel<ActivityIconConfig>.Get(icon_id);
        }
        // rate is scaled by 0.001 in every branch, so rate 1500 shows as 1.5.
        DailyActivityData.ActivityType dType = (DailyActivityData.ActivityType)(type/100);
        if (dType == DailyActivityData.ActivityType.Map)
        {
            // Map types 103 and 107 format with the rate alone, whatever son_type is.
            if (type == 103 || type == 107)
            {
                return string.Format(config.description, rate * 0.001f);
            }
            else
            {
                // son_type picks the name inserted before the rate: 1 uses the map name (except
                // type 108), 2 the explore name and 3 the event name, each looked up by open_id.
                if (son_type == 1)
                {
                    if (type == 108)
                    {
                        return string.Format(config.description, rate * 0.001f);
                    }
                    else
                    {
                        MapConfig mc = ConfigModel<MapConfig>.Get(open_id);
                        return string.Format(config.description, mc.map_name, rate * 0.001f);
                    }
                }
                else if (son_type == 2)
                {
                    MapExploreConfig mec = ConfigModel<MapExploreConfig>.Get(open_id);
                    return string.Format(config.description, mec.explore_name, rate * 0.001f);
                }
                else if (son_type == 3)
                {
                    MapEventConfig mec = ConfigModel<MapEventConfig>.Get(open_id);
                    return string.Format(config.description, mec.event_name, rate * 0.001f);
                }
                else if (son_type == 4)
                {                   
                    return string.Format(config.description, rate * 0.001f);
                }
            }
        }
        // Non-map activities, and map activities with an unmatched son_type, use the rate alone.
        return string.Format(config.description, rate * 0.001f);
    }
}
