/*
 * Sends summon requests and keeps their results in static fields for later display. Each summon
 * variant posts the current action_id to its own route. ParseResult then refreshes currency,
 * items, cards and roles, rebuilds LotteryTrumps from the reward list, joins the reward tips and
 * records the action as used. Memory summons use separate routes and hand their result to
 * MemoryLotteryModel.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 召唤
/// </summary>
public class LotteryRequest : Request
{
    /// <summary>
    /// 召唤流程中，新角色由召唤演出展示
    /// </summary>
    public static bool isLottery;

    /// <summary>
    /// 当前的扭蛋
    /// </summary>
    public static int action_id;

    /// <summary>
    /// Looked up on every read, so it follows any change to action_id.
    /// </summary>
    public static GachaActionConfig action_config
    {
        get { return GachaActionConfig.GetAction(action_id); }
    }

    /// <summary>
    /// 上次召唤得到的卡牌
    /// </summary>
    public static List<TrumpLottery> LotteryTrumps = new List<TrumpLottery>();

    /// <summary>
    /// 上次召唤的奖励说明
    /// </summary>
    public static string LotteryTips = string.Empty;

    public static void List(Callback callback)
    {
        Post("Lottery/List", null, (JsonData json) =>
        {
            LotteryModel.UpdateList(json["list"]);
            if (callback != null)
            {
                callback();
            }
        });
    }

    public static void Get1()
    {
        Lottery("Lottery/GetOne");
    }

    public static void Get1ByItem()
    {
        Lottery("Lottery/GetOneByItem");
    }

    public static void Get10()
    {
        Lottery("Lottery/GetTen");
    }

    public static void Get10ByItem()
    {
        Lottery("Lottery/GetTenByItem");
    }

    static void Lottery(string route)
    {
        PostData pd = new PostData();
        // The action_id in effect when the request is built is the one sent.
        pd["action_id"] = action_id.ToString();
        Post(route, pd, (JsonData json) =>
        {
            ParseResult(json);
        });
    }

    static void ParseResult(JsonData json)
    {
        // 应答带回付费后的货币、新得的卡牌和角色
        isLottery = true; // 新得的角色由召唤自己展示, 不弹 RoleGetView
        if (json["user_base"] != null)
        {
            PlayerModel.UpdateCommonValues(json["user_base"]);
        }
        // User data is merged before the rewards are read, because the loop below looks up each
        // rewarded card by uuid in the user card list.
        UserModel<ItemModel, ItemConfig>.UpdateFromJsonList(json["user_item"], "item_id");
        UserModel<TrumpModel, TrumpConfig>.UpdateFromJsonList(json["user_trump"], "trump_uuid");
        UserModel<RoleModel, RoleConfig>.UpdateFromJsonList(json["user_role"], "role_id");
        RewardModel.LoadResponseData(json);
        LotteryTrumps.Clear();
        HashSet<int> shownRoles = new HashSet<int>();
        foreach (RewardModel reward in RewardModel.TrumpRewards)
        {
            TrumpConfig config = UserModel<TrumpModel, TrumpConfig>.Get(reward.uuid).Config;
            TrumpLottery trump = new TrumpLottery();
            trump.config = config;
            // A card is marked new when adding its gallery id to TrumpRecord reports success.
            trump.isnew = LotteryModel.TrumpRecord.Add(config.gallery_id);
            // At most one card per summon carries a given role. The role must appear in the newly
            // added roles and not already be claimed by an earlier card, so two cards of role 12
            // in a ten-pull give haveRole true, then false.
            trump.haveRole = config.role_id > 0 && !shownRoles.Contains(config.role_id)
                && RoleModel.modelsAdd.Exists(r => r.config_id == config.role_id);
            if (trump.haveRole)
            {
                shownRoles.Add(config.role_id);
            }
            LotteryTrumps.Add(trump);
        }
        // Tips are joined one per line.
        LotteryTips = string.Join("\n", RewardModel.Tips);
        LotteryModel.AddUsed(action_id);
    }

    /// <summary>
    /// 回忆召唤的卡池
    /// </summary>
    public static void GetMemoryList(Callback callback)
    {
        Post("lottery/MemoryList", null, (JsonData json) =>
        {
            UserModel<MemoryLotteryModel, MemoryGroupConfig>.LoadFromJsonList(json["list"], "memory_group_id");
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 回忆召唤，type：1信仰 2金币
    /// </summary>
    public static void LotteryMemory(string id, int type)
    {
        PostData pd = new PostData();
        pd["memory_group_id"] = id;
        pd["type"] = type.ToString();
        Post("lottery/Memory", pd, (JsonData json) =>
        {
            // A memory summon refreshes only base values and memories and takes no callback. Its
            // result reaches the view through MemoryLotteryModel.UpdateResult.
            if (json["user_base"] != null)
            {
                PlayerModel.UpdateCommonValues(json["user_base"]);
            }
            UserModel<MemoryModel, MemoryConfig>.UpdateFromJsonList(json["user_memory"], "memory_id");
            MemoryLotteryModel.UpdateResult(json);
        });
    }
}
