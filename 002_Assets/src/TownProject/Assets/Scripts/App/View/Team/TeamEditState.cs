/// <summary>
/// 编队界面当前页签（与页签下标一致）
/// </summary>
public enum TeamEditState
{
    /// <summary>
    /// Used as the tab index; a new tab takes the next number.
    /// </summary>
    Role = 0,
    Trump = 1,
}
