/*
 * Drives the login flow. Each login or setup request stores the server's answer in the static
 * loginState, and OnReceiveLogin later reads it to open the invite-code view, start the first
 * guide step, or enter the game. InitStatic resets static player, story, view and quest fields to
 * defaults. The notice and maintenance requests fill noteStr, serverStop and fixedTimeStr.
 */
using UnityEngine;
using LitJson;

public class LoginRequest : Request
{
    public enum LoginType
    {
        AccountLogin = 0,
        AutoLogin = 1
    }

    /// <summary>
    /// Starts at InviteCode, so OnReceiveLogin opens the invite view if no response has changed it.
    /// </summary>
    public static LoginState loginState = LoginState.InviteCode;
    public static string fixedTimeStr;//维护时间
    public static bool serverStop;//服务器维护
    public static int startTime;//开始时间，用于防沉迷计时
    public static string noteStr;

    /// <summary>
    /// 帐号登陆（主要由注册进入）
    /// </summary>
    public static void Login(string username, string password)
    {
        PostData post = new PostData();
        post.Add("username", username);
        post.Add("password", password);
        post.Add("request_id", RequestID);
        Request.Post("Auth/Login", post, LoginRes);
    }


    /// <summary>
    /// UID 登陆
    /// </summary>
    public static void UIDLogin(string uid)
    {
        PostData post = new PostData();
        post.Add("user_id", uid);
        // The debug login ignores the reply and sets HaveNickName, so OnReceiveLogin goes straight
        // into the game.
        Post("Debug/Login", post, (jd)=> { loginState = LoginState.HaveNickName; });
    }

    public static void InitStatic()
    {
        PlayerModel.level = 1;
        PlayerModel.user_id = 0;
        PlayerModel.uid_code = string.Empty;
        PlayerModel.nickname = "？？？";
        for (int i = 0; i < PlayerModel.HelperTrumps.Length; i++)
        {
            PlayerModel.HelperTrumps[i] = null;
        }

        RolesStoryView.m_StoryTag = StoryTag.MainStory;
        StoryTownConfig.SetTag(StoryTag.MainStory);

        LotteryMainView.Index = 0;

        QuestView.currQuestView = null;

        VELDEBEXTownHelper.UserID = 0;

        QuestRequest.BattleEventId = 0;
        QuestRequest.BattleCfg = null;
        QuestRequest.BattleEventModel = null;

        QuestRequest.TeamId = 0;
    }

    public static void LoginRes(JsonData jd)
    {
        // The status integer is cast directly to LoginState. A value with no matching case reaches
        // OnReceiveLogin's default branch and is only logged.
        loginState = (LoginState)jd["status"].ToInt();
    }

    public static void InputInvite(string code)
    {
        PostData post = new PostData();
        post.Add("code", code);
        // An accepted invite code moves the flow to SetNickName, whose branch in OnReceiveLogin
        // jumps to guide 100000.
        Post("Auth/InputInvite", post, (json) => { loginState = LoginState.SetNickName; });
    }

    /// <summary>
    /// 获取公告通知
    /// </summary>
    public static void GetNotes()
    {
        Post("Common/Note", null, NoteRes);
    }
    static void NoteRes(JsonData jd)
    {
        if (jd == null)
        {
            noteStr = null;
        }
        else
        {
            noteStr = jd["note"].ToString();
        }
    }

    /// <summary>
    /// 判断
    /// </summary> 
    public static void GetStopNote()
    {
        Post("Common/Stop", null, StopNoteRes);
    }

    static void StopNoteRes(JsonData jd)
    {
        if (jd != null)
        {
            serverStop = jd["stop"].ToInt() > 0;
            // The window is built by joining the two strings with a dash, so "10:00" and "12:00"
            // give "10:00 - 12:00".
            fixedTimeStr = jd["startTime"].ToString() + " - " + jd["endTime"].ToString();
        }
        else {
            // With a null reply, serverStop and fixedTimeStr keep their earlier values.
            TextChangedView.AddChangedAndShow("#$b9222adf$#");
        }
    }

    /// <summary>
    /// SDK登陆请求
    /// </summary>
    public static void SDKLogin(string way, string uid, string token)
    {
        Utils.Log("SDKLogin:\n" + uid);
        PostData post = new PostData();
        post.Add("pid", uid);
        post.Add("usertoken", token);
        post.Add("udid", string.Empty);
        post.Add("request_id", RequestID);
        Post("Sdk/Login", post, (ret) => { loginState = (LoginState)ret["status"].ToInt(); });
    }

    public static void OnReceiveLogin()
    {
        switch (loginState)
        {
            case LoginState.InviteCode:
                ViewController.Navigation.OpenViewAsync<LoginInviteCodeView>();
                break;
            case LoginState.SetNickName:
                ConfigModel<GuideConfig>.Get(100000).JumpTo();
                break;
            case LoginState.HaveNickName:
                PlayerRequest.IntoGame();
                break;
            default:
                Utils.Log("未设置类型" + loginState.ToString());
                break;
        }
    }
}
