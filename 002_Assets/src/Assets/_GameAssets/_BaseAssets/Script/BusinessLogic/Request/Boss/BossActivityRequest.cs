/*
 * Wraps two boss activity server calls. Fetching info records the current act id, updates
 * BossActivityModel and, when the reply has rank_reward, also updates the matching operate
 * activity. Ending a fight sends the damage per enemy and parses the rewards. Each call runs cb
 * only after its reply has been handled.
 */
using System.Collections.Generic;
using LitJson;

public class BossActivityRequest : Request
{
    // Boss活动信息
    public static void BossActInfo(int act_id, Callback cb = null, bool ignoreMessage = false)
    {
        PostData data = new PostData();
        data.Add("act_id", act_id);
        Post("BossAct/ActInfo", data, (ret) =>
        {
            BossActivityModel.currActId = act_id;
            BossActivityModel.UpdateActInfo(act_id, ret);
            var act = ModelMgr.GetInstance().GetModel<OperateActivityData>().GetActivityById(act_id);
            if (act != null && ret["rank_reward"] != null)
            {
                act.ParserRankReward(ret);
            }
            if (cb != null) cb();
        }, ignoreMessage);
    }

    // 结束战斗，damage: 敌人ID => 造成的伤害；返回后界面收到 __BossAct_EndFight
    public static void EndFight(Dictionary<int, int> damage, int act_id, Callback cb = null)
    {
        PostData data = new PostData();
        // Damage is sent as a JSON object string keyed by enemy id, so an entry 101 → 5000 becomes
        // {"101":5000}.
        JsonData jd = new JsonData(JsonType.Object);
        foreach (var kv in damage)
        {
            jd[kv.Key.ToString()] = kv.Value;
        }
        data.Add("act_id", act_id);
        data.Add("damage", jd.ToJson());
        Post("BossAct/EndFight", data, (ret) =>
        {
            RewardModel.ParserRewards(ret);
            if (cb != null) cb();
        });
    }
}
