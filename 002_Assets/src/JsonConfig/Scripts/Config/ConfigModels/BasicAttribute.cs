/// <summary>
/// 角色的基础属性
/// </summary>
public enum BasicAttribute
{
    Hp,
    Attack,
    Speed,
    Quest,
    Production,
}
