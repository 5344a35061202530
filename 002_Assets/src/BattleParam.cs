/*
 * Integer battle stats keyed by name; a key that was never set reads as 0.
 */
using System.Collections.Generic;

/// <summary>
/// 战斗属性表，键为属性名（BuffType 名或 element_1_attack 等），值为千分比或数值
/// </summary>
public class BattleParam
{
    public Dictionary<string, int> values = new Dictionary<string, int>();

    public int this[string key]
    {
        get
        {
            int v;
            return values.TryGetValue(key, out v) ? v : 0;
        }
        set
        {
            values[key] = value;
        }
    }

    public int this[BuffType key]
    {
        // The key is the enum member's name, so this indexer and the string indexer share one
        // entry when the string is spelled like the member.
        get { return this[key.ToString()]; }
        set { this[key.ToString()] = value; }
    }
}
