/// <summary>
/// 留言板类型
/// </summary>
public enum ChatRoomType
{
    Mine,   //自己的留言板
    Replid, //我回复过的
    Other,  //别人的留言板
}
