/*
 * Holds the shared battle and map state for quests and wraps their server calls. Callers set the
 * team, the event id (through SetBattleEventId), and optionally a helper and element before
 * calling EventBattleStart. EventBattleStart picks an endpoint by BattleHelper.Type, stores the
 * reply in BattleECS.BattleJson and marks a battle as running. EventBattleEnd and
 * EventEncounterEnd act only while that mark is set and clear it before posting, so each start is
 * closed at most once. Their replies update rewards, role extras, event ids and encounter state,
 * while the map calls feed MapModel and the explore fields drive the auto-quest calls.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 冒险（战斗）
/// </summary>
public class QuestRequest : Request
{
    /// <summary>
    /// Sent as event_id for quest battles and saved as MapEventModel.last_event_id when such a
    /// battle starts.
    /// </summary>
    public static int BattleEventId = 0;
    public static int TeamId = 0;
    /// <summary>
    /// Replaced as a whole on every ChooseHelper reply.
    /// </summary>
    public static List<QuestEventHelper> Helpers = new List<QuestEventHelper>();
    public static MapEventConfig BattleCfg;
    public static MapEventModel BattleEventModel;
    /// <summary>
    /// When null, EventBattleStart sends 0 for both helper_user_id and helper_element.
    /// </summary>
    public static QuestEventHelper Helper;
    public static int elememt = 1; // element
    public static TrumpModel HelperTrump = null;

    //雇佣探险相关
    public static int explore_id = 0;
    public static int team_id = 0;
    /// <summary>
    /// Sent together with explore_id and time_index by SetAutoQuest, so set all three before
    /// calling it.
    /// </summary>
    public static string role_id = null;
    public static int time_index = 0;

    /// <summary>
    /// True only when a config is set and its event_type is 6; with no config it is false.
    /// </summary>
    public static bool HaveMultyBoss
    {
        get
        {
            if (BattleCfg == null)
            {
                return false;
            }
            return BattleCfg.event_type == 6;
        }
    }

    public static void ChooseHelper()
    {
        // The reply is read as an array of helpers. The list is cleared rather than appended to,
        // and the follow list is fetched once parsing is done.
        Post("Quest/ChooseHelper", null, (JsonData data) =>
        {
            Helpers.Clear();
            foreach (JsonData item in data.ToArray())
            {
                QuestEventHelper helper = new QuestEventHelper();
                helper.Parse(item);
                Helpers.Add(helper);
            }

            FriendRequest.GetFollowListBeforBattle();
        });
    }

    public static void SetBattleEventId(int id)
    {
        BattleEventId = id;
        // Keeps BattleCfg in step with the id, which HaveMultyBoss depends on.
        BattleCfg = ConfigModel<MapEventConfig>.Get(BattleEventId);
    }

    // 救过的地图信息
    public static void GetOpenMapInfo()
    {
        Post("Quest/GetOpenMap", null,
             (json) =>
             {
                 List<int> map_ids = new List<int>();
                 // Only the reply's keys are used, as map ids, and their values are ignored. The
                 // ids are then fetched in one batch through GetMapsInfo.
                 foreach (KeyValuePair<string, JsonData> data in json.ToObject())
                 {
                     map_ids.Add(CSharpExtensions.ToInt(data.Key));
                 }
                 GetMapsInfo(map_ids.ToArray(), null);
             });
    }

    /// <summary>
    /// Set when a start reply arrives and cleared by either end call, so an end call made without a
    /// successful start posts nothing.
    /// </summary>
    private static bool _inBattle = false;

    /// <summary>
    /// 开始战斗
    /// </summary>
    public static void EventBattleStart(Callback cb = null)
    {
        PostData data = new PostData();
        data.Add("team_id", TeamId.ToString());
        if (Helper != null)
        {
            data.Add("helper_user_id", Helper.user_id.ToString()); // user_id
            data.Add("helper_element", elememt.ToString());
        }
        else
        {
            data.Add("helper_user_id", 0);
            data.Add("helper_element", 0);
        }

        // This is the default endpoint. The multi-boss, boss-activity and encounter types replace
        // it, and any type not in the switch posts here without an event_id.
        string api = "Quest/QuestBegin";

        switch (BattleHelper.Type)
        {
            case BattleHelper.BattleType.MultyBossBattle:
                data.Add("boss_oid", MultyBossRequest.Current.bossOid);
                api = "Boss/BeginFight";
                break;
            case BattleHelper.BattleType.BossActivityBattle:
                data.Add("act_id", BossActivityModel.currActId);
                api = "BossAct/BeginFight";
                break;
            case BattleHelper.BattleType.QuestBattle:
                data.Add("event_id", BattleEventId.ToString());
                break;
            case BattleHelper.BattleType.EncounterBattle:
                data.Add("event_id", PlayerModel.encounter.event_id.ToString());
                api = "Quest/EncounterBegin";
                break;
            default:
                break;
        }

        Post(api, data, (json) =>
        {
            // Set only in the success callback, so a start that gets no reply leaves both end
            // calls inert.
            _inBattle = true;
            if (BattleHelper.Type == BattleHelper.BattleType.QuestBattle)
            {
                MapEventModel.last_event_id = BattleEventId;
            }

            Utils.Log("Battledata:" + json.ToJson());
            try
            {
                BattleECS.BattleJson = json;
                if (cb != null)
                {
                    cb();
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        });
    }

    /// <summary>
    /// 战斗胜利
    /// winner 1 我方胜利 2 敌方胜利
    /// </summary>
    public static void EventBattleEnd(int winner, Callback cb)
    {
        // Returns quietly, and without calling cb, when no battle is open.
        if (!_inBattle)
        {
            return;
        }

        _inBattle = false;

        PostData data = new PostData();
        data.Add("winner", winner);
        // For battle_id 10010101, StageGuideId becomes 100022 before the finish request is sent,
        // whatever the winner.
        if (BattleECS.ECS.Stage.currentBattleConfig.battle_id == 10010101)
        {
            UserModel<GuideModel, GuideConfig>.User.StageGuideId = 100022;
        }

        Post("Quest/QuestFinish", data,
             (json) =>
             {
                 // The callback runs before the reply is parsed. It still runs when the reply is
                 // an array, which then ends processing with no model updates.
                 if (cb != null)
                 {
                     cb();
                 }

                 if (json.GetJsonType() == JsonType.Array)
                 {
                     return;
                 }

                 // changed1 always goes to RewardModel, but role extras and the current event id
                 // are updated only when user_role is present.
                 RewardModel.LoadChangedData(json["changed1"]);
                 if (json["user_role"] != null)
                 {
                     IDictionary<string, JsonData> roles = json["user_role"].ToObject();
                     foreach (KeyValuePair<string, JsonData> item in roles)
                     {
                         RoleModel role = UserModel<RoleModel, RoleConfig>.Get(item.Key);
                         role.updateExtra(item.Value);
                     }

                     //m_current_event_id
                     MapEventModel.UpdateEventId(json);
                 }

                 // A new encounter object replaces any current one and is flagged with newTrigger.
                 if (json["encounter"] != null && json["encounter"].IsObject)
                 {
                     PlayerModel.encounter = JsonMapper.ToObject<EncounterBattleModel>(json["encounter"].ToJson());
                     PlayerModel.encounter.newTrigger = true;
                 }

                 // The mystery shop state is updated only when the reply carries mystery_shop.
                 JsonData mysteryJd = json["mystery_shop"];
                 if (mysteryJd != null)
                 {
                     ModelMgr.GetInstance().GetModel<MysteryShopData>().UpdateOpen(mysteryJd, true);
                 }
             });
    }

    /// <summary>
    /// 偶遇战结束
    /// </summary>
    /// <param name="winner"></param>
    public static void EventEncounterEnd(int winner)
    {
        if (!_inBattle)
        {
            return;
        }

        _inBattle = false;

        PostData data = new PostData();
        data.Add("winner", winner);
        Post("Quest/EncounterFinish", data,
             (json) =>
             {
                 // The encounter is dropped before any check, so it is gone even when the reply is
                 // an array.
                 PlayerModel.encounter = null;

                 if (json.GetJsonType() == JsonType.Array)
                 {
                     return;
                 }

                 RewardModel.LoadChangedData(json["changed1"]);
                 if (json["user_role"] != null)
                 {
                     IDictionary<string, JsonData> roles = json["user_role"].ToObject();
                     foreach (KeyValuePair<string, JsonData> item in roles)
                     {
                         RoleModel role = UserModel<RoleModel, RoleConfig>.Get(item.Key);
                         role.updateExtra(item.Value);
                     }

                     MapEventModel.UpdateEventId(json); //m_current_event_id
                 }
             });
    }

    /// <summary>
    /// 地图详细信息
    /// </summary>
    /// <param name="map_id"></param>
    public static void GetMapInfo(int map_id, Callback cb, bool ignoreMessage = false)
    {
        PostData data = new PostData();
        data.Add("map_id", map_id);
        Post("Quest/Map", data, (json) =>
        {
            // MapModel is updated first, then the encounter state is brought in line with this
            // map's reply.
            MapModel.SetMapInfo(map_id, json);
            // With user_encounter present, an existing encounter is updated in place, or a new one
            // is built. Without it, the current encounter is dropped only if its map_id matches,
            // e.g. an encounter on map 5 survives a request for map 7.
            if (json["user_encounter"] != null && json["user_encounter"].IsObject)
            {
                if (PlayerModel.encounter == null)
                {
                    PlayerModel.encounter = JsonMapper.ToObject<EncounterBattleModel>(json["user_encounter"].ToJson());
                }
                else
                {
                    PlayerModel.encounter.LoadFromJson(json["user_encounter"]);
                }
            }
            else if (PlayerModel.encounter != null && PlayerModel.encounter.Config.map_id == map_id)
            {
                PlayerModel.encounter = null;
            }
            if (cb != null)
            {
                cb();
            }
        }, ignoreMessage);
    }

    /// <summary>
    /// 多个地图信息
    /// </summary>
    /// <param name="map_ids"></param>
    public static void GetMapsInfo(int[] map_ids, Callback cb = null, bool ignoreMessage = false)
    {
        // An empty array returns before posting, and cb is not called.
        if (map_ids.Length == 0)
        {
            return;
        }

        // The ids are sent as one JSON array string, e.g. ids 3 and 5 give [3,5].
        JsonData json = new JsonData();
        foreach (int id in map_ids)
        {
            json.Add(id);
        }

        PostData data = new PostData();
        data.Add("map_ids", json.ToJson());
        Post("Quest/Maps", data,
             (json2) =>
             {
                 // The reply is an object keyed by map id strings, and each entry is converted
                 // back to an int for MapModel.
                 IDictionary<string, JsonData> datas = json2.ToObject();
                 foreach (string key in datas.Keys)
                 {
                     MapModel.SetMapInfo(key.ToInt(), datas[key]);
                 }

                 if (cb != null)
                 {
                     cb();
                 }
             }, ignoreMessage);
    }

    /// <summary>
    /// 自动探险雇佣
    /// </summary>
    public static void SetAutoQuest()
    {
        PostData data = new PostData();
        data.Add("explore_id", explore_id);
        data.Add("role_id", role_id);
        data.Add("time_index", time_index);
        Post("Quest/AutoQuest", data, (json) =>
        {
            AutoQuestModel.SetAutoQuest(explore_id, json);
        });
    }

    /// <summary>
    /// 取消自动探险雇佣
    /// </summary>
    public static void CancelAutoQuest()
    {
        PostData data = new PostData();
        data.Add("explore_id", explore_id);
        Post("Quest/CancelAutoQuest", data, (json) =>
        {
            AutoQuestModel.CancelAutoQuest(explore_id);
            // Rewards from a cancel go through ParserRewards, while skip and finish use
            // LoadResponseData.
            RewardModel.ParserRewards(json);
        });
    }

    public static void SkipAutoQuest()
    {
        PostData data = new PostData();
        data.Add("explore_id", explore_id);
        // Post returns a RequestEvent whose onFinished is set after posting. That handler opens
        // QuestView on the encounter's map when the reply holds an encounter object, reading the
        // PlayerModel.encounter that the success callback sets from the same reply.
        RequestEvent ret = Post("Quest/SkipAutoQuest", data, (json) =>
        {
            AutoQuestModel.CancelAutoQuest(explore_id);
            RewardModel.LoadResponseData(json);
            if (json["encounter"] != null && json["encounter"].IsObject)
            {
                PlayerModel.encounter = JsonMapper.ToObject<EncounterBattleModel>(json["encounter"].ToJson());
                PlayerModel.encounter.newTrigger = true;
            }
        });
        ret.onFinished = ((json) =>
        {
            if (json["encounter"] != null && json["encounter"].IsObject)
            {
                QuestView.OpenView(PlayerModel.encounter.Config.map_id, 0, false, null);
            }
        });
    }

    /// <summary>
    /// Follows the same flow as SkipAutoQuest, but posts to Quest/FinishAutoQuest.
    /// </summary>
    public static void FinishAutoQuest()
    {
        PostData data = new PostData();
        data.Add("explore_id", explore_id);
        RequestEvent ret = Post("Quest/FinishAutoQuest", data, (json) =>
        {
            AutoQuestModel.CancelAutoQuest(explore_id);
            RewardModel.LoadResponseData(json);
            if (json["encounter"] != null && json["encounter"].IsObject)
            {
                PlayerModel.encounter = JsonMapper.ToObject<EncounterBattleModel>(json["encounter"].ToJson());
                PlayerModel.encounter.newTrigger = true;
            }
        });
        ret.onFinished = ((json) =>
        {
            if (json["encounter"] != null && json["encounter"].IsObject)
            {
                QuestView.OpenView(PlayerModel.encounter.Config.map_id, 0, false, null);
            }
        });
    }
}
