/// <summary>
/// 排序列表的种类，值为 sortstring 表的 sort_id
/// </summary>
public enum SortType
{
    UpDown = 1,
    Element,
    MultiElement,
    Role,
    Trump,
    Team,
    MailRarity,
    MailType,
    MemorySortType,
    AVGSpeedType,
    BuildEffect,
    BuildType,
    BuildTypeTitle,
    BuildingDestory,
    ProductType,
}
