/// <summary>
/// 选择角色界面的用途
/// </summary>
public enum ChooseRoleFor
{
    Team,
    Quest,
    Town,
}
