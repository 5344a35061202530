/*
 * Holds the signed-in player's state as static fields shared across the client and fills them from
 * server JSON. Init loads a full user_base object, including helper trumps and guide progress.
 * UpdateCommonValues applies later partial updates, flags level-ups and records gold and soul
 * gains in ResChangedTips. CommonValuesDel subtracts amounts from local balances. All of them go
 * through the UpdateValue overloads, which skip absent keys and set the shared change flags;
 * UpdateCommonValues and CommonValuesDel turn a set _valueChanged into one CommonResChange
 * message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class PlayerModel
{    
	public static string LoginName;
	public static string Password;
	public static string RegisteredMAC;
    public static long RegisteredTime;
	public static string LastLoginMAC;
    public static long LastLoginTime;
	public static List<string> ResChangedTips = new List<string>();
    public static long user_id;
    public static string uid_code;
    public static int exp;
    public static long gold;
    public static long soul;
    public static long faith;
    public static long faith_free;
    public static long friendly;
    public static int team_count_incr;
    public static int main_team_id;
    public static string helper_id;
    public static string summary;
    public static int exp_next;
    public static int ap_updatetime;
    public static EncounterBattleModel encounter;

	/// <summary>
	/// Set by the int and long UpdateValue overloads whenever a numeric value changes. Only
	/// UpdateCommonValues and CommonValuesDel clear it, after sending CommonResChange, so changes
	/// made by Init stay pending until one of them runs.
	/// </summary>
	public static bool _valueChanged = false;
    public static string nickname = "？？？";

    /// <summary>
    /// -1 means not loaded yet. While level is negative, ap_max returns 100, and UpdateCommonValues
    /// skips the level-up view when the previous level was negative.
    /// </summary>
    public static int level = -1;
    private static int _ap = 0; ///> AP為時間計算補足的值，為能套疊共用函式改為自訂字(2017/02/03)

    public static int ap
    {
        // _ap is the value at ap_updatetime; reading adds one point per ap_recovery * 60 of
        // elapsed server time, capped at ap_max. Example: _ap 10, ap_recovery 5 (period 300), 1000
        // elapsed gives 10 + 1000/300 = 13 by integer division.
        get
        {
            // Stored AP already above the cap is returned as is, so the Mathf.Min below cannot cut
            // it down and no regeneration is added.
            if (_ap > ap_max)
            {
                return _ap;
            }

            int newValue = (int)(((GameTimeTool.ServerTime() - ap_updatetime) / (ConfigModel<GameConfigConfig>.User.ap_recovery * 60)) + (_ap));
            return Mathf.Min(newValue, ap_max);
        }
        set
        {
            // Stores the raw base without moving ap_updatetime. A caller that writes back a value
            // read from the getter, which already includes regeneration, must also advance
            // ap_updatetime, as CommonValuesDel does, or the elapsed time is counted again.
            _ap = value;
        }
    }
    public static TrumpModel MainElementTrump;
    public static int bonus_friend_follow = 0;		///> 共同關注邀請人數
    public static int bonus_friend_black = 0;		///> 白名單邀請人數
    /// <summary>
    /// Base capacities copied by Init from GameConfigConfig Limit[0] and Limit[1] and read through
    /// trump_max and equip_max.
    /// </summary>
    static int trump_limit = 0;
    static int equip_limit = 0;
    public static int trump_gallery = 0;
    public static int help_trumps_main = 0;

    /// <summary>
    /// Five slots filled by Init from the help_trumps keys "1" to "5", where the slot index is the
    /// key minus one; TrumpElement indexes the array the same way.
    /// </summary>
    public static TrumpModel[] HelperTrumps =new TrumpModel[5];

	public static string friendlyTip;
	public static FriendlyShowState friendlyShowState = FriendlyShowState.None;
    public static int building_group;
    public static int building_group_use;
    public static int build_group_buyTimes;
    public static int ApBuyTimes = 0;
    public static long roleCoin;
    public static bool IsLevelUp = false;
    public static int town_boom;

    public static int trump_max
    {
        get
        {
            // Adds the trump_limit effect of the first building with this ID when one exists;
            // without it the base limit stands.
            BuildingModel buildingModel = BuildingModel.GetFirstSameID(123001);
            if (buildingModel != null)
            {
                return trump_limit + buildingModel.LevelUpConfig.GetEffectAdd(BuildingEffectType.trump_limit);
            }
            else
            {
                return trump_limit;
            }
        }
    }
    public static int equip_max
    {
        get
        {
            return equip_limit;
        }
    }
    public static int GetNextUpgradeNeedExp
    {
        get
        {
            // Clamped at zero so an exp_next below exp reports no need rather than a negative
            // number. exp_next is only refreshed as a side effect of reading ap_max.
            return Mathf.Max(0, exp_next - exp);
        }
    }

    public static bool IsHighestLevel
    {
        get
        {
            return level >= UserLvupConfig.GetHighestLevel();
        }
    }

    public static int ap_max
    {
        get
        {
            // Before Init sets level, a fixed cap of 100 avoids a config lookup for level -1.
            if (level < 0)
                return 100;

            UserLvupConfig lvup = ConfigModel<UserLvupConfig>.Get(level, true);
            // Every read of ap_max, and so every ap read, refreshes exp_next from the same level
            // row.
            exp_next = lvup.exp;

            return lvup.max_ap;
        }
    }

    public static int team_count
    {
        get
        {
            // A base of five teams plus the server-sent increment.
            return 5 + team_count_incr;
        }
    }

    public static RewardModel FriendlyReward = new RewardModel();
    

    /// <summary>
    /// Moves friendlyShowState from None to Show when the daily friendly block has data, storing
    /// the tip text and a friendly reward; otherwise it moves to ShowEnd. Once the state has left
    /// None, data cannot change it, but null data or a missing user_daily still forces ShowEnd.
    /// </summary>
    public static void ParseFriendlyGet(JsonData data)
    {
        if (data == null)
        {
            friendlyShowState = FriendlyShowState.ShowEnd;
            return;
        }
	    
	    var friendly = data["user_daily"];
	    if ( friendly == null )
	    {
            friendlyShowState = FriendlyShowState.ShowEnd;
            return;
        }
        
        if ( friendlyShowState == FriendlyShowState.None )
        {
            var f = friendly["friendly"];
            if ( !f.IsEmpty() )
            {
                int num = f["num"].ToInt();
                int friendlyVal = f["friendly"].ToInt();
            
                friendlyTip = TextConfig.Tr(TextConfigEnum.friendly_send, num, friendlyVal);
                FriendlyReward.type = RewardType.friendly;
                FriendlyReward.num = friendlyVal;
                friendlyShowState = FriendlyShowState.Show;
            }
            else
            {
                friendlyShowState = FriendlyShowState.ShowEnd;
            }
        }
    }

	//初始化玩家数据
    public static void Init(JsonData user_base)
    {
        if (user_base == null)
            return;

        // Keys absent from user_base leave their fields at their previous values.
        UpdateValue(user_base, ref user_id, "user_id");
        UpdateValue(user_base, ref uid_code, "uid_code");
        UpdateValue(user_base, ref nickname, "nickname");
        UpdateValue(user_base, ref exp, "exp");
        UpdateValue(user_base, ref level, "level");

        //客户端有无指定等级上限，所以这里重新定义exp，使其在升级线前面(2017/03/30)
        UserLvupConfig lvup = ConfigModel<UserLvupConfig>.Get(level, true);
        // Example: if the level row needs 500 exp and the server sends 520, exp becomes 499, so
        // the distance to exp_next stays at least 1.
        if (lvup != null && lvup.exp <= exp)
        {
            exp = lvup.exp - 1;
        }
        

        // Writes the backing field directly, so the server's value and timestamp together set the
        // regeneration baseline.
        UpdateValue(user_base, ref _ap, "ap");
        UpdateValue(user_base, ref ap_updatetime, "ap_updatetime");
        UpdateValue(user_base, ref gold, "gold");
        UpdateValue(user_base, ref soul, "soul");
        UpdateValue(user_base, ref faith, "faith");
        UpdateValue(user_base, ref faith_free, "faith_free");
        UpdateValue(user_base, ref friendly, "friendly");
        UpdateValue(user_base, ref team_count_incr, "team_count_incr");
        UpdateValue(user_base, ref main_team_id, "main_team_id");
        UpdateValue(user_base, ref helper_id, "helper_id");
        UpdateValue(user_base, ref summary, "summary");
        UpdateValue(user_base, ref bonus_friend_follow, "bonus_friend_follow");
        UpdateValue(user_base, ref bonus_friend_black, "bonus_friend_black");
        UpdateValue(user_base, ref help_trumps_main, "help_trumps_main");
        UpdateValue(user_base, ref building_group, "building_group");
        UpdateValue(user_base, ref building_group_use, "building_group_use");
        UpdateValue(user_base, ref build_group_buyTimes, "build_group_buyTimes");
        UpdateValue(user_base, ref ApBuyTimes, "ap_buy_count");
        UpdateValue(user_base, ref roleCoin, "rolecoin");
        UpdateValue(user_base, ref town_boom, "town_boom");

        // Only keys "1" to "5" are read; a missing key leaves that slot's previous model in place.
        JsonData helperTrumpsData = user_base["help_trumps"];
        if (helperTrumpsData != null)
        {
            var trumpsDic = helperTrumpsData.ToObject();
            if (trumpsDic != null)
            {
                for (int i = 0, len = HelperTrumps.Length; i < len; i++)
                {
                    var key = (i + 1).ToString();
                    if (trumpsDic.ContainsKey(key))
                    {
                        HelperTrumps[i] = UserModel<TrumpModel, TrumpConfig>.Get(trumpsDic[key].ToString());
                    }
                }
            }
        }
        
        trump_limit = ConfigModel<GameConfigConfig>.User.Limit[0];
        equip_limit = ConfigModel<GameConfigConfig>.User.Limit[1];

        //init guide
        UserModel<GuideModel, GuideConfig>.ClearInstance();
        if(user_base["guide_force"] != null)
        {
            user_base["guide_force"]["guide_id"].SetJsonType(JsonType.Array);
            // Each entry's key becomes GuideType and its value GuideId; an entry is finished when
            // its GuideConfig row has stage_finish equal to 1.
            foreach (var item in user_base["guide_force"]["guide_id"].ToObject())
            {
                var result = new GuideModel.GuideResult();
                result.GuideId = item.Value.ToInt();
                result.GuideType = item.Key.ToInt();
                result.Finished = ConfigModel<GuideConfig>.Get(result.GuideId, true).stage_finish == 1;
                UserModel<GuideModel, GuideConfig>.User.Results[result.GuideType] = result;
            }
        }
    }
    //更新通用属性值 顺便检查是不是升级了
    public static void UpdateCommonValues(JsonData user_base)
    {
        // Null and array payloads are ignored.
        if (user_base == null || user_base.IsArray) return;

        UpdateValue(user_base, ref exp, "exp");
        {
            // A rise counts only from a loaded, non-negative level: 4 to 5 sets IsLevelUp and
            // queues PlayerUpgradeView, while -1 to 5 does neither. IsLevelUp is not reset here.
            long prevLevel = 0;
            prevLevel = level;
            UpdateValue(user_base, ref level, "level");
            if (level > prevLevel && prevLevel >= 0)
            {
                IsLevelUp = true;
                ViewSequence.I.AddView<PlayerUpgradeView>();
            }
        }

        UpdateValue(user_base, ref _ap, "ap");
        UpdateValue(user_base, ref ap_updatetime, "ap_updatetime");


        {
            long prevGold = 0;
            prevGold = gold;
            UpdateValue(user_base, ref gold, "gold");
            // Only increases add a tip, built from a prefix and the difference; for example, gold
            // going from 1000 to 1250 appends the prefix followed by 250.
            if (gold > prevGold)
				ResChangedTips.Add("#$104d6e1c$#"+(gold - prevGold));
        }

        {
            long prevSoul = 0;
            prevSoul = soul;
            UpdateValue(user_base, ref soul, "soul");
            if (soul > prevSoul)
				ResChangedTips.Add("#$106c8e24$#"+(soul - prevSoul));
        }
        UpdateValue(user_base, ref faith, "faith");
        UpdateValue(user_base, ref faith_free, "faith_free");
        UpdateValue(user_base, ref friendly, "friendly");
        UpdateValue(user_base, ref bonus_friend_follow, "bonus_friend_follow");
        UpdateValue(user_base, ref bonus_friend_black, "bonus_friend_black");

        UpdateValue(user_base, ref building_group, "building_group");
        UpdateValue(user_base, ref building_group_use, "building_group_use");
        UpdateValue(user_base, ref build_group_buyTimes, "build_group_buyTimes");
         
        UpdateValue(user_base, ref roleCoin, "rolecoin");
		
        // One CommonResChange message per call, however many fields changed.
        if (_valueChanged == true)
        {
            _valueChanged = false;
            Request.SendMessage("CommonResChange", "__");
        }

        if (_resouceAdd == true)
        {
			_resouceAdd = false;
        }
    }

    static bool _resouceAdd = false;
    /// <summary>
    /// Unlike the numeric overloads, this one sets neither change flag.
    /// </summary>
    static void UpdateValue(JsonData data, ref string output, string key)
    {
        // An absent key or null data leaves output unchanged.
        if (data == null || data[key] == null) return;

        string t = data[key].ToString();
        if (output != t)
        {
            output = t;
        }
    }

    static void UpdateValue(JsonData data, ref int output, string key)
    {
        if (data == null || data[key] == null)
            return;

        int t = data[key].ToInt();

        if(output != t)
        {
            // Any rise sets _resouceAdd; a rise or a fall sets _valueChanged.
            if(output < t)
            {
                _resouceAdd = true;
            }
            output = t;
            _valueChanged = true;
        }
    }

    static void UpdateValue(JsonData data, ref long output, string key)
    {
        if (data == null || data[key] == null)
            return;

        long t = data[key].ToLong();
        
        if (output != t)
        {
            if (output < t)
            {
                _resouceAdd = true;
            }
            output = t;
            _valueChanged = true;
        }
    }
   
    /// <summary>
    /// True when count is at most the current amount; for example, a count of 0 is always enough
    /// for a non-negative balance.
    /// </summary>
    public static bool IsEnough(CRUnit.Type type, long count)
    {
        return count <= GetCount(type);
    }

    /// <summary>
    /// Currency types read the fields, with faith_free meaning faith plus faith_free. Item, role
    /// and trump return counts from UserModel, while memory and skin return ConfigModel counts.
    /// </summary>
    public static long GetCount(CRUnit.Type type)
    {
        switch (type)
        {
            case CRUnit.Type.ap:
                return ap;
            case CRUnit.Type.gold:
                return gold;
            case CRUnit.Type.faith:
                return faith;
			case CRUnit.Type.faith_free:
				return faith + faith_free;
			case CRUnit.Type.soul:
                return soul;
            case CRUnit.Type.item:
                return UserModel<ItemModel, ItemConfig>.Count();
			case CRUnit.Type.role:
                return UserModel<RoleModel, RoleConfig>.Count();
			case CRUnit.Type.trump:
                return UserModel<TrumpModel, TrumpConfig>.Count();
            case CRUnit.Type.memory:
                return ConfigModel<MemoryConfig>.Count();
            case CRUnit.Type.skin:
                return ConfigModel<SkinConfig>.Count();
        }
        // Types not listed count as 0, so IsEnough succeeds for them only when count is 0 or less.
        return 0;
    }

    public static bool IsHelperTrump(TrumpModel model)
    {
        // Compares by reference, so a null model matches an empty slot.
        int num = HelperTrumps.Length;
        for (int i=0;i<num;i++)
        {
            if (HelperTrumps[i] == model)
            {
                return true;
            }

        }
        return false;
    }
    public static bool IsMainElementTrump(TrumpModel model)
    {
        if (model == null)
        {
            return false;
        }
        // A trump is the main one when its config element equals help_trumps_main.
        return model.Config.element == help_trumps_main;

    }

    public static void ReplaceElementTrump(TrumpModel trump)
    {
        // Only sends the request; HelperTrumps is not changed here.
        PlayerRequest.SetHelperTrump(trump.Config.element, trump.id);
    }

    public static void ReplaceElementTrumps(TrumpModel[] trumps)
    {
        PlayerRequest.SetHelperTrumps(trumps);
    }

    public static void SetTrumpElement(int elememt)
    {
        // TrumpElement is 1-based and must be between 1 and 5 for GetReaplacingTrump and
        // IsReplacingTrump to index HelperTrumps.
        TrumpElement = elememt;
    }

    public static TrumpModel GetReaplacingTrump()
    {
        return HelperTrumps[TrumpElement - 1];
    }

   

    public static int GetTrumpElement()
    {
        return TrumpElement;
    }

    private static int TrumpElement = 1;

    public static bool IsReplacingTrump(TrumpModel trump)
    {
        return HelperTrumps[TrumpElement - 1] == trump;
    }

    public static void SetMainElementTrump(TrumpModel trump)
    {
        PlayerRequest.SetMainHelperTrump(trump.Config.element);
  
    }
    //插入预扣
    public static void CommonValuesDel(JsonData user_base)
    {
        if (user_base == null || user_base.IsArray) return;
        int num = 0;
        UpdateValue(user_base, ref num, "ap");
        // Reads the regeneration-inclusive ap and stores the result as the new base.
        PlayerModel.ap -=num;
        // Moves ap_updatetime back to the start of the current recovery period, keeping partial
        // progress. With a period of 300 and 1000 elapsed, it becomes now minus 100, so the next
        // point arrives after another 200.
        ap_updatetime = GameTimeTool.ServerTime() - (GameTimeTool.ServerTime() - ap_updatetime) % (ConfigModel<GameConfigConfig>.User.ap_recovery * 60);

        num = 0;
        // Deductions are read through the int overload, even for long balances such as gold.
        UpdateValue(user_base, ref num, "gold");
        PlayerModel.gold -=num;

        num = 0;
        UpdateValue(user_base, ref num, "soul");
        PlayerModel.soul -=num; ;

        num = 0;
        UpdateValue(user_base, ref num, "faith");
        PlayerModel.faith-=num;

        num = 0;
        UpdateValue(user_base, ref num, "faith_free");
        PlayerModel.faith_free -=num;

        num = 0;
        UpdateValue(user_base, ref num, "friendly");
        PlayerModel.friendly -=num;

        num = 0;
        UpdateValue(user_base, ref num, "rolecoin");
        PlayerModel.roleCoin-=num;
        if (_valueChanged == true)
        {
            _valueChanged = false;
            Request.SendMessage("CommonResChange", "__");
        }
    }
}
