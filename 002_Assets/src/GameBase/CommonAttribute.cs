/*
 * AttributeUnit pairs a stat type (hp, attack or speed) with a value and formats it through one of
 * two templates. It takes the stat's label from a shared static table. CommonAttribute is a list
 * of these units: it joins all their descriptions, but takes its icon and short text from the
 * first unit only.
 */
using System;
using System.Collections.Generic;

public class AttributeUnit
{
    /// <summary>
    /// The table is filled once by the static constructor. A type missing from it makes GetDes and
    /// GetAttribute throw KeyNotFoundException.
    /// </summary>
    static Dictionary<CommonAttributeType, String> dic;

    public CommonAttributeType type = new CommonAttributeType();

    public int value;
    String DesFormat = "{0}#$2b0125$#{1}";
    /// <summary>
    /// For example, value 5 renders as the stat label followed by " +5".
    /// </summary>
    String AttributeFormat = "{0} +{1}";

    static AttributeUnit()
    {
        var d = new Dictionary<CommonAttributeType, string>();
        d.Add(CommonAttributeType.hp, "#$2bb116$#");
        d.Add(CommonAttributeType.attack, "#$2a58ac$#");
        d.Add(CommonAttributeType.speed, "#$30ff11$#");
        dic =  d;
    }

    public string GetDes()
    {
        return string.Format(DesFormat, dic[type], value);
    }

    public string GetAttribute()
    {
        return string.Format(AttributeFormat, dic[type], value);
    }

}

public class CommonAttribute:List<AttributeUnit>{

    public AttributeUnit Unit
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

    public string GetAttributeDes()
    {
        string str = string.Empty;
        // Descriptions are joined with commas and no trailing comma, so three units give "a,b,c".
        // An empty list gives an empty string.
        for(int i = 0, iMax = this.Count; i < iMax; i++)
        {
            str += this[i].GetDes();
            if(i<iMax -1 )
            {
                str += ",";
            }
        }
        return str;
    }

    public SpriteInfo GetIcon()
    {
        if (Count < 1)
        {
            return null;
        }
        // The icon depends only on the first unit's type; any type other than the three listed
        // returns null.
        switch (Unit.type)
        {
            case CommonAttributeType.hp:
                return GameImageTool.GetHpIcon();
            case CommonAttributeType.attack:
                return GameImageTool.GetAttackIcon();
            case CommonAttributeType.speed:
                return GameImageTool.GetSpeedIcon();
        }
        return null;
    }

	public string GetAttribute()
	{
		// An empty list gives an empty string; otherwise only the first unit's text is returned.
		if (Count < 1) {
			return string.Empty;
		}
		return Unit.GetAttribute ();
	}
}
