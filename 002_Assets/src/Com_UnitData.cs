/// <summary>
/// 单位的基础属性
/// </summary>
public class Com_UnitData
{
    /// <summary>
    /// Each unit starts with its own BattleParam for its property values.
    /// </summary>
    public BattleParam values = new BattleParam();
    public int hp_max;
    // 进入战斗时的血量
    public int entry_hp;
    public int attackRange;
    public int boundsWidth;
    // 每帧移动距离
    public float moveSpeed = 5f;
}
