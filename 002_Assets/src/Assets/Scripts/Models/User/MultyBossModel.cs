/*
 * Holds multiplayer boss data. Three list types, for friend, world and fight bosses, each replace
 * their own static List whenever LoadFromList runs. A user record keeps the current user, search
 * result and boss dictionary in static fields. The boss model parses reward JSON objects into
 * Reward lists of CRUnit entries. It reads timing, damage and enemy details from config tables by
 * eventId and bossId.
 */
using LitJson;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Each LoadFromList call replaces the static List with a newly deserialized list.
/// </summary>
[ConfigAttr(typeof(MultipleBossConfig))]
public class MultyBossFriendList : List<MultyBossModel>
{
    public int begin_index;

    public static void LoadFromList(JsonData json)
    {
        List = JsonMapper.ToObject<MultyBossFriendList>(json.ToJson());
    }

    /// <summary>
    /// Stays null until LoadFromList first runs.
    /// </summary>
    public static MultyBossFriendList List = null;
}

[ConfigAttr(typeof(MultipleBossConfig))]
public class MultyBossWorldList : List<MultyBossModel>
{
    public int begin_index;

    public static void LoadFromList(JsonData json)
    {
        List = JsonMapper.ToObject<MultyBossWorldList>(json.ToJson());
    }

    public static MultyBossWorldList List = null;
}

[ConfigAttr(typeof(MultipleBossConfig))]
public class MultyBossFightList : List<MultyBossModel>
{
    public int begin_index;

    public static void LoadFromList(JsonData json)
    {
        List = JsonMapper.ToObject<MultyBossFightList>(json.ToJson());
    }

    public static MultyBossFightList List = null;
}

/// <summary>
/// A player entry that can appear as a boss's source or in its record list.
/// </summary>
public class MultyBossHelper
{
    public long uid;
    public string nickname;
    public HelperInfo helper_id;
    public int level;
    public Dictionary<string, HelperInfo> team;
    public List<HelperInfo> teamList;
    public int blood;
    public int report;
}

/// <summary>
/// The static fields are shared by the whole program, while the counts and the next cost belong to
/// each instance.
/// </summary>
public class MultyBossUser
{
    public static MultyBossUser User;
    public static MultyBossModel Search = null;
    public static Dictionary<int, MultyBossModel> MyBossDic = new Dictionary<int, MultyBossModel>();
    public int maxCount;
    public int leftCount;
    public int buyTimes;
    public int reportTimes;
    public Cost nextCost;
}



[ConfigAttr(typeof(MultipleBossConfig))]
public class MultyBossModel : BossModel
{
    public int eventId;
    public MultyBossHelper source;
    public List<MultyBossHelper> record;
    public string boss_oid;
    public long sourceUid;
    public int blood;
    public bool last;
    public int create_time;
    public int[] inviteType;

    public int reward;
    public int win;
    public Reward overReward = new Reward();
    public Reward firstReward = new Reward();

    /// <summary>
    /// Both accessors read and write boss_oid, so either name can be used.
    /// </summary>
    public string bossOid
    {
        get { return boss_oid; }
        set { boss_oid = value; }
    }

    /// <summary>
    /// Both accessors read and write create_time.
    /// </summary>
    public int createTime
    {
        get { return create_time; }
        set { create_time = value; }
    }

    public void ParseOverReward(JsonData data)
    {
        ParseReward(data, overReward);
    }

    public void ParseFirstReward(JsonData data)
    {
        ParseReward(data, firstReward);
    }

    /// <summary>
    /// The list is cleared first, so a null or array node leaves it empty. Each scalar currency key
    /// adds one CRUnit whose id comes from GetItemId. The item, trump and role keys are objects
    /// that map id strings to counts. Entries are added in the order the keys are checked.
    /// </summary>
    private void ParseReward(JsonData rewardData, Reward rewardList)
    {
        rewardList.Clear();
        if (rewardData == null || rewardData.IsArray) return;
        var array = rewardData["exp"];
        if (array != null)
        {
            var reward = new CRUnit {type = CRUnit.Type.exp, num = array.ToInt()};
            reward.id = reward.GetItemId();
            rewardList.Add(reward);
        }

        array = rewardData["gold"];
        if (array != null)
        {
            var reward = new CRUnit {type = CRUnit.Type.gold, num = array.ToInt()};
            reward.id = reward.GetItemId();
            rewardList.Add(reward);
        }

        array = rewardData["soul"];
        if (array != null)
        {
            var reward = new CRUnit {type = CRUnit.Type.soul, num = array.ToInt()};
            reward.id = reward.GetItemId();
            rewardList.Add(reward);
        }

        array = rewardData["faith"];
        if (array != null)
        {
            var reward = new CRUnit {type = CRUnit.Type.faith, num = array.ToInt()};
            reward.id = reward.GetItemId();
            rewardList.Add(reward);
        }

        array = rewardData["faith_free"];
        if (array != null)
        {
            var reward = new CRUnit {type = CRUnit.Type.faith_free, num = array.ToInt()};
            reward.id = reward.GetItemId();
            rewardList.Add(reward);
        }

        array = rewardData["friendly"];
        if (array != null)
        {
            var reward = new CRUnit {type = CRUnit.Type.friendly, num = array.ToInt()};
            reward.id = reward.GetItemId();
            rewardList.Add(reward);
        }

        array = rewardData["rolecoin"];
        if (array != null)
        {
            var reward = new CRUnit {type = CRUnit.Type.rolecoin, num = array.ToInt()};
            reward.id = reward.GetItemId();
            rewardList.Add(reward);
        }

        array = rewardData["item"];
        if (array != null)
        {
            AddReward(array.ToObject(), CRUnit.Type.item, rewardList);
        }

        array = rewardData["memory_id"];
        if (array != null)
        {
            // Each memory id becomes its own unit with num 1, using the listed id directly instead
            // of GetItemId.
            var array2 = array.ToArray();
            for (var i = 0; i < array2.Count; i++)
            {
                var reward = new CRUnit
                {
                    id = array2[i].ToInt(),
                    type = CRUnit.Type.memory,
                    num = 1,
                };
                rewardList.Add(reward);
            }
        }

        array = rewardData["trump"];
        if (array != null)
        {
            AddReward(array.ToObject(), CRUnit.Type.trump, rewardList);
        }

        array = rewardData["role"];
        if (array != null)
        {
            AddReward(array.ToObject(), CRUnit.Type.role, rewardList);
        }
    }

    /// <summary>
    /// Example: {"1001":3} adds one unit with id 1001 and num 3. A non-numeric key throws
    /// FormatException.
    /// </summary>
    private void AddReward(IDictionary<string, JsonData> dic, CRUnit.Type type, Reward rewardList)
    {
        foreach (var kv in dic)
        {
            var reward = new CRUnit();
            reward.type = type;
            reward.id = int.Parse(kv.Key);
            reward.num = kv.Value.ToInt();
            rewardList.Add(reward);
        }
    }

    public int BossTime
    {
        get
        {
            return ConfigModel<MultipleBossConfig>.Get(eventId).boss_time;
        }
    }

    /// <summary>
    /// Finished when the boss has won, or when createTime plus boss_time falls before server time.
    /// For example, with createTime 1000 and boss_time 3600, it is finished once server time
    /// exceeds 4600.
    /// </summary>
    public bool IsFinished
    {
        get
        {
   
            return ConfigModel<MultipleBossConfig>.Get(eventId).boss_time + createTime < GameTimeTool.ServerTime()
                || win == 1;
        }
    }

    public int BossDamage
    {
        get
        {
            return ConfigModel<MultipleBossConfig>.Get(eventId).boss_damage;
        }
    }
    
    /// <summary>
    /// The name, description, level and element below all come from the EnemyConfig entry for the
    /// inherited bossId.
    /// </summary>
    public string BossName
    {
        get
        {
            return ConfigModel<EnemyConfig>.Get(bossId).Info.enemy_name;
        }
    }
    
    public string BossInfo
    {
        get
        {
            return ConfigModel<EnemyConfig>.Get(bossId).Info.description;
        }
    }

    public int BossLevel
    {
        get
        {
            return ConfigModel<EnemyConfig>.Get(bossId).level;
        }
    }
    
    public int BossElement
    {
        get
        {
            return ConfigModel<EnemyConfig>.Get(bossId).Info.element;
        }
    }

    /// <summary>
    /// Passes the image to the enemy config's info, which sets the boss title image.
    /// </summary>
    public void SetTitleIcon(UIImage img)
    {
        ConfigModel<EnemyConfig>.Get(bossId).Info.SetBossTitleImage(img);
    }
}
