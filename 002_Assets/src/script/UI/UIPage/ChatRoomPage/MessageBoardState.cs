/// <summary>
/// 留言的提示状态
/// </summary>
public enum MessageBoardState
{
    /// <summary>
    /// None is 0, so an unset state shows no prompt.
    /// </summary>
    None,           //无提示
    MasterUnRead,   //主人未读
    HasReply,       //有新回复
    Reply,          //已回复
}
