/// <summary>
/// 建筑拆除方式，值为建筑表的 destory
/// </summary>
public enum BuildingDestoryType
{
}
