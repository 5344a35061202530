/*
 * A list of property additions applied to a buff. Calculate adds each unit's value onto
 * data.property under that unit's BuffType, and Unit returns the first entry, or null when the
 * list is empty.
 */
using System.Collections.Generic;

/// <summary>
/// 属性运算：每项把数值加到 buff 的对应属性上
/// </summary>
public class Operation : List<OperationUnit>
{
    public OperationUnit Unit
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

    public void Calculate(Com_BuffData data)
    {
        foreach (var unit in this)
        {
            // Entries that name the same BuffType stack. For example, two units of 5 and 3 on one
            // type add 8 to it.
            data.property[unit.name] += unit.value;
        }
    }
}
