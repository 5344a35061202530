/*
 * A list of CRUnit rewards. Unit returns the first entry, or null when the list is empty.
 */
using System.Collections.Generic;

/// <summary>
/// 奖励列表
/// </summary>
public class Reward : List<CRUnit>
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
}
