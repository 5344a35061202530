/// <summary>
/// 图鉴种类
/// </summary>
public enum BookType
{
    /// <summary>
    /// Numbering differs from BookTabType: Trump is 7 here but 1 there.
    /// </summary>
    Role = 0,
    Monster = 1,
    Prop = 2,
    Building = 3,
    Gift = 4,
    Memory = 5,
    Story = 6,
    Trump = 7,
}
