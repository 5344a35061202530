/*
 * Groups emote configurations into per-item groups for a paged emote picker, and keeps the group
 * order, selection and page state in static fields. Init must run first: it rebuilds the groups
 * from the emote config table, applies the player's saved order from local data (or moves free
 * groups to the front), and puts an empty often-used group at the front. Update then fills that
 * group, places the recommended groups and resets to page zero. ChangeGroupPos swaps two groups
 * and writes the order back to local data, where the next Init reads it.
 */
using LitJson;
using System.Collections.Generic;

public class EmoteGroupModel
{
    /// <summary>
    /// Equals the item_id of every emote in the group; it stays 0 for the often-used group, which
    /// SetEmoteGroupSort uses to leave that group out of the saved order.
    /// </summary>
    public int group_id;
    public EmoteGroupConfig config;
    public ItemConfig itemConfig;
    public bool isRecommended;

    private static EmoteGroupModel oftenUseGroup;

    public static EmoteGroupModel selectGroup;
    /// <summary>
    /// Six groups per page; Update uses the same count as a literal when it places recommended
    /// groups.
    /// </summary>
    private const int numOfPage = 6;

    /// <summary>
    /// _datas finds a group by id, while _list holds the display order, with the often-used group
    /// at the front after Init.
    /// </summary>
    private static Dictionary<int, EmoteGroupModel> _datas = new Dictionary<int, EmoteGroupModel>();
    private static List<EmoteGroupModel> _list = new List<EmoteGroupModel>();
    public static int pageIndex = 0;

    public List<EmoteConfig> emoteList = new List<EmoteConfig>();

    public bool isOpen
    {
        get
        {
            if (config == null)
            {
                return true;
            }
            if (config.EmoteCondition.Unit == null && config.EmoteCost.Unit == null)
            {
                return true;
            }
            bool costOK = true;
            if (config.EmoteCost.Unit != null)
            {
                ItemModel im = UserModel<ItemModel,ItemConfig>.Get(group_id.ToString());
                if (im == null || im.num < 1)
                {
                    costOK = false;
                }
            }
            bool conditionOK = true;
            if (config.EmoteCondition.Unit != null)
            {
                conditionOK = config.EmoteCondition.CanEnter();
            }
            return costOK && conditionOK;
        }
    }

    /// <summary>
    /// Saved order as a JSON array of group ids, loaded in Init and rewritten by SetEmoteGroupSort.
    /// </summary>
    static JsonData groupSort;

    /// <summary>
    /// Returns to page zero and selects the first group in display order that has emotes, so an
    /// empty often-used group is skipped; an empty list clears the selection.
    /// </summary>
    static void Reset()
    {
        pageIndex = 0;
        if (_list.Count > 0)
        {
            foreach (EmoteGroupModel m in _list)
            {
                if (m.emoteList.Count > 0)
                {
                    selectGroup = m;
                    break;
                }
            }
        }
        else
        {
            selectGroup = null;
        }
    }

    public static void Init()
    {
        _datas.Clear();
        _list.Clear();

        string groupSortStr = LocalData.GetString(LocalDataType.EmoteGroupSort,PlayerModel.user_id, string.Empty);
        if (!string.IsNullOrEmpty(groupSortStr))
        {
            groupSort = JsonMapper.ToObject(groupSortStr);
        }
        List<EmoteGroupModel> freeList = null;
        // Emotes are grouped by item_id, so group ids are item ids, and the order in which groups
        // first appear in the config table is the starting order.
        foreach (var kv in ConfigModel<EmoteConfig>.Datas)
        {
            int gid = kv.Value.item_id;
            if (_datas.ContainsKey(gid))
            {
                _datas[gid].emoteList.Add(kv.Value);
            }
            else
            {
                EmoteGroupModel m = new EmoteGroupModel();
                m.group_id = gid;
                m.config = ConfigModel<EmoteGroupConfig>.Get(gid);
                m.itemConfig = ConfigModel<ItemConfig>.Get(gid);
                m.emoteList.Add(kv.Value);
                _datas[gid] = m;
                _list.Add(m);
                if (m.config.EmoteCondition.Unit == null && m.config.EmoteCost.Unit == null)
                {
                    if (freeList == null)
                    {
                        freeList = new List<EmoteGroupModel>();
                    }
                    freeList.Add(m);
                }
            }
        }

        // With no saved order, free groups move to the front and keep their order among
        // themselves.
        if (groupSort == null)
        {
            if (freeList != null)
            {
                foreach (EmoteGroupModel m in freeList)
                {
                    _list.Remove(m);
                }
                _list.InsertRange(0, freeList);
            }
        }
        else
        {
            // Saved ids come first in saved order, ids missing from the table are ignored, and
            // groups not in the save follow in their existing order.
            List<EmoteGroupModel> sortList = new List<EmoteGroupModel>();
            IList<JsonData> reader = groupSort.ToArray();
            foreach(JsonData json in reader)
            {
                int gid = json.ToInt();
                if (_datas.ContainsKey(gid))
                {
                    sortList.Add(_datas[gid]);
                    _list.Remove(_datas[gid]);
                }
            }
            sortList.AddRange(_list);
            _list = sortList;
        }

        // The often-used group has no config, has id 0 and starts empty.
        oftenUseGroup = new EmoteGroupModel();
        _list.Insert(0, oftenUseGroup);
    }

    public static void Update(JsonData data)
    {
        // Uses oftenUseGroup, so Init must have run before this.
        JsonData constant = data["constant"];
        if (constant != null)
        {
            IList<JsonData> reader = constant.ToArray();
            // Only a non-empty "constant" array replaces the often-used emotes, and unknown emote
            // ids are dropped; otherwise the current list is kept.
            if (reader != null && reader.Count > 0)
            {
                oftenUseGroup.emoteList.Clear();
                foreach(JsonData json in reader)
                {
                    EmoteConfig em = ConfigModel<EmoteConfig>.Get(json.ToInt());
                    if (em != null)
                    {
                        oftenUseGroup.emoteList.Add(em);
                    }
                }
            }
        }

        JsonData recommend = data["recommend"];
        if (recommend != null)
        {
            IList<JsonData> reader = recommend.ToArray();
            if (reader != null && reader.Count > 0)
            {
                List<EmoteGroupModel> recommendRole = new List<EmoteGroupModel>();
                foreach (JsonData json in reader)
                {
                    int gid = json.ToInt();
                    if (_datas.ContainsKey(gid))
                    {
                        EmoteGroupModel m = _datas[gid];
                        m.isRecommended = true;
                        recommendRole.Add(m);
                    }
                }
                foreach (EmoteGroupModel m in recommendRole)
                {
                    _list.Remove(m);
                }
                // If everything fits on one page, recommended groups are appended. Otherwise they
                // are inserted so they end at the sixth slot, the end of the first page; for
                // example, 3 recommended among 10 others go in at index 3 and fill slots 3 to 5.
                // With more than five, they go right after the often-used group at index 1.
                if ((_list.Count + recommendRole.Count) <= 6)
                {
                    _list.AddRange(recommendRole);
                }
                else if (_list.Contains(oftenUseGroup))
                {
                    if (recommendRole.Count <= 5)
                    {
                        _list.InsertRange(6 - recommendRole.Count, recommendRole);
                    }
                    else
                    {
                        _list.InsertRange(1, recommendRole);
                    }
                }
                else
                {
                    if (recommendRole.Count <= 6)
                    {
                        _list.InsertRange(6 - recommendRole.Count, recommendRole);
                    }
                    else
                    {
                        _list.InsertRange(0, recommendRole);
                    }
                }
            }
        }

        Reset();
    }

    /// <summary>
    /// 当前选中的表情
    /// </summary>
    public static EmoteConfig SelectEmote;

    public static void SetSelectEmote(EmoteConfig config)
    {
        SelectEmote = config;
    }

    /// <summary>
    /// 表情发送成功，放到常用的最前面
    /// </summary>
    public static void SetEmoteSuccess()
    {
        // Moves the sent emote to the front of the often-used list; if it was not there, Remove
        // changes nothing and Insert adds it.
        oftenUseGroup.emoteList.Remove(SelectEmote);
        oftenUseGroup.emoteList.Insert(0, SelectEmote);
    }

    /// <summary>
    /// 回到第一页，选中第一组的第一个表情
    /// </summary>
    public static void ResetData()
    {
        Reset();
        // Reset only picks a group that has at least one emote, so index 0 exists whenever Reset
        // found one.
        SelectEmote = selectGroup != null ? selectGroup.emoteList[0] : null;
    }

    public static int GetStartIndex()
    {
        // Pulls the last page back so it shows a full page when it can. For 14 groups on pageIndex
        // 2: start 12, only 2 left, so start becomes 8 and groups 8 to 13 show. With 4 groups,
        // start would be -2 and is set to 0.
        int start = pageIndex * numOfPage;
        int end = _list.Count - start;
        if (end < numOfPage)
        {
            start -= numOfPage - end;
            if (start < 0)
            {
                start = 0;
            }
        }
        return start;
    }

    public static bool HaveNextPage()
    {
        // For 12 groups on page 1, 12 < 12 is false, so there is no next page.
        return (pageIndex + 1) * numOfPage < _list.Count;
    }

    public static bool HavePreviousPage()
    {
        return pageIndex > 0;
    }

    public static void ChangeGroupPos(EmoteGroupModel m1, EmoteGroupModel m2)
    {
        // Swaps the two positions in the display order and saves the new order.
        int index1 = _list.IndexOf(m1);
        int index2 = _list.IndexOf(m2);
        _list[index1] = m2;
        _list[index2] = m1;
        SetEmoteGroupSort();
    }

    public static List<EmoteGroupModel> GetGroupList()
    {
        return _list;
    }

    public static EmoteGroupModel GetByGroupId(int groupId)
    {
        EmoteGroupModel result;
        if (_datas.TryGetValue(groupId,out result))
        {
            return result;
        }
        return null;
    }

    private static void SetEmoteGroupSort()
    {
        if (groupSort == null)
        {
            groupSort = new JsonData();
            groupSort.SetJsonType(JsonType.Array);
        }
        else
        {
            groupSort.Clear();
        }
        foreach (EmoteGroupModel m in _list)
        {
            // Skips the often-used group (id 0), so only real group ids are saved.
            if (m.group_id > 0)
            {
                groupSort.Add(m.group_id);
            }
        }
        // Stored under the player's user id, where Init reads it back.
        LocalData.SetString(LocalDataType.EmoteGroupSort,PlayerModel.user_id, groupSort.ToJson());
    }
}
