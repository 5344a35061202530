/*
 * Provides memory-group models and the static results of the latest lottery draw. UpdateResult
 * clears the stored ids and sets the coin value to -1. It then reads changed.reward.memory_id as a
 * list of ids and changed.reward.rolecoin as the coin amount. If either parent node is missing or
 * is an array, the reset values remain, and a coin value of -1 means the reply reported none.
 */
using LitJson;
using System.Collections.Generic;

public class MemoryLotteryModel : UserModel<MemoryLotteryModel,MemoryGroupConfig>
{


    public MemoryLotteryModel() { }

    public static List<int> resultIds = new List<int>();
    public static int lotteryRoleCoin=-1;

    public static void UpdateResult(JsonData json)
    {
        resultIds.Clear();
        lotteryRoleCoin = -1;
        JsonData changed = json["changed"];
        if (changed != null && !changed.IsArray)
        {
            JsonData newer = changed["reward"];
            if (newer != null && !newer.IsArray)
            {
                JsonData ret = newer["memory_id"];
                if (ret != null)
                {
                    // Each element is converted with ToInt in order, so duplicate ids are kept.
                    IList<JsonData> list = ret.ToArray();
                    foreach (JsonData value in list)
                    {
                        resultIds.Add(value.ToInt());
                    }
                }
                JsonData coin = newer["rolecoin"];
                if (coin != null)
                {
                    lotteryRoleCoin = coin.ToInt();
                }
            }
        }
    }

    public override void updateSimple(JsonData json)
    {
        // config_id is taken from memory_group_id before the base update runs.
        config_id = json["memory_group_id"].ToInt();
        base.updateSimple(json);
    }

    public override void updateExtra(JsonData json)
    {
            
        base.updateExtra(json);
    }
}
