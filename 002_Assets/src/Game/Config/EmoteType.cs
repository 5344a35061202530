/// <summary>
/// 表情的资源类型
/// </summary>
public enum EmoteType
{
    png,
    gif,
    spine,
}
