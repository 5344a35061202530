/// <summary>
/// 角色排序方式（顺序与排序文本表 SortType.Role 的下标一致）
/// </summary>
public enum RoleSortType
{
    CreateTime,
    Element,
    Rare,
    Evo,
    Level,
    Atk,
    Hp,
    Speed,
    Love,
    Mood,
    QuestAbility,
    PrdAbility,
    Attribute,
}
