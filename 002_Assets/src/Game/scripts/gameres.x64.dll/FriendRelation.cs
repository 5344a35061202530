/// <summary>
/// 好友关系，与服务器relation字段的数值相同
/// </summary>
public enum FriendRelation
{
    None = 0,           //无关系
    Follow = 1,         //我关注了对方
    Fans = 2,           //对方关注了我
    All = 3,            //互相关注
    InMyBlack = 4,      //在我的黑名单里
    InOtherBlack = 5,   //我在对方的黑名单里
}
