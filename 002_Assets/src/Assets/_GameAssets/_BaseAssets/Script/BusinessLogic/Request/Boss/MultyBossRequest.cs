/*
 * Static wrappers for the multi-player boss endpoints: each method posts form data through
 * Request.Post, and its response callback writes the decoded result into shared static state or
 * into a passed-in MultyBossModel. The shared state is MultyBossUser.User, Search and MyBossDic,
 * the friend, world and fight lists, and BattleHelper.CurrentBoss. Paging for the friend and fight
 * lists reads the public static page fields, which callers set before requesting. SetBattleBegin
 * must run before a fight so that Current and BattleFinished act on the active boss. Where a
 * method stores state, its optional callback runs after the store.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class MultyBossRequest : Request
{
    #region Multy

    /// <summary>
    /// Page size for the friend and fight lists.
    /// </summary>
    public const int NumOfPage = 10;

    /// <summary>
    /// Zero-based page index, read only when MultyBossFriend builds its request.
    /// </summary>
    public static int MultyFriendPage = 0;
    /// <summary>
    /// Total reported by the last BossFriend response; each call overwrites it.
    /// </summary>
    public static int MultyFriendCount;

    public static int MultyFightPage = 0;
    public static int MultyFightCount;

    public static void BattleFinished(int damage)
    {
        PostData data = new PostData();

        // Damage is sent as "blood". The response's changed1 block goes to RewardModel, and update
        // replaces BattleHelper.CurrentBoss with a new MultyBossModel, so references to the old
        // model stop tracking the boss.
        data.Add("blood", damage);

        Post("Boss/EndFight", data, (ret) =>
        {
            RewardModel.LoadChangedData(ret["changed1"]);
            BattleHelper.CurrentBoss = JsonMapper.ToObject<MultyBossModel>(ret["update"].ToJson());
        }, false);
    }

    public static void Invite(string bossOid, bool t1, bool t2, bool t3, Callback cb = null)
    {
        PostData data = new PostData();

        // Collects the chosen invite types in order: t1 and t3 true gives [1,3], and all false
        // gives [].
        JsonData jd = new JsonData(JsonType.Array);
        if (t1)
        {
            jd.Add(1);
        }
        if (t2)
        {
            jd.Add(2);
        }
        if (t3)
        {
            jd.Add(3);
        }


        // The array is sent as a JSON string inside one form field.
        data.Add("type", jd.ToJson());
        data.Add("boss_oid", bossOid);

        Post("Boss/Invite", data, (ret) =>
        {
            if (cb != null) cb();
        }, false);
    }

    public static void Search(string bossOid, Callback cb = null)
    {
        PostData data = new PostData();
        data.Add("boss_oid", bossOid);

        Request.Post("Boss/Search", data, (ret) =>
        {
            // The whole response is mapped and replaces any previous MultyBossUser.Search result.
            MultyBossUser.Search = JsonMapper.ToObject<MultyBossModel>(ret.ToJson());

            if (cb != null) cb();
        }, false);
    }

    public static void FightRecord(MultyBossModel model, Callback cb)
    {
        PostData data = new PostData();
        data.Add("boss_oid", model.bossOid);

        Post("Boss/FightRecord", data, (ret) =>
         {
             var json = ret.ToJson();
             Utils.Log(json);
             // Mutates the passed model's record, so any view holding that model sees the new
             // list.
             model.record = JsonMapper.ToObject<List<MultyBossHelper>>(json);
             if (cb != null) cb();
         }, false);
    }

    public static void Report(string bossOid, long fUid, Callback cb = null)
    {
        PostData data = new PostData();
        data.Add("fUid", fUid);
        data.Add("boss_oid", bossOid);
        Post("Boss/Report", data, (ret) =>
        {
            // The cached report counter is decremented locally after the server accepts; it is not
            // re-read here.
            MultyBossUser.User.reportTimes--;
            if (cb != null) cb();
        }, false);
    }

    public static void BuyTimes()
    {
        // The Boss/Info request starts only inside the reset callback, so MultyBossUser.User is
        // reloaded after the server has applied the reset.
        Post("Boss/ResetFightCount", null, (ret2) =>
        {
            Post("Boss/Info", null, (ret) =>
            {
                MultyBossUser.User = JsonMapper.ToObject<MultyBossUser>(ret.ToJson());
            }, false);
        }, false);
    }

    public static MultyBossModel Current
    {
        get
        {
            // Null when no boss is current or when the current boss is not a MultyBossModel.
            return BattleHelper.CurrentBoss as MultyBossModel;
        }
    }

    public static void SetBattleBegin(MultyBossModel model)
    {
        // The boss is set before its event id is registered with QuestRequest.
        BattleHelper.CurrentBoss = model;
        QuestRequest.SetBattleEventId(model.eventId);
    }

    public static void GetOpenData(Callback cb)
    {
        MultyBossInfo(cb);
    }

    public static void MultyBossInfo(Callback cb = null)
    {
        Request.Post("Boss/Info", null, (ret) =>
        {
            MultyBossUser.User = JsonMapper.ToObject<MultyBossUser>(ret.ToJson());

            if (cb != null) cb();
        }, false);
    }

    public static void MultyBossFriend(Callback cb = null)
    {
        PostData data = new PostData();
        // begin_index is page × NumOfPage, e.g. page 3 gives 30.
        data.Add("begin_index", MultyFriendPage * NumOfPage);
        data.Add("num", NumOfPage);
        Request.Post("Boss/BossFriend", data, (ret) =>
        {
            MultyFriendCount = ret["total"].ToInt();

            // Only the data sub-array is loaded; total is kept separately above.
            MultyBossFriendList.LoadFromList(ret["data"]);
            if (cb != null) cb();
        }, false);
    }

    public static void MultyBossWorld(Callback cb = null)
    {
        Request.Post("Boss/BossWorld", null, (ret) =>
        {
            // Unlike the paged lists, the world list sends no paging and loads the whole response.
            MultyBossWorldList.LoadFromList(ret);
            if (cb != null) cb();
        }, false);
    }

    public static void MultyBossFight(Callback cb = null)
    {
        PostData data = new PostData();
        data.Add("begin_index", MultyFightPage * NumOfPage);
        data.Add("num", NumOfPage);
        Request.Post("Boss/BossFight", data, (ret) =>
        {
            MultyFightCount = ret["total"].ToInt();

            MultyBossFightList.LoadFromList(ret["data"]);
            if (cb != null) cb();
        }, false);
    }

    public static void MultyBossReward(MultyBossModel model)
    {
        PostData data = new PostData();
        data.Add("boss_oid", model.bossOid);

        Request.Post("Boss/Reward", data, (ret) =>
        {
            RewardModel.LoadResponseData(ret);
            RewardModel.ParseMailTips(ret);
            // After RewardModel applies the granted data and mail tips, the model's reward marker
            // is set to 0.
            model.reward = 0;
        }, false);
    }

    public static void GetMyBoss(Callback cb = null)
    {
        Post("boss/MyBoss", null, (ret) =>
        {
            // A null or array response is treated as no bosses: the dictionary is cleared and the
            // callback still runs.
            if (ret == null || ret.IsArray)
            {
                MultyBossUser.MyBossDic.Clear();

                if (cb != null)
                {
                    cb();
                }
                return;
            }
            // Clearing first makes the dictionary mirror exactly this response.
            MultyBossUser.MyBossDic.Clear();
            var dict = ret.ToObject();
            foreach (string key in dict.Keys)
            {
                var model = JsonMapper.ToObject<MultyBossModel>(dict[key].ToJson());
                int eventID;
                // The parsed key becomes both the dictionary key and model.eventId; keys that fail
                // to parse are logged and skipped while the rest still load.
                if (int.TryParse(key, out eventID))
                {
                    model.eventId = eventID;
                    MultyBossUser.MyBossDic.Add(eventID, model);
                }
                else
                {
                    Utils.LogError("MultyBoss eventId 转换出错");
                }
            }

            if (cb != null) cb();
        }, false);
    }

    public static void ShowReward(MultyBossModel model, Callback cb = null)
    {
        PostData data = new PostData();
        data.Add("boss_oid", model.bossOid);

        Request.Post("Boss/ShowReward", data, (ret) =>
        {
            // Both reward blocks are parsed onto the passed model before the callback runs.
            model.ParseOverReward(ret["reward"]);
            model.ParseFirstReward(ret["reward1"]);
            if (cb != null) cb();
        }, false);
    }

    #endregion
}
