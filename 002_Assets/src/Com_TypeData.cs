/// <summary>
/// Holds an entity's type, together with the entity-type and element enums used in battle.
/// </summary>
public class Com_TypeData
{
    public enum Com_EntityType
    {
        user_role = 0,
        enemy = 1,
        boss = 2,
        multyboss = 3,
        // 法器（王牌）
        battlecard = 4,
        /// <summary>
        /// trump1 and trump are aliases of battlecard with value 4; only trump2 differs.
        /// </summary>
        trump1 = 4,
        trump = 4,
        trump2 = 5,
    }

    /// <summary>
    /// 元素，数值与配置的 element 一致
    /// </summary>
    public enum Com_ElementType
    {
        火 = 1,
        水 = 2,
        草 = 3,
        光 = 4,
        暗影 = 5,
        无 = 6,
    }

    public Com_EntityType type;
}
