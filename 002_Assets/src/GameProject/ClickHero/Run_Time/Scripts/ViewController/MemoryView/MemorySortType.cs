public enum MemorySortType
{
    Rarity,     // 稀有度
    Element,    // 属性
    GetTime,    // 获得时间
}
