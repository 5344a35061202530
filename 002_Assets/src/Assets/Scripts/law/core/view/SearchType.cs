/// <summary>
/// 好友查找方式
/// </summary>
public enum SearchType
{
    None,       //推荐
    Id,         //按ID
    NickName,   //按昵称
}
