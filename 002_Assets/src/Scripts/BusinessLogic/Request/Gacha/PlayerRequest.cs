/*
 * Player account requests: nickname, helper role and trumps, summary, sharing, and the IntoGame
 * bootstrap. IntoGame is the main path. It resets client models and reloads every user collection
 * from the single User/IntoGame response. It then reports role data to LanraLor and the optional
 * action, and chains map, story and heartbeat requests that end in the IntoGameSuccess event. Most
 * setters post one field and copy the sent value into PlayerModel only in the success callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DrariRo.ChannelSDK;
using DrariRo;
using UnityEngine;
using LitJson;

public class PlayerRequest : Request {

    /// <summary>
    /// Has no response handler, so PlayerModel is left unchanged; ChangeNickName is the variant
    /// that applies the name locally.
    /// </summary>
    public static void SetNickName(string nickName)
    {
        PostData postData = new PostData();
        postData.Add("nickname", nickName);
        Post("Auth/SetNickname", postData, null, false);
    }

    public static void ChangeNickName(string nickName)
    {
        PostData postData = new PostData();
        postData.Add("nickname", nickName);
        Post("Auth/SetNickname", postData, (data) =>
        {
            ChangeNickNameRes(nickName);
        }, false);
    }

    /// <summary>
    /// Stores the name, sends a CommonResChange message and moves the login state to HaveNickName.
    /// </summary>
    private static void ChangeNickNameRes(string data)
    {
        PlayerModel.nickname = data;
        SendMessage("CommonResChange","__");
        LoginRequest.loginState = LoginState.HaveNickName;
    }

    public static void IntoGame(Action<ExtraGameData> action = null)
    {
        // These two calls run before the request is posted, not in its callback.
        StepApplyMgr.I.Apply(StepApplyPoint.IntoGame);

        HotfixHelp.I.IntoGame();

        PostData postData = new PostData();

        Post("User/IntoGame", postData, (jd) =>
        {
            // The clears and Init calls come before any loading, so no data from an earlier
            // session mixes with the new load. Each LoadFromJsonList then reads one collection
            // keyed by the named id field.
            StoryModel.ActivityStorys.Clear();
            ViewSequence.I.Clear();
            ModelMgr.GetInstance().CleanUp();

            TeamModel.Init();
            StoreModel.Init();
            MapModel.Init();
            PlayerModel.encounter = null;

            UserStruct.ClearPlayer();

            UserModel<RoleModel, RoleConfig>.LoadFromJsonList(jd["user_role"], "role_id");
            UserModel<TrumpModel, TrumpConfig>.LoadFromJsonList(jd["user_trump"], "trump_uuid");
            UserModel<MemoryModel, MemoryConfig>.LoadFromJsonList(jd["user_memory"], "memory_id");
            UserModel<ItemModel, ItemConfig>.LoadFromJsonList(jd["user_item"], "item_id");
            // PlayerModel is filled before ExtraGameData reads uid_code, nickname and level from
            // it.
            PlayerModel.Init(jd["user_base"]);
            ModelMgr.GetInstance().GetModel<MysteryShopData>().UpdateOpen(jd["mystery_shop"], false);

            EmoteGroupModel.Init();

            ExtraGameData data = new ExtraGameData();
            data.gameRoleID = PlayerModel.uid_code;
            data.gameRoleName = PlayerModel.nickname;
            data.gameRoleLevel = PlayerModel.level.ToString();
            // Extra data is submitted only when LanraLor is alive; action receives the same object
            // in either case.
            if (LanraLor.IsAlive)
            {
                data.dataType = 2;
                LanraLor.Instance.SubmitExtraData(data);
            }
            if (action != null)
            {
                action(data);
            }

            // Only a non-empty item list updates the blueprint red-dot guide info and stores the
            // local flag for this user.
            IList<JsonData> jdList = jd["user_item"].ToArray();
            if (jdList != null && jdList.Count > 0)
            {
                ModelMgr.GetInstance().GetModel<RedDotDataModel>().UpdateNewBuildBluePrintRedDotInfoForGuide(jdList);
                LocalData.SetInt(LocalDataType.NewBuildBluePrintGuide,PlayerModel.user_id,999);
            }

            UserModel<BuildingModel, BuildingConfig>.LoadFromJsonList(jd["user_build"], "build_uuid");
            TeamModel.ParserTeamInfo(jd["user_team"]);
            TownModel.User.LoadFromJson(jd["user_town"]);

            MapExploreModel.Init(jd["user_base"]);
            AutoQuestModel.Init(jd["user_auto_quest"], jd["user_base"]);
            MapEventModel.Init(jd["user_base"]);
            RoleModel.modelsAdd.Clear();

            HeartBeatRequest.ParserData(jd);
            PlayerModel.ParseFriendlyGet(jd);

            LocalTimeManager.AddDeltaUpdate(HeartBeatRequest.UpdateHeartBeat);

            LotteryModel.InitTrumpRecord(jd["trump_gallery"]);
            LotteryModel.InitUsed(jd["user_lottery"]);

            FeedRecordModel.InitFromJson(jd["feed_record"]);

            RoleStateHelper.LoadFromjson(jd["user_role_out"]);

            /* 剧情需要在请求主界面操作之前初始化config, 防止角色头顶出现!闪烁*/
            StoryModel.InitWithConfig();

            // GetOpenMapInfo is started without waiting. Role stories, town stories and the
            // heartbeat run one after another, and IntoGameSuccess is sent only when the heartbeat
            // completes.
            QuestRequest.GetOpenMapInfo();
            StoryRequest.GetAllRoleStories(() => { StoryRequest.GetAllTownStories(() => {
                HeartBeatRequest.SendHeartBeat(() =>
                {
                    Notification.SendEvent(Notification.SendType.Always, "IntoGameSuccess");
                });
            });
            });
        }, false);
    }

    // 修改助战角色
    public static void SetHepler(string role_id)
    {
        PostData postData = new PostData();
        postData.Add("role_id", role_id);
        Post("User/SetHelper", postData,
            (jd) =>
            {
                PlayerModel.helper_id = role_id;
            }, false);
    }

    // 修改用户签名
    public static void SetSummary(string summary)
    {
        PostData postData = new PostData();
        postData.Add("summary", summary);

        Post("User/SetSummary", postData,
            (jd) =>
            {
                PlayerModel.summary = summary;
            }, false);
    }

    // 购买体力
    public static void BuyFaith()
    {
        Post("User/Pay", null,
            (jd) =>
            {

            }, false);
    }

    // 修改-角色护符
    public static void SetHelperTrump(int element, string trumpuuid)
    {
        PostData postData = new PostData();
        JsonData trump = new JsonData();
        trump.SetJsonType(JsonType.Object);
        // The form field holds a one-entry JSON object, e.g. element 2 gives {"2":"uuid"}.
        trump[element.ToString()] = trumpuuid;
        postData.Add("trump", trump.ToJson());

        Post("User/SetHelperTrump", postData,
            (jd) =>
            {
                // element is 1-based: element 1 writes HelperTrumps[0], and element 0 or a value
                // past the array length throws.
                PlayerModel.HelperTrumps[element-1] = TrumpModel.Get(trumpuuid);
            }, false);
    }

    // 修改-所有助战角色的护符
    public static void SetHelperTrumps(TrumpModel[] models)
    {
        PostData postData = new PostData();
        JsonData trump = new JsonData();
        trump.SetJsonType(JsonType.Object);

        // Keys run from 1 to Length while the array is read at i-1. An empty slot is sent as "0",
        // so [A, null] becomes {"1":A.id,"2":"0"}.
        for (int i = 1, length = models.Length; i <= length; i++)
        {
            if (models[i - 1] == null)
            {
                trump[i.ToString()] = "0";
            }
            else
            {
                trump[i.ToString()] = models[i - 1].id;
            }
        }
        postData.Add("trump", trump.ToJson());

        Post("User/SetHelperTrump", postData,
             (jd) =>
             {
                 // The caller's array is stored by reference, so later edits to it also change
                 // PlayerModel.HelperTrumps.
                 PlayerModel.HelperTrumps = models;
             }, false);
    }

    public static void SetMainHelperTrump(int element)
    {
        PostData postData = new PostData();
        JsonData trump = new JsonData();
        trump.SetJsonType(JsonType.Object);
        // Only the element number is posted; help_trumps_main takes it after the server accepts.
        postData.Add("element", element);

        Post("User/SetMainElement", postData,
             (jd) =>
             {
                 PlayerModel.help_trumps_main = element;
             }, false);
    }

    // 分享
    public static void Share(string platform)
    {
        PostData postData = new PostData();
        postData.Add("share_platform", platform);

        Post("User/Share", postData,
            (jd) =>
            {

            }, false);
    }


}
