/*
 * Holds one player-owned character built from server JSON and static configs, and derives its
 * stats, skill unlocks, display text and sort order. updateSimple binds config_id from "role_id",
 * appends the instance to modelsAdd, gathers skills and caps breakthrough and evolution counts.
 * updateExtra then copies progression fields, resolves the current and owned skins, and recomputes
 * stats before skill states, because skill checks read star, level, broke, story_line and the
 * freshly derived max_level. Sorting picks a comparator from SORT_MAP and breaks ties along two
 * fixed chains, ending on config_id. Static helpers build lightweight instances for lottery
 * previews and friend displays without running the update methods.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using AVG;

public class RoleModel : UserModel<RoleModel, RoleConfig>
{
    public MemoryModel[] memorys = new MemoryModel[3];
    public Dictionary<int, bool> memory_opened = new Dictionary<int, bool>();
    public string nickname; public int exp; public int level; public int star; public int broke; public int love; public int mood;
    public int skin_id; public int attack; public int hp; public int speed;
    private int privateHp;
    private RoleUseFor m_UsedFor;
    public SkinConfig skin;
    public int skin_star;
    public int createtime;
    public int max_level;
    public int max_love;
    /// <summary>
    /// Stats from config, level, evolution and breakthrough only; the server bonuses are added to
    /// them separately in SetPropertyValues.
    /// </summary>
    private int _attack;
    private static List<string> propertyChanges = new List<string>();
    private int _hp;
    private int _speed;
    /// <summary>
    /// Server-sent extras, added on top of the derived stats to form attack, hp and speed.
    /// </summary>
    public int bonus_attack;
    public int bonus_hp;
    public int bonus_speed;

    public int questAbility;
    public int productionAbility;
    public List<SkinConfig> skins = new List<SkinConfig>();
    public List<ISkillConfig> skills = new List<ISkillConfig>();

    /// <summary>
    /// Upper bound on broke, used by CanBreakthrough; set in updateSimple.
    /// </summary>
    public int MaxBrokenTimes { get; private set; }
    private int MaxEupTimes;

    public int TotalPower;
    public bool story_line;
    public bool all_story_line;
    /// <summary>
    /// Each call to updateSimple appends the instance here, so calling it twice on one model adds
    /// it twice.
    /// </summary>
    public static List<RoleModel> modelsAdd = new List<RoleModel>();

    public bool FoodFavo;
    public bool FoodHate;
    public bool ColorFavo;
    public bool ColorHate;
    public bool ThingFavo;
    public bool ThingHate;
    public bool PlantFavo;
    public bool PlantHate;
    public bool DreamShow;
    public List<int> FoodFavos = new List<int>();
    public List<int> FoodHates = new List<int>();
    public Dictionary<int, StoryModel> Storys = new Dictionary<int, StoryModel>();

    public override void updateSimple(JsonData json)
    {
        // config_id is assigned before the base update runs and before Config is read further
        // down.
        config_id = json["role_id"].ToInt();
        base.updateSimple(json);
        modelsAdd.Add(this);
        List<int> skillIds = Config.SkillIds;
        // Steps by two, so only entries at even indices are looked up: ids [101, 7, 102, 8] give
        // skills 101 and 102.
        for (int i = 0, count = skillIds.Count; i < count; i += 2)
            skills.Add(SkillConfigManager.Get(skillIds[i]));

        // Takes the smaller limit: a break table count of 6 with Config.role_bup of 4 gives
        // MaxBrokenTimes 4.
        MaxBrokenTimes = Mathf.Min(RoleBupConfig.GetRoleBreakTimes(config_id), Config.role_bup);
        MaxEupTimes = RoleEupConfig.GetEupTimes(config_id);
    }
    public override void updateExtra(JsonData json)
    {
        // Null or array payloads leave every field as it was.
        if (json == null || json.IsArray)
            return;
        base.updateExtra(json);
        UpdateValue(ref nickname, json["nickname"]);

        //服务器没有保存昵称前, 默认给昵称
        if (string.IsNullOrEmpty(nickname))
        {
            nickname = Config.role_name;
        }

        UpdateValue(ref exp, json["exp"]);
        UpdateValue(ref level, json["level"]);
        UpdateValue(ref star, json["star"]);
        UpdateValue(ref broke, json["broke"]);
        UpdateValue(ref love, json["love"]);
        UpdateValue(ref mood, json["mood"]);
        UpdateValue(ref skin_star, json["skin_star"]);
        UpdateValue(ref createtime, json["createtime"]);
        UpdateValue(ref bonus_attack, json["bonus_attack"]);
        UpdateValue(ref bonus_hp, json["bonus_hp"]);
        UpdateValue(ref bonus_speed, json["bonus_speed"]);
        // The flag is only changed when the field is not null; any positive integer becomes true.
        if (json["story_line"] != null)
        {
            int tempValue = 0;
            UpdateValue(ref tempValue, json["story_line"]);
            story_line = tempValue > 0 ? true : false;
        }
        UpdateValue(ref skin_id, json["skin_id"]);
        // A skin_id of zero or less clears skin, and GetIcon, GetQIcon, GetImage and UpdateLive2D
        // dereference skin without a check.
        if (skin_id > 0)
            skin = ConfigModel<SkinConfig>.Get(skin_id);
        else
        {
            Utils.Log("Skin is null:" + id);
            skin = null;
        }

        List<int> tempArray = new List<int>();
        UpdateValue(ref tempArray, json["skins"]);
        // Owned skins only accumulate: ids with no config and skins already listed are skipped,
        // and each new one is also registered with SkinModel.
        foreach (var item in tempArray)
        {
            var tp = ConfigModel<SkinConfig>.Get(item);
            if (tp != null && !skins.Contains(tp))
            {
                skins.Add(tp);
                SkinModel.Add(tp);
            }

        }
        // Stats must come first: CurrentRoleSupMax conditions compare level against the max_level
        // set there.
        SetPropertyValues();
        CheckSkillOpenState();
    }

    /// <summary>
    /// icon 
    /// </summary>
    public SpriteInfo GetIcon()
    {
        // star selects which icon variant the skin returns.
        return skin.GetIcon(star);
    }

    /// <summary>
    /// Q版头像图标
    /// </summary>
    public SpriteInfo GetQIcon()
    {
        return skin.GetQIcon();
    }

    /// <summary>
    /// card
    /// </summary>
    public SpriteInfo GetImage()
    {
        return skin.GetImage(star);
    }

    public void UpdateLive2D(Live2DRole role)
    {
        skin.UpdateLive2D(role, star, null);
    }

    /// <summary>
    /// Index 1 needs at least one evolution, index 2 needs the role story finished; any other index
    /// counts as open.
    /// </summary>
    public bool IsMemoryOpend(int index)
    {
        switch (index)
        {
            case 1:
                return star > 0;
            case 2:
                return RoleStoryHelper.IsRoleStoryFinished(id);
        }
        return true;
    }

    /// <summary>
    /// Each stat is base plus per-level growth, then every evolution step below star and every
    /// breakthrough step below broke are added. Example: attack 100, attack_up 5, level 10 gives
    /// 100 + 5 * 9 = 145 before star, broke and bonus.
    /// </summary>
    void SetPropertyValues()
    {
        // The level and love caps depend on both star and rarity, so they change when the role
        // evolves.
        max_level = ExtraType.GetStarRarity(ConfigModel<GameConfigConfig>.User.MaxLvRoleEup, star, Config.rarity);
        max_love = ExtraType.GetStarRarity(ConfigModel<GameConfigConfig>.User.MaxRoleLove, star, Config.rarity);

        _attack = Config.attack + Config.attack_up * (level - 1);
        _hp = Config.hp + Config.hp_up * (level - 1);
        _speed = Config.speed + Config.speed_up * (level - 1);
        questAbility = Config.autoquest + Config.autoquest_up * (level - 1);
        productionAbility = Config.product + Config.product_up * (level - 1);
        // Steps are cumulative: star 2 adds evolution entries 0 and 1.
        for (int i = 0; i < star; i++)
        {
            var eup = RoleEupConfig.GetEup(this.config_id, i);
            _attack += eup.attack_up;
            _hp += eup.hp_up;
            _speed += eup.speed_up;

            questAbility += eup.autoquest_up;
            productionAbility += eup.product_up;
        }


        for (int i = 0; i < broke; i++)
        {
            var bup = RoleBupConfig.Get(this.config_id, i);
            _attack += bup.attack_up;
            _hp += bup.hp_up;
            _speed += bup.speed_up;

            questAbility += bup.autoquest_up;
            productionAbility += bup.product_up;

        }
        this.attack = _attack + bonus_attack;
        this.hp = _hp + bonus_hp;
        this.speed = _speed + bonus_speed;
        // TotalPower is the sum of the final stats including bonuses.
        TotalPower = attack + hp + speed;
    }

    /// <summary>
    /// Trump and role skills are cast to SkillConfig and every other type to SubSkillConfig; both
    /// store the result of their unlock condition in OpenState.
    /// </summary>
    private void CheckSkillOpenState()
    {
        for (int i = 0, max = skills.Count; i < max; ++i)
        {
            var skill = skills[i];

            if (skill.ConfigType == SkillConfigType.TrumpSkill || skill.ConfigType == SkillConfigType.RoleSkill)
            {
                SkillConfig config = skill as SkillConfig;
                config.OpenState = GetSkilllState(config.Opencondition.Unit);
            }
            else
            {
                SubSkillConfig config = skill as SubSkillConfig;
                config.OpenState = GetSkilllState(config.Opencondition.Unit);
            }
        }
    }

    /// <summary>
    /// A missing condition means the skill is open; condition types not listed here mean closed.
    /// </summary>
    private bool GetSkilllState(ConditionUnit unit)
    {
        if (null == unit) return true;

        switch (unit.type)
        {
            case ConditionType.CurrentRoleEup:
                return this.star >= unit.values[0];
            case ConditionType.CurrentRoleSup:
                return this.level >= unit.values[0];
            case ConditionType.CurrentRoleBup:
                return this.broke >= unit.values[0];
            case ConditionType.CurrentRoleEnd:
                return this.story_line;
            // Example with a required value of 1: star 2 is open, star 1 is open only at
            // max_level, star 0 is closed.
            case ConditionType.CurrentRoleSupMax:
                if (unit.values[0] < this.star)
                {
                    return true;
                }
                else if (unit.values[0] == this.star)
                {
                    return this.level >= this.max_level;
                }
                else
                {
                    return false;
                }
        }
        return false;
    }

    /// <summary>
    /// Falls back to the config name when no nickname is set, then passes the result through
    /// localization.
    /// </summary>
    public string GetNickName()
    {
        if (string.IsNullOrEmpty(nickname))
            nickname = Config.role_name;
        return LocalizationMgr.I.GetLanguage(nickname);
    }

    /// <summary>
    /// Recursive tie-breaking: when the comparator ties, the next one in its chain decides, and
    /// config_id settles any tie left. Sorting by Rare on equal rarity tries Level, Atk, Hp, Speed,
    /// then CreateTime.
    /// </summary>
    public static int Compare(Func<RoleModel, RoleModel, int> sort, RoleModel a, RoleModel b)
    {
        int result = sort(a, b);
        if (result != 0) return result;
        var sorter = GetNextSortNode(sort);
        if (sorter != null)
        {
            return Compare(sorter, a, b);
        }
        return a.config_id - b.config_id;
    }

    /// <summary>
    /// Every comparator subtracts b from a, giving ascending order; SortWith flips the sign for
    /// descending.
    /// </summary>
    static Dictionary<RoleSortType, Func<RoleModel, RoleModel, int>> SORT_MAP = new Dictionary<RoleSortType, Func<RoleModel, RoleModel, int>>() {
        {RoleSortType.CreateTime, (a, b) => { return a.createtime - b.createtime; }},
        {RoleSortType.Atk, (a, b) => { return a.attack - b.attack; }},
        {RoleSortType.Element, (a, b) => { return a.Config.element - b.Config.element; }},
        {RoleSortType.Evo, (a, b) => { return a.broke - b.broke; }},
        {RoleSortType.Hp, (a, b) => { return a.hp - b.hp; }},
        {RoleSortType.Level, (a, b) => { return a.level - b.level; }},
        {RoleSortType.Love, (a, b) => { return a.love - b.love; }},
        {RoleSortType.Mood, (a, b) => { return a.mood - b.mood; }},
        {RoleSortType.Rare, (a, b) => { return a.Config.rarity - b.Config.rarity; }},
        {RoleSortType.Speed, (a, b) => { return a.speed - b.speed; }},
        {RoleSortType.QuestAbility, (a, b) => { return a.questAbility - b.questAbility; }},
        {RoleSortType.PrdAbility, (a, b) => { return a.productionAbility - b.productionAbility; }},
        {RoleSortType.Attribute, (a, b) => { return (a.attack + a.hp + a.speed) - (b.attack + b.hp + b.speed); }}
    };

    /// <summary>
    /// Fallback order for Element, Rare, Level, Atk, Hp and Speed; Mood, QuestAbility, PrdAbility
    /// and Attribute appear in no chain and go straight to config_id.
    /// </summary>
    static List<Func<RoleModel, RoleModel, int>> SORT_CHAIN = new List<Func<RoleModel, RoleModel, int>>() {
        SORT_MAP[RoleSortType.Element],
        SORT_MAP[RoleSortType.Rare],
        SORT_MAP[RoleSortType.Level],
        SORT_MAP[RoleSortType.Atk],
        SORT_MAP[RoleSortType.Hp],
        SORT_MAP[RoleSortType.Speed],
        SORT_MAP[RoleSortType.CreateTime]
    };

    /// <summary>
    /// Fallback order for Love: Evo, then CreateTime.
    /// </summary>
    static List<Func<RoleModel, RoleModel, int>> SORT_CHAIN2 = new List<Func<RoleModel, RoleModel, int>>() {
        SORT_MAP[RoleSortType.Love],
        SORT_MAP[RoleSortType.Evo],
        SORT_MAP[RoleSortType.CreateTime]
    };

    /// <summary>
    /// Sorts in place, over List() when no list is given. down of 1 sorts ascending and -1
    /// descending, tie-breakers included, while null entries return before the sign is applied and
    /// so always go last.
    /// </summary>
    public static void SortWith(RoleSortType type, int down = 1, List<RoleModel> list = null)
    {
        if (list == null) list = List();
        list.Sort((a, b) =>
        {
            if (a == null) return 1;
            if (b == null) return -1;
            var sorter = GetFirstSortNode(type);
            int result = Compare(sorter, a, b);

            return result * down;
        });
    }


    static Func<RoleModel, RoleModel, int> GetFirstSortNode(RoleSortType type)
    {
        return SORT_MAP[type];
    }

    static Func<RoleModel, RoleModel, int> GetNextSortNode(Func<RoleModel, RoleModel, int> type)
    {
        // CreateTime ends every chain, so it is checked before searching the lists.
        if (type == SORT_MAP[RoleSortType.CreateTime]) return null;

        int index = SORT_CHAIN.IndexOf(type);
        if (index >= 0 && index + 1 < SORT_CHAIN.Count) return SORT_CHAIN[index + 1];

        index = SORT_CHAIN2.IndexOf(type);
        if (index >= 0 && index + 1 < SORT_CHAIN2.Count) return SORT_CHAIN2[index + 1];

        return null;
    }

    /// <summary>
    /// Subtracts each level's requirement from e starting at the current level and returns the
    /// first level where e goes negative, else the table count. Example: level 3 needing 100, level
    /// 4 needing 150, e 200: 100 left, then -50, so 4. The current exp field is not counted.
    /// </summary>
    public int ExpToLevel(int e)
    {
        int max = ConfigModel<RoleSupConfig>.Count();
        for (int i = level; i < max + 1; ++i)
        {
            var config = ConfigModel<RoleSupConfig>.Get(i);
            e -= config.exp;
            if (e < 0)
                return i;
        }
        return max;
    }

    /// <summary>
    /// Sums requirements from the current level up to nextLevel - 1, then subtracts exp already
    /// held. Example: level 3, exp 40, nextLevel 5, needs 100 + 150 gives 210; a target at or below
    /// level gives 0.
    /// </summary>
    public int NeedExpToNextLevel(int nextLevel)
    {
        int need = 0;
        if (nextLevel <= level) return need;
        for (int i = level; i < nextLevel; ++i)
        {
            var config = ConfigModel<RoleSupConfig>.Get(i);
            need += config.exp;
        }
        return need - exp;
    }

    /// <summary>
    /// Same sum as NeedExpToNextLevel but up to max_level.
    /// </summary>
    public int NeedExpToMaxLevel()
    {
        if (level == max_level)
        {
            return 0;
        }
        int need = 0;
        for (int i = level; i < max_level; ++i)
        {
            var config = ConfigModel<RoleSupConfig>.Get(i);
            need += config.exp;
        }
        return need - exp;
    }

    /// <summary>
    /// 根据元素，列表中调到第一排
    /// </summary>
    /// <param name="element"></param>
    /// <param name="list"></param>
    public static List<RoleModel> SelectByElement(int element, List<RoleModel> list)
    {
        // Stable partition: roles of the given element come first in their original order, then
        // every other entry, null ones included.
        List<RoleModel> result = new List<RoleModel>(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                if (list[i].Config.element == element)
                {
                    result.Add(list[i]);
                }
            }
        }

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Config.element == element) continue;
            result.Add(list[i]);
        }

        return result;
    }

    /// <summary>
    /// 根据元素返回集合
    /// </summary>
    /// <param name="element"></param>
    public static List<RoleModel> GetModelsByElement(int element)
    {
        List<RoleModel> list = List(true);
        List<RoleModel> result = new List<RoleModel>(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                if (list[i].Config.element == element)
                {
                    result.Add(list[i]);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 判断是否拥有这套元素里面的角色
    /// </summary>
    /// <param name="elements"></param>
    public static bool IsHaveRoleByElements(List<int> elements)
    {
       // Returns on the first owned role whose element is in the list; an empty list gives false.
       List<RoleModel> list = List(true);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                if (elements.Contains(list[i].Config.element))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Label shown for the active sort key; Element text is indexed with element - 1, and unhandled
    /// keys fall back to the level string.
    /// </summary>
    public string GetText(RoleSortType sortType)
    {
        switch (sortType)
        {
            case RoleSortType.CreateTime:
                return GetNickName();
            case RoleSortType.Element:
                return SortstringConfig.GetString(SortType.Element, Config.element - 1);
            case RoleSortType.Rare:
                return SortstringConfig.GetString(SortType.MailRarity, Config.rarity);
            case RoleSortType.Evo:
                return broke.ToString();
            case RoleSortType.Level:
                return LevelString;
            case RoleSortType.Atk:
                return attack.ToString();
            case RoleSortType.Hp:
                return hp.ToString();
            case RoleSortType.Speed:
                return speed.ToString();
            case RoleSortType.Love:
                return love.ToString();
            case RoleSortType.Mood:
                return mood.ToString();
            case RoleSortType.QuestAbility:
                return questAbility.ToString();
            case RoleSortType.PrdAbility:
                return productionAbility.ToString();
            case RoleSortType.Attribute:
                return (attack + hp + speed).ToString();
        }
        return LevelString;
    }

    public string GetEvoText()
    {
        return star == 0 ? TextConfig.Tr(11501003) : TextConfig.Tr(11501004);
    }

    public bool IsChild { get { return star == 0; } }

    public string LevelString { get { return TextConfig.Tr(10000005) + level.ToString(); } }
    public bool CanStrength { get { return level < max_level; } }
    /// <summary>
    /// Evolution is only offered once, from star 0, and only at the level cap.
    /// </summary>
    public bool CanEvolution { get { return star < 1 && level >= max_level; } }
    public bool CanEvolutionStar { get { return star < MaxEupTimes; } }
    public bool CanBreakthrough { get { return broke < MaxBrokenTimes; } }
    public bool IsAdult { get { return star > 0; } }
    public bool CanEvolutionLevel { get { return level >= max_level; } }

    /// <summary>
    /// 根据抽卡文英雄生成角色数据
    /// </summary>
    public static RoleModel CreateTempDataByLottery(int roleid)
    {
        // Builds a level 1, star 0 model from config alone; neither update method runs, so it is
        // not added to modelsAdd and skins, skills and skin stay empty.
        RoleModel temp = new RoleModel();
        temp.id = roleid + "";
        temp.config_id = roleid;
        temp.Config = ConfigModel<RoleConfig>.Get(roleid);
        temp.nickname = temp.Config.role_name;
        temp.exp = 0;
        temp.level = 1;
        temp.star = 0;
        temp.love = 0;
        temp.mood = 0;
        temp.SetPropertyValues();
        return temp;
    }

    /// <summary>
    /// 给好友上阵英雄展示用的，需要显示其进化等级
    /// </summary>
    public static RoleModel GetModelFromFriend(JsonData data)
    {
        // Like the lottery preview, but takes star from the friend data so the evolution state
        // shows.
        RoleModel temp = new RoleModel();
        int dbid = data["role_id"].ToInt();
        temp.id = dbid + "";
        temp.config_id = dbid;
        temp.Config = ConfigModel<RoleConfig>.Get(dbid);
        temp.nickname = temp.Config.role_name;
        temp.exp = 0;
        temp.level = 1;
        temp.star = data["star"].ToInt();
        temp.love = 0;
        temp.mood = 0;
        temp.SetPropertyValues();
        return temp;
    }

    /// <summary>
    /// Copies only Config, star and skin, which is what the icon, image and Live2D methods read.
    /// </summary>
    public RoleModel DeepCopy()
    {
        return new RoleModel()
        {
            Config = this.Config,
            star = this.star,
            skin = this.skin
        };
    }

    #region Just For Live2D
    public void ChangeRoleUseFor(RoleUseFor roleUseFor)
    {
        m_UsedFor = roleUseFor;
    }

    public RoleUseFor usedFor
    {
        get
        {
            return m_UsedFor;
        }
    }
    #endregion

    public int exp_max
    {
        get
        {
            // Experience required at the current level, read from the level table.
            return ConfigModel<RoleSupConfig>.Get(level).exp;
        }
    }

    /// <summary>
    /// Sums three config lookups with fixed arguments; none of them reads this instance's level,
    /// star or broke.
    /// </summary>
    public int GetMaxAttribute(BasicAttribute type)
    {
        //判断突破
        return Config.GetAttribute(type, 60) + RoleBupConfig.GetAttribute(type, Config.role_id, 6) + RoleEupConfig.GetAttribute(type, Config.role_id, 1);
    }
}
