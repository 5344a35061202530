/*
 * Per-card data for trump cards. Server JSON fills the stored fields, and SetStarLevel derives Hp,
 * Atk and Spd from config base stats plus per-star bonuses. Static helpers work over the whole
 * Datas collection: UpdateTrumpCounts tallies copies per config id for HaveSameTrump and GetCount,
 * and SortWith orders a list by a chosen key with tie-break chains. Filter lists and two exclusive
 * flags drive batch sell and batch decompose selection. updateExtra relies on skill, which
 * updateSimple sets.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
public class TrumpModel : UserModel<TrumpModel, TrumpConfig>
{
    public static TrumpChooseFrom TrumpFor = TrumpChooseFrom.None;
    public Int32 star; //进化等级
    public Int32 Hp { get; private set; }

    public Int32 Atk { get; private set; }

    public Int32 Spd { get; private set; }
    public Int32 sub_skill_level;//当前技能等级

    public Int32 max_sub_skill_level;//最高技能等级

    public Int32 exp; //当前经验

    public Int32 createtime; //创建时间

    public Boolean is_lock;//是否锁

    public Int32 max_evolution_level;//可进化上限

    public SkillConfig skill;//技能

    public TrumpBupConfig trumpBupConfig;//每次进化

    public Int32 TotalPower //综合属性
    {
        get
        {
            return Atk + Hp + Spd;
        }
    }

    public Boolean CanEvolution //是否可进化
    {
        get
        {
            return max_evolution_level > star;
        }
    }

    public Boolean HaveSameTrump //是否有同样的卡牌
    {
        get
        {
            // Indexes TrumpCounts directly, so UpdateTrumpCounts must have run after this card's
            // config id entered Datas.
            return TrumpCounts[config_id] > 1;
        }
    }

    public Boolean CanSkillStrengthen //能够强化
    {
        get
        {
            return sub_skill_level < max_sub_skill_level;
        }
    }

    public override void updateSimple(JsonData json)
    {
        // config_id is set before the base call, so it is already in place when that call runs.
        config_id = json["trump_id"].ToInt();
        base.updateSimple(json);
        // The evolution cap and the skill-level cap both come from per-rarity tables.
        max_evolution_level = ExtraType.GetRarity(GameConfigConfig.User.MaxElvTrumpEup, Config.rarity); //可进化上限
        max_sub_skill_level = ExtraType.GetRarity(GameConfigConfig.User.MaxSkillvTrumpSup, Config.rarity); //最高技能等级
        skill = SkillConfig.Get(Config.skill_id);
    }

    public override void updateExtra(JsonData json)
    {
        // Each field changes only when its key is present, so a partial message keeps the other
        // values.
        if (json["star"] != null)
        {
            star = json["star"].ToInt();
        }
        if (json["sub_skill_level"] != null)
        {
            sub_skill_level = json["sub_skill_level"].ToInt();
        }
        if (json["exp"] != null)
        {
            exp = json["exp"].ToInt();
        }
        if (json["createtime"] != null)
        {
            createtime = json["createtime"].ToInt();
        }
        if (json["is_lock"] != null)
        {
            // Any positive value counts as locked.
            is_lock = json["is_lock"].ToInt() > 0 ? true : false;
        }
        base.updateExtra(json);
        // Stats and skill state are recomputed after every extra update, using the star value just
        // applied.
        SetStarLevel();
    }

    public Boolean DeleteEnabled(int type)
    {
        // The checks run in this order: lock, team, helper. The first failure shows its message,
        // and type picks which of the two message sets is used.
        if (is_lock)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(type == 0 ? 10200011 : 10200012));
            return false;
        }
        if (TeamModel.TrumpInTeam(this))
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(type == 0 ? 10200008 : 10200007));
            return false;
        }
        if (PlayerModel.IsHelperTrump(this))
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(type == 0 ? 10200010 : 10200009));
            return false;
        }
        return true;
    }

    public void SetStarLevel()
    {
        Int32 hpuper = Config.hp;
        Int32 hpr = 0;
        Int32 gjuper = Config.attack;
        Int32 gjr = 0;
        Int32 spduper = Config.speed;
        Int32 spdr = 0;
        if (star > 0)
        {
            // Adds the bonus rows for star levels 0 through star − 1.
            for (Int32 i = 0; i < star; i++)
            {
                trumpBupConfig = Config.GetBup(i);
                hpuper += trumpBupConfig.hp_up;
                hpr += trumpBupConfig.hp_rate;
                gjuper += trumpBupConfig.attack_up;
                gjr += trumpBupConfig.attack_rate;
                spduper += trumpBupConfig.speed_up;
                spdr += trumpBupConfig.speed_rate;
            }
        }
        // Rates are in tenths of a percent. Base hp 1000 plus 200 flat with rate 50 gives 1200 ×
        // 1.05 = 1260, truncated.
        Hp = (Int32)(hpuper * (1 + hpr * 0.001f));
        Atk = (Int32)(gjuper * (1 + gjr * 0.001f));
        Spd = (Int32)(spduper * (1 + spdr * 0.001f));

        if (skill.Opencondition == null || skill.Opencondition.Unit == null)
        {
            skill.OpenState = true;
        }
        else
        {
            // The skill opens once the first condition value is at most star, so a value of 2
            // opens at star 2.
            skill.OpenState = skill.Opencondition.Unit.values[0] <= star;
        }
    }

    public String GetText(TrumpSortType sortType = TrumpSortType.Evo)
    {
        switch (sortType)
        {
            case TrumpSortType.CreateTime:
                return Config.trump_name;
            case TrumpSortType.Element:
                // The config element starts at 1 and the string table at 0, hence the − 1.
                return SortstringConfig.GetString(SortType.Element, Config.element - 1); //1开始
            case TrumpSortType.Rare:
                return SortstringConfig.GetString(SortType.MailRarity, Config.rarity); //1开始
            case TrumpSortType.Evo:
                return star.ToString();
            case TrumpSortType.Atk:
                return Atk.ToString();
            case TrumpSortType.Hp:
                return Hp.ToString();
            case TrumpSortType.Speed:
                return Spd.ToString();
            case TrumpSortType.SubSkillLevel:
                return sub_skill_level.ToString();
            case TrumpSortType.Attribute:
                return (Atk + Hp + Spd).ToString();
        }
        return Config.trump_name;
    }

    /// <summary>
    /// Maps config id to the number of owned cards, and is rebuilt in full by UpdateTrumpCounts.
    /// </summary>
    private static Dictionary<Int32, Int32> TrumpCounts = new Dictionary<Int32, Int32>();
    public static void UpdateTrumpCounts()
    {
        TrumpCounts.Clear();
        foreach (KeyValuePair<String, TrumpModel> kv in Datas)
        {
            if (TrumpCounts.ContainsKey(kv.Value.config_id))
            {
                TrumpCounts[kv.Value.config_id]++;
            }
            else
            {
                TrumpCounts[kv.Value.config_id] = 1;
            }
        }
    }

    #region 排序

    /// <summary>
    /// Each comparator returns a − b, which gives ascending order. The chains below reuse these
    /// exact delegate objects, so later lookups can find them.
    /// </summary>
    private static Dictionary<TrumpSortType, Func<TrumpModel, TrumpModel, int>> SORT_MAP = new Dictionary
        <TrumpSortType, Func<TrumpModel, TrumpModel, int>>
    {
        {TrumpSortType.CreateTime, (a, b) => a.createtime - b.createtime},
        {TrumpSortType.Atk, (a, b) => a.Atk - b.Atk},
        {TrumpSortType.Element, (a, b) => a.Config.element - b.Config.element},
        {TrumpSortType.Evo, (a, b) => a.star - b.star},
        {TrumpSortType.Hp, (a, b) => a.Hp - b.Hp},
        {TrumpSortType.Rare, (a, b) => a.Config.rarity - b.Config.rarity},
        {TrumpSortType.SubSkillLevel, (a, b) => a.sub_skill_level - b.sub_skill_level},
        {TrumpSortType.Speed, (a, b) => a.Spd - b.Spd},
        {TrumpSortType.Attribute, (a, b) => a.Atk + a.Hp + a.Spd - (b.Atk + b.Hp + b.Spd)}
    };

    //根据不同卡牌属性 调整排列顺序
    private static List<Func<TrumpModel, TrumpModel, int>> SORT_CHAIN = new List<Func<TrumpModel, TrumpModel, int>>
    {
        SORT_MAP[TrumpSortType.Element],
        SORT_MAP[TrumpSortType.Rare],
        SORT_MAP[TrumpSortType.SubSkillLevel],
        SORT_MAP[TrumpSortType.Atk],
        SORT_MAP[TrumpSortType.Hp],
        SORT_MAP[TrumpSortType.Speed],
        SORT_MAP[TrumpSortType.CreateTime]
    };

    /// <summary>
    /// The chain for evolution sorting: star, then create time.
    /// </summary>
    private static List<Func<TrumpModel, TrumpModel, int>> SORT_CHAIN2 = new List<Func<TrumpModel, TrumpModel, int>>
    {
        SORT_MAP[TrumpSortType.Evo],
        SORT_MAP[TrumpSortType.CreateTime]
    };

    /// <summary>
    /// Tie-break by recursion. A Rare sort that ties moves on to sub-skill level, Atk, Hp, Speed
    /// and create time, then falls back to config_id. An Attribute sort is in no chain, so a tie
    /// goes straight to config_id.
    /// </summary>
    public static Int32 Compare(Func<TrumpModel, TrumpModel, int> sort, TrumpModel a, TrumpModel b)
    {
        int r = sort(a, b);
        if (r != 0)
        {
            return r;
        }
        var next = GetNextSortNode(sort);
        if (next != null)
        {
            return Compare(next, a, b);
        }
        return a.config_id - b.config_id;
    }

    public static void SortWith(
        TrumpSortType type,
        int down = 1,
        List<TrumpModel> list = null)
    {
        if (list == null)
        {
            list = List();
        }
        // down = 1 sorts ascending and −1 descending. Nulls return before the multiply, so they
        // always go last in either direction.
        list.Sort((a, b) =>
        {
            if (a == null)
            {
                return 1;
            }
            if (b == null)
            {
                return -1;
            }
            var node = GetFirstSortNode(type);
            return Compare(node, a, b) * down;
        });
    }

    private static Func<TrumpModel, TrumpModel, int> GetFirstSortNode(TrumpSortType type)
    {
        return SORT_MAP[type];
    }

    private static Func<TrumpModel, TrumpModel, int> GetNextSortNode(Func<TrumpModel, TrumpModel, int> type)
    {
        // CreateTime ends both chains, so it is checked before either chain is searched.
        if (type == SORT_MAP[TrumpSortType.CreateTime])
        {
            return null;
        }
        // IndexOf finds the node because chain entries are the same delegates as in SORT_MAP.
        int index = SORT_CHAIN.IndexOf(type);
        if (index >= 0 && index + 1 < SORT_CHAIN.Count)
        {
            return SORT_CHAIN[index + 1];
        }
        index = SORT_CHAIN2.IndexOf(type);
        if (index >= 0 && index + 1 < SORT_CHAIN2.Count)
        {
            return SORT_CHAIN2[index + 1];
        }
        return null;
    }

    #endregion 排序

    /// <summary>
    /// Same-config cards, excluding the card whose id is passed.
    /// </summary>
    public static List<TrumpModel> GetSame(int cfgid, string id)
    {
        List<TrumpModel> list = new List<TrumpModel>();
        foreach (TrumpModel tm in Datas.Values)
        {
            if (tm.config_id == cfgid && tm.id != id)
            {
                list.Add(tm);
            }
        }
        return list;
    }

    public static List<TrumpModel> GetSameForEvolution(int cfgid, string id)
    {
        List<TrumpModel> list = new List<TrumpModel>();
        foreach (TrumpModel tm in Datas.Values)
        {
            // Also leaves out cards in a team, so the evolution candidates exclude team members.
            if (tm.config_id == cfgid && tm.id != id && !TeamModel.TrumpInTeam(tm))
            {
                list.Add(tm);
            }
        }
        return list;
    }

    /// <summary>
    /// Stable partition: cards with a matching element come first, and all others, nulls included,
    /// follow, each group in its original order.
    /// </summary>
    public static List<TrumpModel> SelectByElement(Int32 element, List<TrumpModel> list)
    {
        List<TrumpModel> selectList = new List<TrumpModel>(list.Count);
        for (Int32 i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Config.element == element)
            {
                selectList.Add(list[i]);
            }
        }
        for (Int32 i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Config.element == element)
            {
                continue;
            }
            selectList.Add(list[i]);
        }
        return selectList;
    }

    public static Int32 GetCount(Int32 trumpid)
    {
        if (TrumpCounts.ContainsKey(trumpid))
        {
            return TrumpCounts[trumpid];
        }
        return 0;
    }

    #region 批量出售

    public static List<TrumpModel> m_ChosedTrumps = new List<TrumpModel>();

    /// <summary>
    /// Element and rarity filters for batch selection. A card is picked only when both lists
    /// contain its values.
    /// </summary>
    public static List<Int32> BatchElements = new List<Int32>(6);
    public static List<Int32> BatchRarities = new List<Int32>(5);

    static Boolean _isBatchSell = false;

    static Boolean _isBatchDecompose = false;

    /// <summary>
    /// Restores the filters to elements 0–5 and rarities 0–4 and clears both batch modes.
    /// </summary>
    public static void ResetBatchProperty()
    {
        BatchElements = new List<Int32>(6)
        {
            0, 1, 2, 3, 4,
            5
        };
        BatchRarities = new List<Int32>(6)
        {
            0, 1, 2, 3, 4
        };
        _isBatchSell = false;
        _isBatchDecompose = false;
    }

    public static List<TrumpModel> GetBatchModels()
    {
        List<TrumpModel> models = new List<TrumpModel>();
        foreach (var kv in Datas)
        {
            TrumpConfig config = kv.Value.Config;
            if (!BatchElements.Contains(config.element))
            {
                continue;
            }
            if (!BatchRarities.Contains(config.rarity))
            {
                continue;
            }
            models.Add(kv.Value);
        }
        return models;
    }

    /// <summary>
    /// Each setter turns the other mode off, so at most one batch mode is on.
    /// </summary>
    public static void SetBatchSellState()
    {
        _isBatchDecompose = false;
        _isBatchSell = true;
    }

    public static bool GetBatchSellState()
    {
        return _isBatchSell;
    }

    public static void SetBatchDecomposeState()
    {
        _isBatchSell = false;
        _isBatchDecompose = true;
    }

    public static bool GetBatchDecomposeState()
    {
        return _isBatchDecompose;
    }

    #endregion 批量出售

    //小星星
    public SpriteInfo GetStarIcon(int evoIndex)
    {
        // A star is filled when star exceeds its index. At star 3, indices 0–2 are filled.
        return GameImageTool.GetStarIcon(star > evoIndex);
    }

    //大星星
    public SpriteInfo GetBigStarIcon(int evoIndex)
    {
       return GameImageTool.GetBigStarIcon(star > evoIndex);
    }

    public static TrumpModel GetModel(int id)
    {
       // Matches on the config's trump_id, not on the card instance id.
       return TrumpModel.List().FindEx((model)=> { return model.Config.trump_id == id; });
    }
}
