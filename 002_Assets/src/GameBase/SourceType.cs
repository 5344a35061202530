/// <summary>
/// 获取途径的类型
/// </summary>
public enum SourceType
{
    none,
    source_build,
    source_map_event,
    source_map_explore,
}
