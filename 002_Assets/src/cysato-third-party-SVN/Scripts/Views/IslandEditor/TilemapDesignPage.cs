/// <summary>
/// 小镇编辑菜单的分页
/// </summary>
public enum TilemapDesignPage
{
    None = 0,
    Floor,
    Road,
    Decorative,
}
