/*
 * Keeps the player's social lists: follows, fans and blacklist keyed by user id, plus search
 * results and recommendations as plain lists. Server replies replace each collection through
 * ParseList. The keyed lists reuse any FriendModel already known under that id in any collection,
 * so one object can sit in several of them. SetRelation writes a changed relation into every
 * collection and into the cached FriendInfoModel.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 好友数据：关注、粉丝、黑名单、查找结果
/// </summary>
public class FriendDataModel : BaseDataModel
{
    public Dictionary<long, FriendModel> Follows = new Dictionary<long, FriendModel>();
    public Dictionary<long, FriendModel> Fans = new Dictionary<long, FriendModel>();
    public Dictionary<long, FriendModel> Blacks = new Dictionary<long, FriendModel>();

    public List<FriendModel> SearchList = new List<FriendModel>();
    public List<FriendModel> RecommendList = new List<FriendModel>();
    public SearchType searchType;

    //批量操作中
    public bool FollowBatch;
    public bool FansBatch;
    public bool BlackBatch;

    public int FollowMaxNum;
    public int BlackMaxNum;

    public int FollowCount { get { return Follows.Count; } }
    public int FansCount { get { return Fans.Count; } }
    public int BlackCount { get { return Blacks.Count; } }

    public void ResetData()
    {
        Follows.Clear();
        Fans.Clear();
        Blacks.Clear();
        SearchList.Clear();
        RecommendList.Clear();
        searchType = SearchType.None;
        FollowBatch = false;
        FansBatch = false;
        BlackBatch = false;
    }

    public FriendModel Get(long uid)
    {
        FriendModel model;
        // Lookup order is follows, fans, blacklist, search results, then recommendations. The
        // first match wins, and null is returned when no collection has the uid.
        if (Follows.TryGetValue(uid, out model) || Fans.TryGetValue(uid, out model) || Blacks.TryGetValue(uid, out model))
        {
            return model;
        }
        model = SearchList.Find(m => m != null && m.user_id == uid);
        if (model == null)
        {
            model = RecommendList.Find(m => m.user_id == uid);
        }
        return model;
    }

    public void UpdateFollows(JsonData data)
    {
        FollowMaxNum = data["max_num"].ToInt();
        ParseList(data["list"], Follows);
    }

    public void UpdateFans(JsonData data)
    {
        ParseList(data["list"], Fans);
    }

    public void UpdateBlacks(JsonData data)
    {
        BlackMaxNum = data["max_num"].ToInt();
        ParseList(data["list"], Blacks);
    }

    public void UpdateSearch(JsonData data)
    {
        ParseList(data["list"], SearchList);
    }

    public void UpdateRecommend(JsonData data)
    {
        ParseList(data["list"], RecommendList);
    }

    void ParseList(JsonData list, Dictionary<long, FriendModel> dic)
    {
        // The target dictionary is cleared before parsing, so models that were only in it come
        // back as new objects. A model still present in another collection is reused and updated
        // in place, which changes it there too.
        dic.Clear();
        foreach (JsonData item in list.ToArray())
        {
            FriendModel model = Get(item["user_id"].ToLong()) ?? new FriendModel();
            model.Update(item);
            dic[model.user_id] = model;
        }
    }

    void ParseList(JsonData list, List<FriendModel> models)
    {
        models.Clear();
        foreach (JsonData item in list.ToArray())
        {
            // Search and recommendation rows are always new objects and are not shared with the
            // keyed lists.
            FriendModel model = new FriendModel();
            model.Update(item);
            models.Add(model);
        }
    }

    /// <summary>
    /// 关系变化后，同步各列表和好友信息
    /// </summary>
    public void SetRelation(FriendModel model)
    {
        long uid = model.user_id;
        // Membership follows from the relation: All puts the user in both follows and fans,
        // InMyBlack puts them only in the blacklist, and None removes them from all three. For
        // example, SetFollow on Fans gives All, so the model joins Follows and stays in Fans.
        SetIn(Follows, model, model.Relation == FriendRelation.Follow || model.Relation == FriendRelation.All);
        SetIn(Fans, model, model.Relation == FriendRelation.Fans || model.Relation == FriendRelation.All);
        SetIn(Blacks, model, model.Relation == FriendRelation.InMyBlack);
        foreach (FriendModel m in SearchList)
        {
            if (m != null && m.user_id == uid) m.Relation = model.Relation;
        }
        foreach (FriendModel m in RecommendList)
        {
            if (m.user_id == uid) m.Relation = model.Relation;
        }
        FriendInfoModel info;
        // The detailed info cache keyed by uid is updated as well, when it holds this user.
        if (FriendInfoModel._datas.TryGetValue(uid, out info))
        {
            info.relation = model.Relation;
        }
    }

    public void SetRelation(FriendInfoModel info)
    {
        // Uses the existing shared model when there is one, so every list holding it sees the
        // change; a new model is built from the info only when none is found.
        FriendModel model = Get(info.user_id);
        if (model == null)
        {
            model = FriendModel.FromInfo(info);
        }
        model.Relation = info.relation;
        SetRelation(model);
    }

    static void SetIn(Dictionary<long, FriendModel> dic, FriendModel model, bool isIn)
    {
        if (isIn)
        {
            dic[model.user_id] = model;
        }
        else
        {
            dic.Remove(model.user_id);
        }
    }
}
