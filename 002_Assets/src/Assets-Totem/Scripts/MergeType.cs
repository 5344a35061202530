/// <summary>
/// 合成分页（CombineConfig.type = 值 + 1）
/// </summary>
public enum MergeType
{
    Material = 0,
    Item = 1,
    Trump = 2,
}
