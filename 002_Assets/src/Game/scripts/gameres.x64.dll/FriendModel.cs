/*
 * Holds the profile of a player shown in the friends feature and keeps a static cache of them
 * keyed by user_id. LoadFirmJson finds or creates the cached entry and fills it from user_base
 * JSON through Update. SetCurrent records the profile being viewed and copies its last login time
 * from FriendDataModel. GetSelfModel rebuilds one reused instance from the local player's data on
 * every call. The follow and block methods move relation between states, and GetFriendDes,
 * HasRelationIcon and GetRelationIcon map it to text and icons.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 好友的基础信息
/// </summary>
public class FriendInfoModel
{
    /// <summary>
    /// Reused across loads, so code holding an entry sees later updates for the same user_id.
    /// </summary>
    public static Dictionary<long, FriendInfoModel> _datas = new Dictionary<long, FriendInfoModel>();

    public long user_id;

    public string uid_code;

    public string nickname = "#$4fbc89$#";

    public int exp;

    public int level = 1;

    public string summary;

    public string town_name;

    public int town_level;

    public int LoginTime;

    public static FriendInfoFrom From;//从哪个页面过来的,为了刷新数据

    public FriendRelation relation;//和本账号的关系

    public UserStruct helper = new UserStruct();

    /// <summary>
    /// One slot per helper trump; Update fills slot i from JSON key i+1, so keys "1" to "5".
    /// </summary>
    public TrumpModel[] ElementTrumps = new TrumpModel[5];

    /// <summary>
    /// 仅限用户自身是关注状态
    /// </summary>
    public void SetFollow()
    {
        // Following someone who already follows you makes it mutual (Fans to All); every other
        // state, InMyBlack included, becomes Follow.
        if (relation == FriendRelation.Fans)
        {
            relation = FriendRelation.All;
        }
        else
        {
            relation = FriendRelation.Follow;
        }
    }

    /// <summary>
    /// 仅限用户自身数据
    /// </summary>
    public void UnFollow()
    {
        // Keeps the other side's follow: All becomes Fans, and every other state becomes None.
        if (relation == FriendRelation.All)
        {
            relation = FriendRelation.Fans;
        }
        else
        {
            relation = FriendRelation.None;
        }
    }

    public void SetBlack()
    {
        relation = FriendRelation.InMyBlack;
    }

    public void UnBlack()
    {
        relation = FriendRelation.None;
    }

    // 获得关系文字
    public string GetFriendDes()
    {
        switch (relation)
        {
            case FriendRelation.None:
                return TextConfig.Tr(11200003);
            case FriendRelation.Follow:
                return TextConfig.Tr(11200004);
            case FriendRelation.Fans:
                return TextConfig.Tr(11200005);
            case FriendRelation.All:
                return TextConfig.Tr(11200006);
            case FriendRelation.InMyBlack:
                return TextConfig.Tr(11200007);
            // A player who blocked you gets the same text as no relation.
            case FriendRelation.InOtherBlack:
                return TextConfig.Tr(11200003);
        }
        return string.Empty;
    }

    // 是否有关系图标
    public bool HasRelationIcon
    {
        get
        {
            // Returns true exactly for the states where GetRelationIcon returns an icon.
            switch (relation)
            {
                case FriendRelation.None:
                    return false;
                case FriendRelation.Follow:
                    return true;
                case FriendRelation.Fans:
                    return true;
                case FriendRelation.All:
                    return true;
                case FriendRelation.InMyBlack:
                    return true;
                case FriendRelation.InOtherBlack:
                    return false;             
            }
            return false;
        }
    }

    // 获得关系图标
    public SpriteInfo GetRelationIcon()
    {
        switch (relation)
        {
            case FriendRelation.None:
                break;
            case FriendRelation.Follow:
                return GameImageTool.GetGuanZhuIcon();
            case FriendRelation.Fans:
                return GameImageTool.GetFenSiIcon();
            case FriendRelation.All:
                return GameImageTool.GetHuXiangGuanZhuIcon();
            case FriendRelation.InMyBlack:
                return GameImageTool.GetHeiMingDanIcon();
            case FriendRelation.InOtherBlack:
                break;
        }
        // None, InOtherBlack and any unlisted value give no icon.
        return null;
    }

    /// <summary>
    /// 仅限user_base，不可用于message
    /// </summary>
    public void Update(JsonData user_base)
    {
        if (user_base == null)
        {
            // A null payload leaves every field as it was.
            return;
        }
        user_id = user_base["user_id"].ToLong();
        uid_code = user_base["uid_code"].ToString();
        nickname = user_base["nickname"].ToString();
        exp = user_base["exp"].ToInt();
        level = user_base["level"].ToInt();
        summary = user_base["summary"].ToString();
        town_name = user_base["town_name"].ToString();
        town_level = user_base["town_level"].ToInt();
        helper.UpdateInfoForMessage(user_base);
        // The raw integer is cast to the enum, so an unknown value yields empty text and no icon.
        relation = (FriendRelation)user_base["relation"].ToInt();
        var trumps = user_base["help_trumps"];
        if (trumps != null)
        {
            var data = trumps.ToObject();
            if (data != null)
            {
                // Slots whose key is absent keep their earlier model rather than being cleared.
                for (int i = 0; i < ElementTrumps.Length; i++)
                {
                    // For example, i = 0 reads key "1" and i = 4 reads key "5".
                    var key = (i + 1).ToString();
                    if (data.ContainsKey(key))
                    {
                        var tmp = new TrumpModel();
                        var jsonData = data[key];
                        tmp.updateSimple(jsonData);
                        tmp.updateExtra(jsonData);
                        ElementTrumps[i] = tmp;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 更新好友列表
    /// </summary>
    public static FriendInfoModel LoadFirmJson(JsonData user_base)
    {
        // The id is read before Update so an existing cache entry can be found and refreshed in
        // place.
        long uid = user_base["user_id"].ToLong();
        FriendInfoModel toReturn = null;
        if (_datas.ContainsKey(uid))
        {
            toReturn = _datas[uid];
        }
        else
        {
            toReturn = new FriendInfoModel();
        }
        toReturn.Update(user_base);
        // Stored under the id Update just parsed, which is the same field used for the lookup.
        _datas[toReturn.user_id] = toReturn;
        return toReturn;
    }

    private static FriendInfoModel selfModel;

    public static FriendInfoModel CurrentFriend;//当前查看的对方账号

    public static void SetCurrent(FriendInfoModel model)
    {
        CurrentFriend = model;
        // If FriendDataModel has no entry for this user_id, LoginTime keeps the value the instance
        // already had.
        FriendModel friendModel = ModelMgr.GetInstance().GetModel<FriendDataModel>().Get(model.user_id);
        if (friendModel!= null)
        {
            CurrentFriend.LoginTime = friendModel.last_logintime;
        }
    }

    public static FriendInfoModel GetSelfModel()
    {
        // Created once and then reused; its fields are overwritten from PlayerModel and TownModel
        // on each call, but exp and relation are not refreshed.
        if (selfModel == null)
        {
            selfModel = new FriendInfoModel();
        }
        selfModel.user_id = PlayerModel.user_id;
        selfModel.uid_code = PlayerModel.uid_code;
        selfModel.nickname = PlayerModel.nickname;
        selfModel.level = PlayerModel.level;
        selfModel.summary = PlayerModel.summary;
        selfModel.town_name = TownModel.User.town_name;
        selfModel.town_level = TownModel.User.level;
        selfModel.helper = UserStruct.GetFromPlayerModel();
        // Copies the first five entries of PlayerModel.HelperTrumps into the fixed slots in order.
        for (int i = 0; i < selfModel.ElementTrumps.Length; i++)
        {
            selfModel.ElementTrumps[i] = PlayerModel.HelperTrumps[i];
        }
        return selfModel;
    }
}
