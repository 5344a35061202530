/// <summary>
/// 元素类型（从 1 开始）
/// </summary>
public enum ELEMENT_TYPE
{
    FIRE = 1,
}
