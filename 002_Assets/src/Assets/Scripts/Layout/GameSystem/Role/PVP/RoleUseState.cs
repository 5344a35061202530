/// <summary>
/// 角色当前所在位置（服务器 location）
/// </summary>
public enum RoleUseState
{
    None = 0,
    Team = 1,
}
