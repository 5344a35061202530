/*
 * A list of JumpUnit entries. Unit returns the first one, or null when the list is empty.
 */
using System.Collections.Generic;

/// <summary>
/// 跳转列表
/// </summary>
public class JumpList : List<JumpUnit>
{
    public JumpUnit Unit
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
