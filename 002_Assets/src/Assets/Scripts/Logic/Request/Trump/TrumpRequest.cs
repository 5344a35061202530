/*
 * Sends sell, decompose, strengthen, evolve and lock requests for trump items and mirrors the
 * results in TrumpModel. The static _model, Exp and infos hold the item being worked on and its
 * before/after figures: each request method fills the "before" values, and its response handler
 * fills the "after" values from the same _model. Because these are shared statics, starting a
 * second request before the first response overwrites what the earlier handler reads.
 */
using System.Collections.Generic;
using LitJson;

public class TrumpRequest : Request
{
    public static int StrengthenTipLevel = 1;
    public static int Exp = 0;
    /// <summary>
    /// For strengthening, [0] is the exp figure, odd slots 1–9 hold star, sub skill level, Hp, Atk
    /// and Spd before, and even slots 2–10 the same after; evolution uses [0] name, [1] star
    /// before, [2] star after.
    /// </summary>
    public static string[] infos = new string[11];

    public static TrumpModel _model;

    public static void TrumpSell(string trump_uuid)
    {
        PostData data = new PostData();
        _model = TrumpModel.Get(trump_uuid);

        // Wraps the single uuid into a one-element JSON array string, matching the batch
        // overloads' format, e.g. abc becomes ["abc"].
        string sell_trump_uuid = "[\"" + trump_uuid + "\"]";
        data.Add("trump_uuid", sell_trump_uuid);

        Post("Trump/Sell", data, (json) => TrumpModel.Delete(trump_uuid));
    }

    public static void TrumpDecompose(string trump_uuid)
    {
        _model = TrumpModel.Get(trump_uuid);
        PostData data = new PostData();

        string decompose_uuid = "[\"" + trump_uuid+"\"]";
        data.Add("trump_uuid", decompose_uuid);

        Post("Trump/Decompose", data, (json) => TrumpModel.Delete(trump_uuid));
    }
    //多条批量
    public static void TrumpSell(List<TrumpModel> trumps)
    {
        PostData data = new PostData();
        JsonData trump_uuids = new JsonData();
        trump_uuids.SetJsonType(JsonType.Array);
        // Collects every item id into one JSON array; after success, each listed model is deleted
        // locally.
        for (int i = 0, c = trumps.Count; i < c; i++)
        {
            trump_uuids.Add(trumps[i].id);
        }
        data.Add("trump_uuid", trump_uuids.ToJson());

        Post("Trump/Sell", data, (json) => trumps.ForEach(t => TrumpModel.Delete(t.id)));
    }

    public static void TrumpDecompose(List<TrumpModel> trumps)
    {
        PostData data = new PostData();
        JsonData trump_uuids = new JsonData();
        trump_uuids.SetJsonType(JsonType.Array);
        for (int i = 0, c = trumps.Count; i < c; i++)
        {
            trump_uuids.Add(trumps[i].id);
        }
        data.Add("trump_uuid", trump_uuids.ToJson());

        Post("Trump/Decompose", data, (json) => trumps.ForEach(t => TrumpModel.Delete(t.id)));
    }

    /// <summary>
    /// 法宝强化
    /// </summary>
    /// <param name="trump_uuid"></param>
    /// <param name="strengthen_item_num"></param>
    /// <param name="skill_strengthen_item_num"></param>
    /// <param name="exp"></param>
    public static void TrumpStrength(string trump_uuid, string strengthen_item_num,string skill_strengthen_item_num, int exp)
    {
        _model = TrumpModel.Get(trump_uuid);
        Exp = exp;
        infos[1] =  _model.star.ToString();
        infos[3] = _model.sub_skill_level.ToString();
        infos[5] =  _model.Hp.ToString();
        infos[7] =  _model.Atk.ToString();
        infos[9] =  _model.Spd.ToString();

        PostData data = new PostData();
        data.Add("trump_uuid", trump_uuid);
        data.Add("num", strengthen_item_num);
        data.Add("skill_num", skill_strengthen_item_num);
        Post("Trump/Strengthen", data, TrumpStrengthRes);
    }

    private static void TrumpStrengthRes(JsonData data)
    {
        // _model is read after the update so the "after" values reflect the server's result.
        TrumpModel.UpdateFromJsonList(data["user_trump"], "trump_uuid", null);
        infos[2] = _model.star.ToString();
        infos[4] = _model.sub_skill_level.ToString();
        infos[6] = _model.Hp.ToString();
        infos[8] = _model.Atk.ToString();
        infos[10] = _model.Spd.ToString();

        // The server's success value picks the strengthen tip level and the rarity factor below.
        StrengthenTipLevel = data["success"].ToInt();
        // Exp times the star rarity factor, rounded up; e.g. Exp 101 with factor 1.5 gives 151.5,
        // stored as 152.
        infos[0] = UnityEngine.Mathf.CeilToInt(Exp * ExtraType.GetStarRarity(ConfigModel<GameConfigConfig>.User.EffectTrumpSup, 0, StrengthenTipLevel)).ToString();
       
    }

    public static void TrumpEvolution(string trump_uuid, string merge_trump_uuid)
    {
        _model = TrumpModel.Get(trump_uuid);
        infos[0] = _model.Config.trump_name;
        infos[1] = _model.star.ToString();
        PostData data = new PostData();
        data.Add("trump_uuid", trump_uuid);
        data.Add("merge_trump_uuid", merge_trump_uuid);
        Post("Trump/Evolution", data, (json) =>
        {
            // The material item is removed before the evolved item's data is merged.
            TrumpModel.Delete(merge_trump_uuid); // 作为材料的卡牌已消耗
            TrumpEvolutionRes(json);
        });
    }

    public static void TrumpEvolutionRes(JsonData data)
    {

        TrumpModel.UpdateFromJsonList(data["user_trump"], "trump_uuid", null);
        infos[2] = _model.star.ToString();
    }

    /// <summary>
    /// 设置法宝背包锁定状态
    /// </summary>
    /// <param name="trump_uuid"></param>
    /// <param name="is_lock"></param>
    public static void SetLock(string trump_uuid, bool is_lock)
    {
        _model = TrumpModel.Get(trump_uuid);        

        PostData b = new PostData();
        b.Add("trump_uuid", trump_uuid);
        b.Add("is_lock", is_lock ? "1" : "0");
        Post("Trump/SetLock", b, SetLockRes);
    }

    public static void SetLockRes(JsonData data)
    {
        // The response is keyed by the item id; any value above 0 means locked, and it relies on
        // _model set by SetLock.
        _model.is_lock = data[_model.id].ToInt() > 0 ? true : false;
    }

}
