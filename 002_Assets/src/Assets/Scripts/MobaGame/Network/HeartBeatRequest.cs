/*
 * Sends a periodic heartbeat to the server and passes each part of the reply to its client model.
 * UpdateHeartBeat is called with the elapsed time and counts RestTime down. When RestTime reaches
 * zero it sends a heartbeat, and each send resets the countdown to Duration seconds. Each reply
 * section is optional and is skipped when absent.
 */
using UnityEngine;
using LitJson;


public class HeartBeatRequest : Request
{
    static int Duration = 300; //秒
    static float RestTime = 10;

    /// <summary>
    /// The static constructor overrides the field initializer of 10, so the first heartbeat is due
    /// 300 seconds after first use.
    /// </summary>
    static HeartBeatRequest()
    {
        RestTime = Duration;
    }

    public static void UpdateHeartBeat(float deltaTime)
    {
        RestTime -= deltaTime;
        if (RestTime <= 0)
            SendHeartBeat();
    }

    public static void SendHeartBeat(Callback cb = null)
    {
        // Returning here skips the reset of RestTime, so the countdown stays at or below zero and
        // every later update tries again until a token exists.
        if (Token == string.Empty)
        {
            return;
        }

        Post("User/HeartBeat", null, (data) =>
        {
            ParserData(data);
            if (cb != null)
            {
                cb.Invoke();
            }
        });
        RestTime = Duration;
    }

    public static void ParserData(JsonData data)
    {
        JsonData user_dot_array = data["user_dot"];
        if (user_dot_array != null)
        {
            user_dot_array.SetJsonType(JsonType.Array);
            RedDotDataModel redDotDataModel = ModelMgr.GetInstance().GetModel<RedDotDataModel>();
            redDotDataModel.Update(user_dot_array);
        }

        JsonData user_daily_array = data["user_daily"];
        if (user_daily_array != null)
        {
            LoginRewardDataModel loginRewardDataModel = ModelMgr.GetInstance().GetModel<LoginRewardDataModel>();
            loginRewardDataModel.Init(user_daily_array);
        }

        var playerdata = data["user_base"];
        if (playerdata != null)
        {
            PlayerModel.UpdateCommonValues(playerdata);
        }

        var actdata = data["act"];
        if (actdata != null)
        {
            var model = ModelMgr.GetInstance().GetModel<DailyActivityData>();
            model.ParserData(actdata);
        }

        var opActdata = data["operate_act"];
        if (opActdata != null)
        {
            var model = ModelMgr.GetInstance().GetModel<OperateActivityData>();
            model.ParserData(opActdata);
        }
    }
}
