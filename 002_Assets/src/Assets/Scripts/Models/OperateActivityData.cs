/*
 * Parses the server's activity list into per-type lists kept in one dictionary. It then links each
 * main activity to its child activities and story models, requests follow-up data for quest maps
 * and boss activities, and sends an "OperateActivity" message. Query methods return new lists with
 * expired entries filtered out. Filtering also deletes those entries from the shared dictionary,
 * and deleting a main activity deletes its children as well. Rank rewards are sorted by rank and
 * given display ranges.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Main activities are deserialized as this subclass, so the later casts from the Main list
/// succeed. child_act holds child act ids separated by ':'.
/// </summary>
public class OperateActivityMainModel : OperateActivityModel
{
    public int store_start_time;
    public int store_end_time;
    public string child_act;
    public List<OperateActivityModel> ChildAct = new List<OperateActivityModel>();
    public List<StoryModel> Storys = new List<StoryModel>();

    /// <summary>
    /// Valid only while neither the activity end nor the store end has passed, so an earlier store
    /// end closes the activity early.
    /// </summary>
    public override bool IsValid()
    {
        var now = GameTimeTool.ServerTime();
        return now <= end_time && now <= store_end_time;
    }
}

public class OperateActivityModel
{
    public int type;
    public string act_name;
    public int map_id;
    public int start_time;
    public int end_time;
    public int icon_id;
    public int act_store_id;
    public int currency_type;
    public int act_story_type;
    public int create_time;
    public int task_act_open;
    public int act_id;
    public int main_act_id;
    public string act_des;
    public int boss_event_id;
    public int update_time;
    public int build_id;
    public JsonData story;
    public List<RankRewardModel> rankRewardList;

    /// <summary>
    /// Valid until end_time inclusive. start_time is not checked.
    /// </summary>
    public virtual bool IsValid()
    {
        var now = GameTimeTool.ServerTime();
        return now <= end_time;
    }

    /// <summary>
    /// Resolves the sprite through two config lookups and returns null if either lookup is missing.
    /// The path is ImageActivityPath followed by icon_big.
    /// </summary>
    public SpriteInfo GetIcon()
    {
        var iconConfig = ConfigModel<ActivityIconConfig>.Get(icon_id);
        if (iconConfig == null)
        {
            return null;
        }
        var resConfig = ConfigModel<ResourcesConfig>.Get(iconConfig.resources);
        if (resConfig == null)
        {
            return null;
        }
        var path = PathInfo.ImageActivityPath + resConfig.icon_big;
        var spr = Loader.GetSpriteInfo(path);
        return spr;
    }

    /// <summary>
    /// Example: ranks 10, 1 and 3 sort to 1, 3, 10. Rank 1 is not above lastRank 1, so it keeps the
    /// zero range. Rank 3 gets (2,3) and rank 10 gets (4,10).
    /// </summary>
    public void ParserRankReward(JsonData data)
    {
        if (data == null) return;
        rankRewardList = JsonMapper.ToObject<List<RankRewardModel>>(data["rank_reward"].ToJson());
        rankRewardList.Sort((m1, m2) => { return m1.rank.CompareTo(m2.rank); });
        // lastRank is the first rank not yet covered by an earlier entry.
        int lastRank = 1;
        foreach (var rankModel in rankRewardList)
        {
            if (rankModel.rank > lastRank)
            {
                rankModel.rankRange = new Vector2Int(lastRank, rankModel.rank);
            }

            lastRank = rankModel.rank + 1;
        }
    }
}

public class RankRewardModel
{
    public int rank;
    public Reward reward;
    public Vector2Int rankRange = Vector2Int.zero; //用于显示区间排名奖励
}

public class OperateActivityData : BaseDataModel
{
    /// <summary>
    /// GetActivityTaskActID compares this activity's main_act_id with the main activities' ids.
    /// </summary>
    public OperateActivityModel currAct;
    /// <summary>
    /// Values match the server "type" field, which is cast directly. A value outside this enum
    /// still becomes its own dictionary key.
    /// </summary>
    public enum ActType
    {
        All = -1,
        Main = 0,
        Quest = 1,
        Boss = 2,
        Build = 3
    }

    /// <summary>
    /// A new random value from 0 to 99999 is generated on every parse.
    /// </summary>
    public int ID;
    /// <summary>
    /// Maps each activity type to its list of activities. It is rebuilt by ParserData and trimmed
    /// by every expiry check.
    /// </summary>
    private Dictionary<ActType, List<OperateActivityModel>> _activityDic = new Dictionary<ActType, List<OperateActivityModel>>();

    public void ParserData(JsonData data)
    {
        if (data == null) return;
        ID = Utils.Rand.Next() % 100000;
        Utils.Log("运营活动////////" + data.ToJson());
        // Clearing the dictionary makes each parse replace all earlier activities instead of
        // merging with them.
        _activityDic.Clear();
        var typeData = data.ToArray();
        // Holds only non-main activities by act_id, for linking to main activities. Add throws on
        // a duplicate act_id.
        Dictionary<int, OperateActivityModel> childActDic = new Dictionary<int, OperateActivityModel>();
        foreach (var typeModel in typeData)
        {
            var type = typeModel["type"].ToInt();
            var typeValue = (ActType) type;
            if (!_activityDic.ContainsKey(typeValue))
            {
                _activityDic.Add(typeValue, new List<OperateActivityModel>());
            }

            var modelList = _activityDic[typeValue];
            var actData = typeModel["act"].ToArray();
            // A type with no activities still keeps an empty list under its key.
            if (actData == null || actData.Count == 0) continue;
            foreach (var actModel in actData)
            {
                if (typeValue == ActType.Main)
                {
                    var model = JsonMapper.ToObject<OperateActivityMainModel>(actModel.ToJson());
                    model.type = type;
                    modelList.Add(model);
                    continue;
                }

                var am = JsonMapper.ToObject<OperateActivityModel>(actModel.ToJson());
                am.type = type;
                modelList.Add(am);
                childActDic.Add(am.act_id, am);
            }
        }

        // Every quest activity whose map exists locally marks that map open, and all such map ids
        // go in one request. An empty array is sent if none is found.
        if (_activityDic.ContainsKey(ActType.Quest))
        {
            List<int> maps = new List<int>();
            foreach (var actModel in _activityDic[ActType.Quest])
            {
                var map = UserModel<MapModel, MapConfig>.Get(actModel.map_id);
                if (map != null)
                {
                    maps.Add(actModel.map_id);
                    map.isOpen = true;
                }
            }

            QuestRequest.GetMapsInfo(maps.ToArray());
        }

        if (_activityDic.ContainsKey(ActType.Main))
        {
            foreach (var actModel in _activityDic[ActType.Main])
            {
                var main = actModel as OperateActivityMainModel;
                if (!string.IsNullOrEmpty(main.child_act))
                {
                    // For example, "12:15" gives ids 12 and 15. Ids with no matching child are
                    // skipped.
                    var childIds = main.child_act.Split(':');
                    foreach (var id in childIds)
                    {
                        var actId = CSharpExtensions.ToInt(id);
                        if (childActDic.ContainsKey(actId))
                        {
                            var child = childActDic[actId];
                            // This back-link is what GetActivityTaskActID uses to find a child's
                            // main activity.
                            child.main_act_id = actModel.act_id;
                            main.ChildAct.Add(child);
                        }
                    }
                }

                // Attaches every story whose StoryTownConfig type_son equals act_story_type. Story
                // ids with no model are logged and skipped.
                foreach (var pair in ConfigModel<StoryTownConfig>.Datas)
                {
                    if (main.act_story_type == pair.Value.type_son)
                    {
                        var storyModel = StoryModel.Get(pair.Value.id);
                        if(storyModel == null)
                            Debug.LogError(string.Format("活动{0}配置了表格中不存在的剧情:{1}",main.act_id,pair.Value.id));
                        else
                            main.Storys.Add(storyModel);
                    }
                }

                main.Storys.Sort((a, b) => { return a.StoryTownConfig.index.CompareTo(b.StoryTownConfig.index); });
            }
        }

        // This runs after the Main linking step, whatever types were present.
        ModelMgr.GetInstance().GetModel<RedDotDataModel>().TriggerStoryRedDot();

        if (_activityDic.ContainsKey(ActType.Boss))
        {
            foreach (var actModel in _activityDic[ActType.Boss])
            {
                BossActivityRequest.BossActInfo(actModel.act_id);
            }
        }
        
        Request.SendMessage("OperateActivity", "__");
    }

    /// <summary>
    /// Returns the act_id of currAct's main activity, but only if that main activity has
    /// task_act_open == 1 and is still valid. Otherwise it returns -1. No expired entries are
    /// removed here.
    /// </summary>
    public int GetActivityTaskActID()
    {
        int result = -1;
        if (currAct == null)
            result = -1;
        else
        {
            List<OperateActivityModel> activity;
            if (_activityDic.TryGetValue(ActType.Main, out activity))
            {
                if (activity == null || activity.Count == 0) result = -1;
                else
                {
                    var find = activity.Find(m => 
                        m.act_id == currAct.main_act_id
                        && m.task_act_open == 1
                        && m.IsValid());
                    result = find == null ? -1 : find.act_id;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Keeps main activities whose act_store_id is at least 100 and whose store has not closed.
    /// GetActivitiesByType has already dropped activities past end_time, so a store that outlasts
    /// its activity is not returned.
    /// </summary>
    public List<OperateActivityMainModel> GetActivityStores()
    {
        List<OperateActivityMainModel> storeActData = new List<OperateActivityMainModel>();
        List<OperateActivityModel> activityList = GetActivitiesByType(ActType.Main);
        var now = GameTimeTool.ServerTime();
        foreach (var actModel in activityList)
        {
            var main = actModel as OperateActivityMainModel;
            if (main.act_store_id >= 100 && main.store_end_time >= now)
            {
                storeActData.Add(main);
            }
        }

        return storeActData;
    }

    /// <summary>
    /// All goes to GetAllActivities. Any other type returns a filtered copy, which is an empty list
    /// when the type is absent.
    /// </summary>
    public List<OperateActivityModel> GetActivitiesByType(ActType type)
    {
        if (type == ActType.All)
        {
            return GetAllActivities();
        }

        List<OperateActivityModel> result = new List<OperateActivityModel>();
        if (_activityDic.ContainsKey(type))
        {
            result.AddRange(_activityDic[type]);
            CheckTimeOut(result);
        }

        return result;
    }

    /// <summary>
    /// 获取小红点，标题栏图标等 需要显示的运营活动子活动
    /// </summary>
    /// <returns></returns>
    public List<OperateActivityModel> GetNeedShowActivities()
    {
        List<OperateActivityModel> result = new List<OperateActivityModel>();
        foreach (var pair in _activityDic)
        {
            if (pair.Key == ActType.Main || pair.Key == ActType.Build)
                continue;
            result.AddRange(pair.Value);
        }

        CheckTimeOut(result);
        return result;
    }

    /// <summary>
    /// A linear search over all activities after the expiry purge. It returns null if the id is
    /// missing or has expired.
    /// </summary>
    public OperateActivityModel GetActivityById(int actId)
    {
        var allActivity = GetAllActivities();
        foreach (var model in allActivity)
        {
            if (model.act_id == actId)
            {
                return model;
            }
        }

        return null;
    }

    /// <summary>
    /// Only the matched entry is checked for expiry. An expired match is removed, along with its
    /// children, and null is returned.
    /// </summary>
    public OperateActivityMainModel GetActivityByMainId(int mainId)
    {
        if (!_activityDic.ContainsKey(ActType.Main))
        {
            return null;
        }

        foreach (var model in _activityDic[ActType.Main])
        {
            if (model.act_id == mainId)
            {
                int now = GameTimeTool.ServerTime();
                if (now > model.end_time)
                {
                    RemoveActivity(model);
                    return null;
                }

                return model as OperateActivityMainModel;
            }
        }

        return null;
    }

    public List<OperateActivityModel> GetAllActivities()
    {
        List<OperateActivityModel> result = new List<OperateActivityModel>();
        foreach (var pair in _activityDic)
        {
            result.AddRange(pair.Value);
        }

        CheckTimeOut(result);
        return result;
    }

    /// <summary>
    /// Expired entries are collected first and removed afterwards, because removing while iterating
    /// targetList would break the enumeration. They are removed from both the caller's list and the
    /// dictionary.
    /// </summary>
    private void CheckTimeOut(List<OperateActivityModel> targetList)
    {
        int now = GameTimeTool.ServerTime();
        List<OperateActivityModel> timeOut = new List<OperateActivityModel>();

        foreach (var model in targetList)
        {
            if (now > model.end_time)
            {
                timeOut.Add(model);
            }
        }

        foreach (var model in timeOut)
        {
            RemoveActivity(model);
            targetList.Remove(model);
        }
    }

    /// <summary>
    /// Type 0 is Main, so its children are removed recursively too. Children removed this way stay
    /// in a caller's list for the current call unless they have expired themselves. Removing an
    /// entry that is already gone has no effect.
    /// </summary>
    private void RemoveActivity(OperateActivityModel model)
    {
        if (model.type == 0)
        {
            _activityDic[ActType.Main].Remove(model);
            foreach (var child in (model as OperateActivityMainModel).ChildAct)
            {
                RemoveActivity(child);
            }
        }
        else
        {
            _activityDic[(ActType)model.type].Remove(model);
        }
    }
}
