/// <summary>
/// 从哪个页面打开的好友信息
/// </summary>
public enum FriendInfoFrom
{
    None,
}
