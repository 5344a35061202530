/// <summary>
/// 角色剧情的类型
/// </summary>
public enum RoleStoryType
{
    /// <summary>
    /// Values are implicit (Line = 0, Special = 1, Other = 2), so inserting or reordering members
    /// changes them.
    /// </summary>
    Line,
    Special,
    Other,
}
