/*
 * Row classes for loaded configuration tables. Each derives from ConfigModel<T>, whose static
 * Datas dictionary holds the loaded rows by key. Several classes add lookups on top of those rows:
 * time-window filters against the server clock for activity banners, level-range and event-id
 * searches, and icon resolution that goes from a resources id through ResourcesConfig to a sprite
 * path. BuildingLvupConfig and ConditionConfig fill static indexes from their load hooks, so their
 * lookups only answer after loading has run. Their Reset methods empty those indexes so a reload
 * starts fresh.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System;

#region ActivityBannerConfig
public class ActivityBannerConfig : ConfigModel<ActivityBannerConfig>
{
    public int id;
    public string event_name;
    public int enable;
    public int sort;
    public int resources;
    public JumpList Jump;            //跳转点
    public int event_id;             //内容类型
    public int start_time;
    public int end_time;

    public Condition Condition;

    public override void OnCheckLoadEnded()
    {

    }

    //获取合格且有效的活动
    public static List<ActivityBannerConfig> GetValidConfigs()
    {
        List<ActivityBannerConfig> s_list = new List<ActivityBannerConfig>();
        int now = GameTimeTool.ServerTime();
        foreach (var key in Datas.Keys)
        {
            ActivityBannerConfig c = Datas[key];
            if (c.enable == 0)
            {
                continue; ;
            }

            if (now >= c.start_time && now <= c.end_time)
            {
                s_list.Add(c);
            }
        }

        s_list.Sort((a1, a2) => { return a2.sort.CompareTo(a1.sort); });

        return s_list;
    }

    /// <summary>
    /// Uses the same enable and time-window test as GetValidConfigs. It returns the first enabled,
    /// in-window row with a matching event_id in dictionary enumeration order, or null when none
    /// matches.
    /// </summary>
    public static ActivityBannerConfig GetByEventId(int eventId)
    {
        int now = GameTimeTool.ServerTime();
        foreach (var key in Datas.Keys)
        {
            ActivityBannerConfig c = Datas[key];
            if (c.enable == 0)
            {
                continue;
            }
            if (now < c.start_time || now > c.end_time)
            {
                continue;
            }
            if (c.event_id == eventId)
            {
                return c;
            }
        }

        return null;
    }

    /// <summary>
    /// Both ends of the window are inclusive: a row with start_time 100 and end_time 200 is valid
    /// at server times 100 and 200.
    /// </summary>
    public bool IsValid()
    {
        if (enable == 0)
        {
            return false;
        }
        int now = GameTimeTool.ServerTime();
        if (now < start_time || now > end_time)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns null when the resources row is missing. Otherwise it loads icon_big from the
    /// activity image folder, and that sprite may itself be null.
    /// </summary>
    public SpriteInfo GetIcon()
    {
        ResourcesConfig c = ResourcesConfig.Get(this.resources);
        if (c == null)
        {
            return null;
        }

        string path = PathInfo.ImageActivityPath + c.icon_big;
        SpriteInfo si = Loader.GetSpriteInfo(path);
        return si;
    }
}
#endregion

#region ActivityIconConfig
public class ActivityIconConfig : ConfigModel<ActivityIconConfig>
{
    public int id;
    public string system_name;
    public string name;
    public string description;
    public int resources;

    public override void OnCheckLoadEnded()
    {

    }

    /// <summary>
    /// Assigns GetIcon's result directly, so a missing resources row leaves the image with a null
    /// sprite.
    /// </summary>
    public void SetIcon(UIImage img)
    {
        img.spriteInfo = GetIcon();
    }

    /// <summary>
    /// Uses the icon_big column. When the resources row is missing, the image keeps whatever sprite
    /// it already had.
    /// </summary>
    public void SetBigIcon(UIImage img)
    {
        ResourcesConfig c = ResourcesConfig.Get(this.resources);
        if (c != null)
        {
            string path = c.icon_big;
            img.spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageActivityPath + path);
        }
    }

    /// <summary>
    /// Builds the large sprite name by appending "_big" to the icon column, not by reading icon_big
    /// as SetBigIcon and ActivityBannerConfig do.
    /// </summary>
    public SpriteInfo GetIcon()
    {
        ResourcesConfig c = ResourcesConfig.Get(this.resources);
        if (c == null)
        {
            return null;
        }

        string path = c.icon;
        return Loader.GetSpriteInfo(PathInfo.ImageActivityPath + path + "_big");
    }

    /// <summary>
    /// Loads the plain icon column with no suffix, from the same folder as GetIcon.
    /// </summary>
    public SpriteInfo GetSmallIcon()
    {
        ResourcesConfig c = ResourcesConfig.Get(this.resources);
        if (c == null)
        {
            return null;
        }

        string path = c.icon;
        return Loader.GetSpriteInfo(PathInfo.ImageActivityPath + path);
    }
}
#endregion

#region ActivityTaskConfig
public class ActivityTaskConfig : ConfigModel<ActivityTaskConfig>
{
    public int task_id;
    public List<int> PreTaskId;
    public int branch_id;
    public int start_time;
    public int end_time;
    public int activity_id;
    public int activity_son_id;
    public int sort;
    public int tab_type;

    public Condition Condition;
    public JumpList Jump;
    public Reward Reward;

    //活动称号文字
    public string title;
    public string des;

    public override void OnCheckLoadEnded()
    {

    }
}
#endregion

#region BattleAnimConfig
public class BattleAnimConfig : ConfigModel<BattleAnimConfig>
{
    public int anim_id;
    public int cut_in;
    public int entry;
    public int move;
    public int target;
    public int move_back;
    public int attack_range;
    public string src_path;
    public string spine_anim;
    public string remark;
}
#endregion

#region BattleAnimnewConfig
public class BattleAnimnewConfig : ConfigModel<BattleAnimnewConfig>
{
    public int anim_id;
    public int cut_in;
    public int move;
    public int target;
    public int move_back;
    public int attack_range;
    public string src_path;
    public string spine_anim;
    public string remark;
}
#endregion

#region BattleEffectConfig
public class BattleEffectGroupConfig : ConfigModel<BattleEffectGroupConfig>
{
    public int battle_buff_group_id;
    /// <summary>
    /// Kept as raw LitJson data, so readers must pick the group entries apart themselves.
    /// </summary>
    public JsonData groups;
}
#endregion

#region BattleTalkConfig
public class BattleTalkConfig : ConfigModel<BattleTalkConfig>
{
    public int id;
    public int wave_id;
    public int type;
    public Condition Condition;
    public string event_path;
}
#endregion

#region BattleXxxConfig
public class BattleXxxConfig : ConfigModel<BattleXxxConfig>
{
    public int battle_id;
    public int isloop;
    public int time;
}
#endregion

#region BossEventRewardConfig
public class BossEventRewardConfig : ConfigModel<BossEventRewardConfig>
{
    public int id;
    public int boss_event_id;
    public List<int> LevelRange;
    public Cost Cost;
    public CommonAttribute Attribute;
    public Reward Reward;
    public string script_begin;
    public string script_after;

    /// <summary>
    /// Returns the first row in enumeration order whose boss_event_id matches and whose LevelRange
    /// holds the level inclusively. For example, a range of [10, 19] matches levels 10 through 19.
    /// LevelRange must have at least two entries.
    /// </summary>
    public static BossEventRewardConfig GetConfigByEventId(int boss_event_id, int level)
    {
        foreach (var key in Datas.Keys)
        {
            BossEventRewardConfig conf = Datas[key];
            if (conf.boss_event_id == boss_event_id && level >= conf.LevelRange[0] && level <= conf.LevelRange[1])
            {
                return conf;
            }
        }

        return null;
    }
}
#endregion

#region BuildingConfig
public class BuildingConfig : ConfigModel<BuildingConfig>
{
    public int build_id;
    public int sort_id;
    public int layer_id;
    public int build_type;
    public string build_name;
    public int product_type;
    public List<string> LvupDes;
    public JumpList Jump; //跳转Jump
    public string build_des;
    public List<int> Space;
    public int item_id;
    public int build_max;
    public int buildlv_max;
    public Condition Condition;
    public int need_build_time;
    public int force_visible;
    public int destory;
    public int block;
    public int resource_id;
    public int tag_in_book;
    public int upgrade_build;

    /// <summary>
    /// Defaults to Function until OnCheckLoadEnded overwrites it from build_type.
    /// </summary>
    public BuildingType BuildType = BuildingType.Function;  //建筑类型     
    public BuildingDestoryType DestoryType;

    /// <summary>
    /// True for every type ordered before Combat in the enum, and also for MergeMat.
    /// </summary>
    public bool IsBuilding
    {
        get
        {
            return BuildType < BuildingType.Combat || BuildType == BuildingType.MergeMat;
        }
    }

    /// <summary>
    /// Converts the raw integer columns into enums once loading finishes, so BuildType and
    /// DestoryType are only meaningful after this runs.
    /// </summary>
    public override void OnCheckLoadEnded()
    {
        base.OnCheckLoadEnded();
        BuildType = (BuildingType)build_type;
        DestoryType = (BuildingDestoryType)destory;
    }

    public BuildingLvupConfig GetLvup(int level)
    {
        return BuildingLvupConfig.GetBuildingLvup(build_id, level);
    }

    public string GetTypeStr()
    {
        return SortstringConfig.GetString(SortType.BuildType, build_type);
    }

    public string GetProductTypeText()
    {
        return SortstringConfig.GetString(SortType.ProductType, product_type);
    }

    public string GetTypeTitle()
    {
        return SortstringConfig.GetString(SortType.BuildTypeTitle, build_type);
    }

    public string GetDestoryType()
    {
        return SortstringConfig.GetString(SortType.BuildingDestory, destory);
    }

    /// <summary>
    /// Formats the footprint as width x depth. For example, Space [2, 3] gives "2 x 3". A missing
    /// list or one with fewer than two entries falls back to "1 x 1".
    /// </summary>
    public string GetSpaceStr()
    {
        if (Space == null || Space.Count < 2)
        {
            return "1 x 1";
        }
        int x = Space[0];
        int z = Space[1];
        return x + " x " + z;
    }

    /// <summary>
    /// Looks up the resources row's icon in the building icon folder. If that sprite is not found,
    /// it uses a fixed fallback sprite from the same folder.
    /// </summary>
    public SpriteInfo GetIcon()
    {
        var rc = ResourcesConfig.Get(resource_id);
        var si = Loader.GetSpriteInfo(PathInfo.ImageBuildingIconPath + rc.icon);
        if (si == null)
        {
            si = Loader.GetSpriteInfo(PathInfo.ImageBuildingIconPath + "build_121004");
        }
        return si;
    }

    /// <summary>
    /// Resolves the sprite through the blueprint item's resources row. A missing item, resources
    /// row or sprite all lead to the fixed fallback item sprite.
    /// </summary>
    public SpriteInfo GetBlueprintIcon()
    {
        SpriteInfo si = null;
        ItemConfig i = ItemConfig.Get(item_id);
        if (i != null)
        {
            ResourcesConfig rc = ResourcesConfig.Get(i.resource_id);
            if (rc != null)
            {
                si = Loader.GetSpriteInfo(PathInfo.ImageItemPath + rc.icon);
            }
        }
        if (si == null)
        {
            si = Loader.GetSpriteInfo(PathInfo.ImageItemPath + "item_3400001");
        }
        return si;
    }

    /// <summary>
    /// Loads the prefab named by the resources row's fg column under the town buildings folder,
    /// parents it to the given transform and hands it to the callback.
    /// </summary>
    public void AddBuild(Transform parent, Callback_Object cb)
    {
        ResourcesConfig rc = ResourcesConfig.Get(this.resource_id);
        Loader.LoadPrefab("Prefabs/Town/Buildings/" + rc.fg, parent, cb);
    }
}
#endregion

#region BuildingLvupConfig
public class BuildingLvupConfig : ConfigModel<BuildingLvupConfig>
{
    public int id;
    public string name;
    public int build_id;
    public int build_lv;
    public Cost BuildCost;
    public int build_cd;
    public Dictionary<string, string> BuildEffect;//建筑效果，key建筑类型,value对应的数值
    public int bubble;//气泡id
    public Reward Resource;
    public Reward VisitReward;
    public int max;
    public Condition Condition;
    public int build_grade;

    /// <summary>
    /// Parsed effect values keyed by enum, filled from BuildEffect in OnCheckLoadEnded.
    /// </summary>
    private Dictionary<BuildingEffectType, int> currentEffect = new Dictionary<BuildingEffectType, int>(2);

    /// <summary>
    /// Empties the static build-to-level index. Without this, reloading would make
    /// OnCheckLoadEnded's Dictionary.Add throw on levels already present.
    /// </summary>
    public static void Reset()
    {
        buildLvDic.Clear();
    }

    /// <summary>
    /// Registers the row as buildLvDic[build_id][build_lv]; a second row with the same build and
    /// level throws. Each BuildEffect key must name a BuildingEffectType member and each value must
    /// parse as an int, otherwise Enum.Parse or int.Parse throws.
    /// </summary>
    public override void OnCheckLoadEnded()
    {
        base.OnCheckLoadEnded();
        if (!buildLvDic.ContainsKey(build_id))
        {
            buildLvDic.Add(build_id, new Dictionary<int, BuildingLvupConfig>());
        }
        buildLvDic[build_id].Add(build_lv, this);
        foreach (var key in BuildEffect)
        {
            BuildingEffectType type = (BuildingEffectType)Enum.Parse(typeof(BuildingEffectType), key.Key);
            int value = int.Parse(key.Value);
            currentEffect.Add(type, value);
        }
    }

    /// <summary>
    /// Returns 0 for an effect the row lacks. The four rate types are stored at ten times their
    /// shown value and are divided with integer division, so a stored 155 yields 15.
    /// </summary>
    public int GetEffectAdd(BuildingEffectType buildingEffectType)
    {
        int result = 0;
        if (currentEffect.ContainsKey(buildingEffectType))
        {
            result = currentEffect[buildingEffectType];
        }
        if (buildingEffectType == BuildingEffectType.attack_rate ||
            buildingEffectType == BuildingEffectType.hp_rate ||
            buildingEffectType == BuildingEffectType.product_rate ||
            buildingEffectType == BuildingEffectType.autoquest_rate)
        {
            result = result / 10;
        }
        return result;
    }

    /**
    * 是否有此效果
    */
    public bool HaveEffect(BuildingEffectType buildingEffectType)
    {
        return currentEffect.ContainsKey(buildingEffectType);
    }

    /// <summary>
    /// Fills at most two slots, stopping once index reaches 2, so both arrays need a length of at
    /// least 2. Rate-type counts are divided by 10 here too, and this list also includes
    /// battle_prob. The order follows dictionary enumeration.
    /// </summary>
    public void GetAllEffect(ref string[] counts, ref string[] effStrs)
    {
        int index = 0;
        foreach (var key in currentEffect)
        {
            if (currentEffect.ContainsKey(key.Key) || currentEffect[key.Key] != key.Value)
            {
                if (key.Key == BuildingEffectType.attack_rate ||
                   key.Key == BuildingEffectType.hp_rate ||
                   key.Key == BuildingEffectType.product_rate ||
                   key.Key == BuildingEffectType.battle_prob ||
                   key.Key == BuildingEffectType.autoquest_rate)
                {
                    counts[index] = (key.Value / 10).ToString();
                }
                else
                {
                    counts[index] = key.Value.ToString();
                }
                effStrs[index] = SortstringConfig.GetString(SortType.BuildEffect, (int)key.Key);
                index++;
            }

            if (index > 1)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Returns the number of levels registered for the building, not the highest level number.
    /// Levels 0 through 5 give 6. Unknown buildings give 0.
    /// </summary>
    public static int GetBuildMaxLevel(int build_id)
    {
        if (!buildLvDic.ContainsKey(build_id))
        {
            return 0;
        }

        return buildLvDic[build_id].Count;
    }

    /// <summary>
    /// Joins effects with the given separator. The flat types use text 10300014 with the raw value.
    /// All other types use text 10300015 with the value divided by 10, prefixed by a
    /// building-specific phrase when the build id matches one of the listed cases.
    /// </summary>
    public string GetBuildEffectText(char effectSeg)
    {
        string buildParticle = string.Empty;
        switch (build_id)
        {
            case 124001:
                buildParticle = TextConfig.Tr(10300020);
                break;
            case 124002:
                buildParticle = TextConfig.Tr(10300021);
                break;
            case 124003:
                buildParticle = TextConfig.Tr(10300022);
                break;
            case 124004:
                buildParticle = TextConfig.Tr(10300023);
                break;
            case 124005:
                buildParticle = TextConfig.Tr(10300024);
                break;
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        int index = 0;
        foreach (var key in currentEffect)
        {
            if (index > 0)
                sb.Append(effectSeg);
            if (key.Key == BuildingEffectType.speedup ||
                key.Key == BuildingEffectType.hp ||
                key.Key == BuildingEffectType.attack ||
                key.Key == BuildingEffectType.product ||
                key.Key == BuildingEffectType.autoquest)
            {
                sb.Append(TextConfig.Tr(10300014, SortstringConfig.GetString(SortType.BuildEffect, (int)key.Key), key.Value));
            }
            else
            {
                if (!string.IsNullOrEmpty(buildParticle))
                    sb.Append(buildParticle);
                sb.Append(TextConfig.Tr(10300015, SortstringConfig.GetString(SortType.BuildEffect, (int)key.Key), key.Value / 10));
            }
            index++;
        }        
        return sb.ToString();
    }

    /// <summary>
    /// Two-level index from build id to level to row, filled by OnCheckLoadEnded and cleared by
    /// Reset.
    /// </summary>
    private static Dictionary<int, Dictionary<int, BuildingLvupConfig>> buildLvDic = new Dictionary<int, Dictionary<int, BuildingLvupConfig>>();

    /// <summary>
    /// A level that is not present falls back to the building's level-0 row. The recursion ends
    /// there, because a missing level 0 returns null instead of recursing again. An unknown build
    /// id logs an error and returns null.
    /// </summary>
    public static BuildingLvupConfig GetBuildingLvup(int build_id, int level)
    {
        if (!buildLvDic.ContainsKey(build_id))
        {
            Utils.LogError("没有建筑配置：" + build_id);
            return null;
        }

        if (!buildLvDic[build_id].ContainsKey(level))
        {
            if (level == 0)
                return null;

            return GetBuildingLvup(build_id, 0);
        }
        return buildLvDic[build_id][level];
    }
}
#endregion

#region BusinessNumberConfig
public class BusinessNumberConfig : ConfigModel<BusinessNumberConfig>
{
    public int id;
    public int lv;    //星级
    public int num;   //订单数量
    public int prob;
}
#endregion

#region ConditionConfig

public class ConditionConfig : ConfigModel<ConditionConfig>
{
    public int id;
    public string condition;
    public string remark;
    public string viewName;

    /// <summary>
    /// Maps a condition name to a composite format string built from that row's remark. It is
    /// shared by all rows and a later row with the same condition name overwrites an earlier one.
    /// </summary>
    private static Dictionary<string, string> Descriptions = new Dictionary<string, string>();
    /// <summary>
    /// Shared scratch buffer, emptied at the start of each row's load hook before reuse.
    /// </summary>
    private static System.Text.StringBuilder builder = new System.Text.StringBuilder();

    public static void Reset()
    {
        Descriptions.Clear();
    }

    /// <summary>
    /// Turns each "%s" in remark into numbered placeholders for string.Format. For example, "reach
    /// %s in %s" becomes "reach {0} in {1}". A remark containing braces of its own would be read as
    /// format items later.
    /// </summary>
    public override void OnLoadJsonEnded()
    {
        base.OnLoadJsonEnded();

        int len = builder.Length;
        if (len > 0)
        {
            builder.Remove(0, len);
        }

        string regex = "%s";
        string[] ss = System.Text.RegularExpressions.Regex.Split(remark, regex);
        for (int i = 0, imax = ss.Length; i < imax; i++)
        {
            builder.Append(ss[i]);
            if (i < imax - 1)
            {
                builder.Append('{').Append(i).Append('}');
            }
        }
        string str = builder.ToString();

        Descriptions[condition] = str;
    }

    /// <summary>
    /// Looks the description up by the enum member's name and formats it with the arguments in
    /// order. It returns null for a condition that has no loaded row.
    /// </summary>
    public static string Get(ConditionType type, params object[] paras)
    {
        string condition = type.ToString();
        if (Descriptions.ContainsKey(condition))
        {
            return string.Format(Descriptions[condition], paras);
        }

        return null;
    }

    /// <summary>
    /// Linear scan that returns the first row whose condition column equals the enum name, or null.
    /// </summary>
    public static ConditionConfig GetWithType(ConditionType type)
    {
        string condition = type.ToString();
        foreach (var key in Datas)
        {
            if (key.Value.condition == condition)
            {
                return key.Value;
            }
        }

        return null;
    }
}
#endregion
