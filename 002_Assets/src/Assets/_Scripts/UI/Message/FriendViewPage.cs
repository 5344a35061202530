/// <summary>
/// 好友界面的页签
/// </summary>
public enum FriendViewPage
{
    Concerned,  //关注
    Fans,       //粉丝
    Black,      //黑名单
    LookFor,    //查找
}
