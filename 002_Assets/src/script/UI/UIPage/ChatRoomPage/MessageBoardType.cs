/// <summary>
/// 留言类型，与服务器type字段的数值相同
/// </summary>
public enum MessageBoardType
{
    /// <summary>
    /// Sent and read as the server's type number, so keep these values.
    /// </summary>
    Emoji = 1,      //表情
    String = 2,     //文字
    Cancel = 3,     //取消点赞
}
