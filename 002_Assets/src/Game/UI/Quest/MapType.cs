/// <summary>
/// 地图类型（map 表 map_type）
/// </summary>
public enum MapType
{
    Main = 0,
    Explore = 1,
    Activity = 2,
}
