/*
 * Reward container: currency totals, an item list, and the old level, exp and love values.
 */
using System.Collections.Generic;

/// <summary>
/// 奖励数据（整场战斗的奖励，或分配到某只怪身上的掉落）
/// </summary>
public class Com_RewardData
{
    public int gold;
    public int soul;
    public List<CRUnit> items = new List<CRUnit>();
    public int oldlevel;
    public int oldexp;
    public int oldlove;
}
