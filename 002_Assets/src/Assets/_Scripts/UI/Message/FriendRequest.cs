/*
 * Sends the friend-related server requests and, in each response callback, writes the result into
 * the shared FriendDataModel or into the model that was passed in. Each call goes through Post
 * with a route and optional PostData. Most relation changes post the target uid as fUid, update
 * the passed model, then call Data.SetRelation so the stored lists agree with it. GetFollowList
 * nests its three requests, so blacks are requested only after follows are stored, and fans only
 * after blacks. GetFriendInfo sets FriendInfoModel's current entry, then either runs the caller's
 * callback or opens FriendInfoView.
 */
using LitJson;

/// <summary>
/// 好友
/// </summary>
public class FriendRequest : Request
{
    /// <summary>
    /// Looked up from ModelMgr on every access rather than cached, so each callback writes to
    /// whichever FriendDataModel ModelMgr holds at response time.
    /// </summary>
    static FriendDataModel Data
    {
        get { return ModelMgr.GetInstance().GetModel<FriendDataModel>(); }
    }

    /// <summary>
    /// Builds the one-field body used by the relation routes: fUid holds the uid as decimal text,
    /// so 10086 becomes "10086".
    /// </summary>
    static PostData UidData(long uid)
    {
        PostData pd = new PostData();
        pd["fUid"] = uid.ToString();
        return pd;
    }

    /// <summary>
    /// 关注、黑名单、粉丝列表，粉丝列表返回后打开好友界面
    /// </summary>
    public static void GetFollowList()
    {
        Post("Friend/FollowList", null, (JsonData json) =>
        {
            Data.UpdateFollows(json);
            // Nested inside the follow callback so this request starts only after follows are
            // stored; the fans request is nested the same way under this one.
            Post("Friend/BlackList", null, (JsonData black) =>
            {
                Data.UpdateBlacks(black);
                Post("Friend/FansList", null, (JsonData fans) =>
                {
                    Data.UpdateFans(fans);
                });
            });
        });
    }

    /// <summary>
    /// 家园里的好友列表
    /// </summary>
    public static void GetVELDEBEXFriendList()
    {
        Post("Friend/FollowList", null, (JsonData json) =>
        {
            Data.UpdateFollows(json);
        });
    }

    /// <summary>
    /// 战斗前取关注列表，战斗结束时判断能否关注助战
    /// </summary>
    public static void GetFollowListBeforBattle()
    {
        Post("Friend/FollowList", null, (JsonData json) =>
        {
            Data.UpdateFollows(json);
        });
    }

    public static void GetRecommendList()
    {
        Post("Friend/Recommend", null, (JsonData json) =>
        {
            Data.UpdateRecommend(json);
        });
    }

    public static void GetSearchByName(string nickname)
    {
        PostData pd = new PostData();
        pd["nickname"] = nickname;
        Post("Friend/SearchByName", pd, (JsonData json) =>
        {
            Data.UpdateSearch(json);
        });
    }

    public static void GetSearchByID(string uid_code)
    {
        PostData pd = new PostData();
        pd["uid_code"] = uid_code;
        Post("Friend/SearchByUid", pd, (JsonData json) =>
        {
            Data.UpdateSearch(json);
        });
    }

    /// <summary>
    /// 取对方信息，没有回调时打开好友信息界面
    /// </summary>
    public static void GetFriendInfo(long uid, Callback callback = null)
    {
        Post("Friend/FriendInfo", UidData(uid), (JsonData json) =>
        {
            // The current friend is set before the branch so that both the callback and the opened
            // view can read FriendInfoModel.CurrentFriend.
            FriendInfoModel.SetCurrent(FriendInfoModel.LoadFirmJson(json["user_base"]));
            // When a callback is given, the caller decides what happens next and the info view is
            // not opened.
            if (callback != null)
            {
                callback();
                return;
            }
            ViewController.Navigation.OpenViewAsync<FriendInfoView>(true, (ret) =>
            {
                (ret as FriendInfoView).SetModel(FriendInfoModel.CurrentFriend);
            });
        });
    }

    public static void SetFollow(FriendModel model)
    {
        Post("Friend/Follow", UidData(model.user_id), (JsonData json) =>
        {
            model.SetFollow();
            Data.SetRelation(model);
        });
    }

    /// <summary>
    /// 关注，from为InMyBlack时先从黑名单移出再关注
    /// </summary>
    public static void SetFollow(FriendInfoModel model, FriendRelation from = FriendRelation.None)
    {
        // The route comes from the caller's from argument, while the unblack step below checks the
        // model's own relation when the response arrives.
        string route = from == FriendRelation.InMyBlack ? "Friend/ForceFollow" : "Friend/Follow";
        Post(route, UidData(model.user_id), (JsonData json) =>
        {
            // Done before SetFollow so the model leaves InMyBlack before the follow relation is
            // applied.
            if (model.relation == FriendRelation.InMyBlack)
            {
                model.UnBlack();
            }
            model.SetFollow();
            Data.SetRelation(model);
        });
    }

    /// <summary>
    /// 关注战斗中的助战
    /// </summary>
    public static void FollowFromHelper(QuestEventHelper helper)
    {
        PostData pd = new PostData();
        pd["fUid"] = helper.user_id;
        Post("Friend/Follow", pd, (JsonData json) =>
        {
            // A helper who was a fan becomes All after being followed back; any other relation
            // becomes Follow. The follow list is then fetched again so the end-of-battle check
            // sees the new entry.
            helper.friendType = helper.friendType == FriendRelation.Fans ? FriendRelation.All : FriendRelation.Follow;
            GetFollowListBeforBattle();
        });
    }

    public static void UnFollow(FriendModel model)
    {
        Post("Friend/UnFollow", UidData(model.user_id), (JsonData json) =>
        {
            model.UnFollow();
            Data.SetRelation(model);
        });
    }

    public static void UnFollow(FriendInfoModel model)
    {
        Post("Friend/UnFollow", UidData(model.user_id), (JsonData json) =>
        {
            model.UnFollow();
            Data.SetRelation(model);
        });
    }

    public static void SetBlack(FriendInfoModel model)
    {
        Post("Friend/Black", UidData(model.user_id), (JsonData json) =>
        {
            model.SetBlack();
            Data.SetRelation(model);
        });
    }

    public static void UnBlack(FriendModel model)
    {
        Post("Friend/UnBlack", UidData(model.user_id), (JsonData json) =>
        {
            model.UnBlack();
            Data.SetRelation(model);
        });
    }

    public static void UnBlack(FriendInfoModel model)
    {
        Post("Friend/UnBlack", UidData(model.user_id), (JsonData json) =>
        {
            model.UnBlack();
            Data.SetRelation(model);
        });
    }
}
