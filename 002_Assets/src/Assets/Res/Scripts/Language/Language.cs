/// <summary>
/// 语言版本
/// </summary>
public enum Language
{
    简中,
    简中版署,
}
