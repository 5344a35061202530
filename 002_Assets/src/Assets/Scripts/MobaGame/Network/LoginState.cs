/// <summary>
/// 登录结果 (服务器 status)
/// </summary>
public enum LoginState
{
    /// <summary>
    /// 需要输入邀请码
    /// </summary>
    InviteCode = 0,
    /// <summary>
    /// 需要设置昵称
    /// </summary>
    SetNickName = 1,
    /// <summary>
    /// 已有昵称, 直接进入游戏
    /// </summary>
    HaveNickName = 2,
}
