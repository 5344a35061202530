/// <summary>
/// 跳转到产出建筑的来源
/// </summary>
public enum JumpSourceBuildingFrom
{
    Item = 0,
    Task = 1,
}
