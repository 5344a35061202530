/// <summary>
/// 留言板页签
/// </summary>
public enum ChatRoomTag
{
    Master,     //留言
    Replied,    //回复
}
