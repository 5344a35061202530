/// <summary>
/// 发送按钮的用途
/// </summary>
public enum SendMessageType
{
    CreateBoard,    //创建留言
    ReplyToBoard,   //回复留言
}
