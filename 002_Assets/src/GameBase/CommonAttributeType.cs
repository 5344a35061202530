/// <summary>
/// 通用属性类型
/// </summary>
public enum CommonAttributeType
{
    attack,
    hp,
    speed,
}
