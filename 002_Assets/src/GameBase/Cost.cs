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
}
