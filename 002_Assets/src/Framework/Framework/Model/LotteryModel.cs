/*
 * Static gacha state: the list of open groups, draws per action id, and the set of card gallery
 * ids already owned, each rebuilt from server JSON. The update and init methods clear their
 * collection before filling it, and AddUsed bumps a single count locally.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 召唤（扭蛋）：可用的扭蛋组、抽取次数、已获得过的卡牌图鉴
/// </summary>
public class LotteryModel
{
    public int group_id;
    public string name;
    public GachaGroupConfig Config;

    /// <summary>
    /// 当前开放的扭蛋
    /// </summary>
    public static List<LotteryModel> LotteryList = new List<LotteryModel>();

    /// <summary>
    /// action_id -> 已抽次数
    /// </summary>
    public static Dictionary<int, int> LotteryUsed = new Dictionary<int, int>();

    /// <summary>
    /// 已获得过的卡牌图鉴ID
    /// </summary>
    public static HashSet<int> TrumpRecord = new HashSet<int>();

    /// <summary>
    /// [{"group_id":扭蛋组,"name":名称}]
    /// </summary>
    public static void UpdateList(JsonData list)
    {
        LotteryList.Clear();
        foreach (JsonData item in list.ToArray())
        {
            LotteryModel model = new LotteryModel();
            model.group_id = item["group_id"].ToInt();
            model.name = item["name"].ToString();
            model.Config = ConfigModel<GachaGroupConfig>.Get(model.group_id);
            LotteryList.Add(model);
        }
    }

    /// <summary>
    /// 登入返回的trump_gallery：[图鉴ID]
    /// </summary>
    public static void InitTrumpRecord(JsonData trump_gallery)
    {
        TrumpRecord.Clear();
        // A null gallery leaves the set empty rather than keeping the old ids.
        if (trump_gallery == null) return;
        foreach (JsonData id in trump_gallery.ToArray())
        {
            TrumpRecord.Add(id.ToInt());
        }
    }

    /// <summary>
    /// 登入返回的user_lottery：[{"action_id":扭蛋,"num":已抽次数}]
    /// </summary>
    public static void InitUsed(JsonData user_lottery)
    {
        LotteryUsed.Clear();
        if (user_lottery == null) return;
        foreach (JsonData item in user_lottery.ToArray())
        {
            // When an action_id repeats, the last num in the array wins.
            LotteryUsed[item["action_id"].ToInt()] = item["num"].ToInt();
        }
    }

    public static void AddUsed(int action_id)
    {
        int num;
        // An unseen action id reads as 0, so its first draw stores 1; a count of 3 becomes 4.
        LotteryUsed.TryGetValue(action_id, out num);
        LotteryUsed[action_id] = num + 1;
    }
}
