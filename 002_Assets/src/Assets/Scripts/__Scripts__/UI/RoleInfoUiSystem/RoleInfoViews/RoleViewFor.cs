/// <summary>
/// 角色列表的用途
/// </summary>
public enum RoleViewFor
{
    RoleLookUp,
    Helper,
}
