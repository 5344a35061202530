/*
 * Holds the picture book's static state: one filtered, sorted config list per tab, the selected
 * book and tab, jump-back targets and the tip target. The lists are built from ConfigModel data by
 * the Set...BookInfos methods. ParsePage reads a Gallery/get reply and sets IsGet and IsNew on the
 * configs in the list chosen by SelectedBookType, so the matching Set method must run first. The
 * activity story tab also rebuilds ActivityBookDatas from the reply. GetTipContent picks the tip
 * text for TipConfig by its config type.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 图鉴数据：各分页的配置列表，以及服务器返回的收集情况（Gallery/get）
/// </summary>
public class BookModel
{
    /// <summary>
    /// 图鉴里的一组配置
    /// </summary>
    public class BookConfigs<T> : List<T> where T : ConfigModel<T>, new()
    {
        /// <summary>
        /// Returns a new list of the entries for which match is true, in the list's order. The book
        /// list itself is untouched.
        /// </summary>
        public List<T> ConfigListWith(Func<T, bool> match)
        {
            List<T> list = new List<T>();
            foreach (var config in this)
            {
                if (match(config))
                {
                    list.Add(config);
                }
            }
            return list;
        }
    }

    /// <summary>
    /// 一个活动的剧情图鉴，gallery: 分类("1"任务 "2"建筑 "3"问候) -> 剧情ID
    /// </summary>
    public class ActivityBookModel
    {
        public int id;
        public int image;
        public bool main;
        /// <summary>
        /// Keys are kept as strings, as they arrive in the reply.
        /// </summary>
        public Dictionary<string, List<int>> gallery = new Dictionary<string, List<int>>();
    }

    public class ActivityBookList : List<ActivityBookModel>
    {
        /// <summary>
        /// 活动主列表
        /// </summary>
        public List<ActivityBookModel> GetMainActivitys()
        {
            // Sorts a copy with the highest id first, e.g. ids 3, 7, 5 come out as 7, 5, 3.
            List<ActivityBookModel> list = new List<ActivityBookModel>(this);
            list.Sort((a, b) => b.id.CompareTo(a.id));
            return list;
        }
    }

    /// <summary>
    /// These defaults are read by ParsePage to pick which list to mark, so they must be set before
    /// the reply is parsed.
    /// </summary>
    public static BookType SelectedBookType = BookType.Role;
    public static BookTabType SelectedBookTabType = BookTabType.Monster;

    public static BookConfigs<RoleConfig> RoleBookConfigs = new BookConfigs<RoleConfig>();
    public static BookConfigs<TrumpConfig> TrumpBookConfigs = new BookConfigs<TrumpConfig>();
    public static BookConfigs<ItemConfig> PropBookConfigs = new BookConfigs<ItemConfig>();
    public static BookConfigs<ItemConfig> GiftBookConfigs = new BookConfigs<ItemConfig>();
    public static BookConfigs<BuildingConfig> BuildingBookConfigs = new BookConfigs<BuildingConfig>();
    public static BookConfigs<MemoryConfig> MemoryBookConfigs = new BookConfigs<MemoryConfig>();
    public static BookConfigs<EnemyInfoConfig> MonsterBookConfigs = new BookConfigs<EnemyInfoConfig>();
    public static BookConfigs<StoryTownConfig> BYTownStoryBookConfigs = new BookConfigs<StoryTownConfig>();
    public static BookConfigs<MapEventConfig> ExploreStoryBookConfigs = new BookConfigs<MapEventConfig>();
    public static ActivityBookList ActivityBookDatas = new ActivityBookList();

    /// <summary>
    /// 从回忆图鉴去看剧情，回来时要定位的回忆
    /// </summary>
    public static MemoryConfig NeedMoveMemoryConfig;

    /// <summary>
    /// 从剧情返回时要打开的图鉴界面和分页
    /// </summary>
    public static string JumpViewName;
    public static int JumpTabIndex;

    /// <summary>
    /// 当前选中显示提示的配置
    /// </summary>
    public static object TipConfig;

    public static void SetRoleBookInfos()
    {
        // Rebuilt from scratch on each call. Roles with gallery_id 0 or below are left out, and
        // the same filter is used for trumps, memories and monsters.
        RoleBookConfigs.Clear();
        foreach (var config in ConfigModel<RoleConfig>.Datas.Values)
        {
            if (config.gallery_id > 0)
            {
                RoleBookConfigs.Add(config);
            }
        }
        // Ordered by gallery_id, with ties broken by role_id. For example, (2, 10), (1, 30), (1,
        // 20) sort to (1, 20), (1, 30), (2, 10).
        RoleBookConfigs.Sort((a, b) => a.gallery_id != b.gallery_id ? a.gallery_id.CompareTo(b.gallery_id) : a.role_id.CompareTo(b.role_id));
    }

    public static void SetTrumpBookInfos()
    {
        TrumpBookConfigs.Clear();
        foreach (var config in ConfigModel<TrumpConfig>.Datas.Values)
        {
            if (config.gallery_id > 0)
            {
                TrumpBookConfigs.Add(config);
            }
        }
        TrumpBookConfigs.Sort((a, b) => a.gallery_id != b.gallery_id ? a.gallery_id.CompareTo(b.gallery_id) : a.trump_id.CompareTo(b.trump_id));
    }

    public static void SetPropBookInfos()
    {
        PropBookConfigs.Clear();
        foreach (var config in ConfigModel<ItemConfig>.Datas.Values)
        {
            // tag_in_book 1 and 2 go to the prop tab, and 5 and 6 go to the gift tab, so an item
            // lands in at most one of them.
            if (config.tag_in_book == 1 || config.tag_in_book == 2)
            {
                PropBookConfigs.Add(config);
            }
        }
        PropBookConfigs.Sort((a, b) => a.item_id.CompareTo(b.item_id));
    }

    public static void SetGiftBookInfos()
    {
        GiftBookConfigs.Clear();
        foreach (var config in ConfigModel<ItemConfig>.Datas.Values)
        {
            if (config.tag_in_book == 5 || config.tag_in_book == 6)
            {
                GiftBookConfigs.Add(config);
            }
        }
        GiftBookConfigs.Sort((a, b) => a.item_id.CompareTo(b.item_id));
    }

    public static void SetBuildingBookInfos()
    {
        BuildingBookConfigs.Clear();
        foreach (var config in ConfigModel<BuildingConfig>.Datas.Values)
        {
            // Keeps real buildings and decorations.
            if (config.IsBuilding || config.BuildType == BuildingType.Decoration)
            {
                BuildingBookConfigs.Add(config);
            }
        }
        BuildingBookConfigs.Sort((a, b) => a.build_id.CompareTo(b.build_id));
    }

    public static void SetMemoryBookInfos()
    {
        MemoryBookConfigs.Clear();
        foreach (var config in ConfigModel<MemoryConfig>.Datas.Values)
        {
            if (config.gallery_id > 0)
            {
                MemoryBookConfigs.Add(config);
            }
        }
        MemoryBookConfigs.Sort((a, b) => a.gallery_id != b.gallery_id ? a.gallery_id.CompareTo(b.gallery_id) : a.memory_id.CompareTo(b.memory_id));
    }

    public static void SetMonsterBookInfos()
    {
        MonsterBookConfigs.Clear();
        foreach (var config in ConfigModel<EnemyInfoConfig>.Datas.Values)
        {
            if (config.gallery_id > 0)
            {
                MonsterBookConfigs.Add(config);
            }
        }
        MonsterBookConfigs.Sort((a, b) => a.gallery_id != b.gallery_id ? a.gallery_id.CompareTo(b.gallery_id) : a.enemy_info_id.CompareTo(b.enemy_info_id));
    }

    public static void SetBYTownStoryBookInfos()
    {
        BYTownStoryBookConfigs.Clear();
        foreach (var config in ConfigModel<StoryTownConfig>.Datas.Values)
        {
            // Skips stories with no gallery value and those in the activity gallery (2).
            if (config.gallery_story > 0 && config.gallery_story != (int)StoryGallery.Activity)
            {
                BYTownStoryBookConfigs.Add(config);
            }
        }
        BYTownStoryBookConfigs.Sort((a, b) => a.id.CompareTo(b.id));
    }

    /// <summary>
    /// 探索剧情：有剧情的地图事件
    /// </summary>
    public static void SetExploreStoryBookInfos()
    {
        ExploreStoryBookConfigs.Clear();
        foreach (var config in ConfigModel<MapEventConfig>.Datas.Values)
        {
            // An event counts if it has either a before or an after script.
            if (!string.IsNullOrEmpty(config.script_begin) || !string.IsNullOrEmpty(config.script_after))
            {
                ExploreStoryBookConfigs.Add(config);
            }
        }
        ExploreStoryBookConfigs.Sort((a, b) => a.event_id.CompareTo(b.event_id));
    }

    /// <summary>
    /// Gallery/get 的返回：gallery 为 {配置ID: 1已获得 / 2已获得且是新的}（或已获得的ID数组），
    /// 活动剧情分页另有 activity 数组
    /// </summary>
    public static void ParsePage(JsonData json)
    {
        if (json == null) return;
        // The gallery field is read once, and its form decides how Mark builds the states.
        JsonData gallery = json["gallery"];
        switch (SelectedBookType)
        {
            case BookType.Role:
                Mark(RoleBookConfigs, gallery);
                break;
            case BookType.Trump:
                Mark(TrumpBookConfigs, gallery);
                break;
            case BookType.Prop:
                Mark(PropBookConfigs, gallery);
                break;
            case BookType.Gift:
                Mark(GiftBookConfigs, gallery);
                break;
            case BookType.Building:
                Mark(BuildingBookConfigs, gallery);
                break;
            case BookType.Memory:
                Mark(MemoryBookConfigs, gallery);
                break;
            case BookType.Monster:
                Mark(MonsterBookConfigs, gallery);
                break;
            case BookType.Story:
                // The story book has two lists. The explore tab marks map events, and every other
                // story tab marks town stories.
                if (SelectedBookTabType == BookTabType.Story_Explore)
                {
                    Mark(ExploreStoryBookConfigs, gallery);
                    break;
                }
                Mark(BYTownStoryBookConfigs, gallery);
                break;
        }
        // Checked apart from the switch, so the activity list is rebuilt whenever that tab is
        // selected, whatever SelectedBookType is.
        if (SelectedBookTabType == BookTabType.Story_Activity_Main)
        {
            ParseActivity(json["activity"]);
        }
    }

    private static void Mark<T>(BookConfigs<T> configs, JsonData gallery) where T : ConfigModel<T>, new()
    {
        // Maps config id to state: 0 when missing, 1 when obtained, 2 or more when obtained and
        // new.
        Dictionary<int, int> states = new Dictionary<int, int>();
        if (gallery != null)
        {
            if (gallery.IsArray)
            {
                // The array form lists only obtained ids, so each gets state 1 and none are marked
                // new.
                foreach (JsonData id in gallery.ToArray())
                {
                    states[id.ToInt()] = 1;
                }
            }
            else
            {
                foreach (KeyValuePair<string, JsonData> kv in gallery.ToObject())
                {
                    // The object form keeps each value. For example, {"101": 2, "102": 1} marks
                    // 101 as obtained and new, and 102 as obtained only.
                    states[kv.Key.ToInt()] = kv.Value.ToInt();
                }
            }
        }
        // Walks the full config table but changes only entries in this book list. An id absent
        // from the reply gets state 0 from TryGetValue, which clears both flags.
        foreach (var kv in ConfigModel<T>.Datas)
        {
            if (!configs.Contains(kv.Value)) continue;
            int state;
            states.TryGetValue(kv.Key, out state);
            kv.Value.IsGet = state > 0;
            kv.Value.IsNew = state > 1;
        }
    }

    private static void ParseActivity(JsonData list)
    {
        // Cleared first, so a missing or non-array activity field leaves the list empty.
        ActivityBookDatas.Clear();
        if (list == null || !list.IsArray) return;
        foreach (JsonData item in list.ToArray())
        {
            ActivityBookModel model = new ActivityBookModel();
            model.id = item["id"].ToInt();
            model.image = item["image"].ToInt();
            // A missing main field reads as false.
            model.main = item["main"] != null && item["main"].ToBool();
            JsonData gallery = item["gallery"];
            // Only the object form of gallery is read. An array or a missing gallery leaves the
            // activity with no story ids.
            if (gallery != null && !gallery.IsArray)
            {
                foreach (KeyValuePair<string, JsonData> kv in gallery.ToObject())
                {
                    List<int> ids = new List<int>();
                    foreach (JsonData id in kv.Value.ToArray())
                    {
                        ids.Add(id.ToInt());
                    }
                    model.gallery[kv.Key] = ids;
                }
            }
            ActivityBookDatas.Add(model);
        }
    }

    /// <summary>
    /// 选中图鉴格子时的提示文字
    /// </summary>
    public static string GetTipContent()
    {
        // Checks config types in order and returns the first match. Obtained entries show their
        // description, and unobtained ones show a name, origin or condition instead. Any other
        // type, or null, gives an empty string.
        if (TipConfig is RoleConfig)
        {
            var role = (RoleConfig)TipConfig;
            return role.IsGet ? role.description : role.role_name;
        }
        if (TipConfig is ItemConfig)
        {
            var item = (ItemConfig)TipConfig;
            return item.IsGet ? item.description : item.item_name;
        }
        if (TipConfig is BuildingConfig)
        {
            var building = (BuildingConfig)TipConfig;
            return building.IsGet ? building.build_des : building.build_name;
        }
        if (TipConfig is MemoryConfig)
        {
            var memory = (MemoryConfig)TipConfig;
            return memory.IsGet ? memory.description : memory.origin;
        }
        if (TipConfig is EnemyInfoConfig)
        {
            var enemy = (EnemyInfoConfig)TipConfig;
            return enemy.IsGet ? enemy.description : enemy.enemy_name;
        }
        if (TipConfig is StoryTownConfig)
        {
            var story = (StoryTownConfig)TipConfig;
            // Town stories show condition_remark until they are obtained.
            return story.IsGet ? story.remark : story.condition_remark;
        }
        return string.Empty;
    }
}
