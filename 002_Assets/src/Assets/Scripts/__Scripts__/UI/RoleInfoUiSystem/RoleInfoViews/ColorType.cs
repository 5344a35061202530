/// <summary>
/// 文本颜色
/// </summary>
public enum ColorType
{
    Green,
}
