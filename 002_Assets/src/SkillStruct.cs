/*
 * Parses colon-separated skill strings of the form Name:int:int... The first token names an enum
 * member and the remaining tokens become integer values; for example "building:12" gives type
 * building and values [12]. Each static Get returns null for null or empty input, and otherwise
 * builds a new instance and fills it. SkillActivityStruct can also evaluate its parsed condition.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 技能作用类型
/// </summary>
public class SkillEffectStruct
{
    public SkillEffectType effectType = SkillEffectType.None;

    public List<int> values = new List<int>(3);

    private void LoadFromString(string str)
    {
        var splits = str.Split(':');
        // An unknown enum name, or a later token that is not numeric, makes Enum.Parse or
        // int.Parse throw.
        effectType = (SkillEffectType)Enum.Parse(typeof(SkillEffectType), splits[0]);
        var length = splits.Length;
        if (length > 1)
        {
            for (int i = 1; i < length; i++)
            {
                values.Add(int.Parse(splits[i]));
            }
        }
    }

    public static SkillEffectStruct Get(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }
        SkillEffectStruct struct_ = new SkillEffectStruct();
        struct_.LoadFromString(str);
        return struct_;
    }
}

/// <summary>
/// 技能开启条件
/// </summary>
public class SkillActivityStruct
{
    public SkillActivityType skillActivityType = SkillActivityType.None;

    public List<int> values = new List<int>(3);

    private void LoadFromString(string str)
    {
        var splits = str.Split(':');
        skillActivityType = (SkillActivityType)Enum.Parse(typeof(SkillActivityType), splits[0]);
        var length = splits.Length;
        if (length > 1)
        {
            for (int i = 1; i < length; i++)
            {
                values.Add(int.Parse(splits[i]));
            }
        }
    }

    /// <summary>
    /// None always passes. The building type passes only when BuildingModel finds an entry for
    /// values[0], so it needs at least one value. Any other type fails.
    /// </summary>
    public bool CheckOpen()
    {
        switch (skillActivityType)
        {
            case SkillActivityType.None:
                return true;
            case SkillActivityType.building:
                return null != BuildingModel.GetFirstSameID(values[0]);
            default:
                break;
        }
        return false;
    }

    public static SkillActivityStruct Get(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }
        SkillActivityStruct struct_ = new SkillActivityStruct();
        struct_.LoadFromString(str);
        return struct_;
    }
}
