/// <summary>
/// 图鉴分页，Gallery/get 的 type
/// </summary>
public enum BookTabType
{
    /// <summary>
    /// Explicit values fix each tab's number, so inserting or reordering members must keep these
    /// values.
    /// </summary>
    Role = 0,
    Trump = 1,
    Monster = 2,
    Item_Common = 3,
    Item_Recipes = 4,
    Building = 5,
    Building_Function = 6,
    Building_Decorate = 7,
    Gift = 8,
    Gift_Dish = 9,
    Memory = 10,
    Story_BYTown = 11,
    Story_Activity_Main = 12,
    Story_Explore = 13,
}
