/// <summary>
/// 登录时友情点赠送提示的状态
/// </summary>
public enum FriendlyShowState
{
    None,
    Show,
    ShowEnd,
}
