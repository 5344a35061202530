/// <summary>
/// 角色当前所在位置（服务器 location）
/// </summary>
public enum RoleUseFor
{
    None = 0,
    Team = 1,
    AutoQuest = 2,
    Town = 3,
}
