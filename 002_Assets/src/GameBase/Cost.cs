/*
 * A list of cost units. Unit gives the first entry, or null when the list is empty, and HaveEnough
 * asks each unit whether it can cover the given number of times.
 */
using System.Collections.Generic;

/// <summary>
/// 消耗列表
/// </summary>
public class Cost : List<CRUnit>
{
    public CRUnit Unit
    {
        get
        {
            if (this.Count > 0)
            {
                return this[0];
            }
            return null;
        }
    }

    /// <summary>
    /// 每一项都够支付 times 次
    /// </summary>
    public bool HaveEnough(int times = 1)
    {
        // An empty cost returns true. The loop stops at the first unit that cannot pay.
        foreach (var unit in this)
        {
            if (!unit.HaveEnough(times))
            {
                return false;
            }
        }
        return true;
    }
}
