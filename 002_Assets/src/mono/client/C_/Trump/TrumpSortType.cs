/// <summary>
/// 卡牌排序方式（顺序与排序文本表 SortType.Trump 的下标一致）
/// </summary>
public enum TrumpSortType
{
    /// <summary>
    /// Inserting a member shifts every later index against the sort text table.
    /// </summary>
    CreateTime,
    Element,
    Rare,
    Evo,
    Atk,
    Hp,
    Speed,
    SubSkillLevel,
    Attribute,
}
