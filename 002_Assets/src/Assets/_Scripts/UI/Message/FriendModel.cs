/*
 * Holds one player row of the friend lists, filled from server JSON or copied from a
 * FriendInfoModel, with a UserStruct for the player's display data. Relation drives the follow and
 * blacklist transitions, the label text and the icon. Sort orders rows by last login, then by
 * level, then by id.
 */
using LitJson;

/// <summary>
/// 好友列表中的一个玩家
/// </summary>
public class FriendModel
{
    public long user_id;
    public string uid_code;
    public string nickname;
    public int level;
    public int town_lv;
    public string summary;
    public int last_logintime;

    public UserStruct Helper { get; private set; }
    public FriendRelation Relation { get; set; }

    public FriendModel()
    {
        // Created up front so Update can fill it in place; FromInfo assigns the info's helper
        // instead.
        Helper = new UserStruct();
    }

    public void Update(JsonData data)
    {
        user_id = data["user_id"].ToLong();
        uid_code = data["uid_code"].ToString();
        nickname = data["nickname"].ToString();
        level = data["level"].ToInt();
        town_lv = data["town_level"].ToInt();
        summary = data["summary"].ToString();
        last_logintime = data["last_logintime"].ToInt();
        Relation = (FriendRelation)data["relation"].ToInt();
        Helper.UpdateInfoForMessage(data);
    }

    public static FriendModel FromInfo(FriendInfoModel info)
    {
        FriendModel model = new FriendModel();
        model.user_id = info.user_id;
        model.uid_code = info.uid_code;
        model.nickname = info.nickname;
        model.level = info.level;
        model.town_lv = info.town_level;
        model.summary = info.summary;
        model.last_logintime = info.LoginTime;
        model.Relation = info.relation;
        model.Helper = info.helper;
        return model;
    }

    /// <summary>
    /// 关注对方后的关系
    /// </summary>
    public void SetFollow()
    {
        // Following someone who already follows you makes it mutual, so Fans becomes All. Any
        // other state, InMyBlack included, becomes Follow.
        Relation = Relation == FriendRelation.Fans ? FriendRelation.All : FriendRelation.Follow;
    }

    /// <summary>
    /// 取消关注后的关系
    /// </summary>
    public void UnFollow()
    {
        // Unfollowing a mutual friend leaves them as a fan, so All becomes Fans. Any other state
        // becomes None.
        Relation = Relation == FriendRelation.All ? FriendRelation.Fans : FriendRelation.None;
    }

    public void SetBlack()
    {
        Relation = FriendRelation.InMyBlack;
    }

    public void UnBlack()
    {
        Relation = FriendRelation.None;
    }

    // 获得关系文字
    public string GetFriendDes()
    {
        // InOtherBlack uses the same text id as None, and any relation not listed gives an empty
        // string.
        switch (Relation)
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
            case FriendRelation.InOtherBlack:
                return TextConfig.Tr(11200003);
        }
        return string.Empty;
    }

    // 获得关系图标
    public SpriteInfo GetRelationIcon()
    {
        // Only four relations have an icon; None, InOtherBlack and any other value return null, so
        // callers must handle a missing icon.
        switch (Relation)
        {
            case FriendRelation.Follow:
                return GameImageTool.GetGuanZhuIcon();
            case FriendRelation.Fans:
                return GameImageTool.GetFenSiIcon();
            case FriendRelation.All:
                return GameImageTool.GetHuXiangGuanZhuIcon();
            case FriendRelation.InMyBlack:
                return GameImageTool.GetHeiMingDanIcon();
        }
        return null;
    }

    /// <summary>
    /// 最近登入的在前，其次等级高的在前
    /// </summary>
    public static int Sort(FriendModel a, FriendModel b)
    {
        // Sorts by login time and level in descending order, then by user id in ascending order so
        // that no two rows compare equal. Logins of 200 and 100 put 200 first; with equal login
        // and level, uid 5 comes before uid 9.
        if (a.last_logintime != b.last_logintime)
        {
            return b.last_logintime.CompareTo(a.last_logintime);
        }
        if (a.level != b.level)
        {
            return b.level.CompareTo(a.level);
        }
        return a.user_id.CompareTo(b.user_id);
    }
}
