/*
 * Extension helpers that turn LitJson JsonData into ints, longs, floats, bools, lists and
 * dictionaries. Null and mismatched input give defaults instead of throwing. The file also has
 * helpers for vectors, deep copies, text lookup, counting, comparer-based contains, and enum names
 * and parsing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using LitJson;
using UnityEngine;

/// <summary>
/// 服务器 JSON 与配置值的常用转换
/// </summary>
public static class ExtendMethods
{
    /// <summary>
    /// The type flags are checked in order. Longs and doubles are cast, so 3.9 becomes 3, and a
    /// long outside the int range does not keep its value. Booleans become 1 or 0. Anything else
    /// falls back to parsing its text with the string ToInt.
    /// </summary>
    public static int ToInt(this JsonData data)
    {
        if (data == null)
            return 0;
        if (data.IsInt)
            return (int)data;
        if (data.IsLong)
            return (int)(long)data;
        if (data.IsDouble)
            return (int)(double)data;
        if (data.IsBoolean)
            return (bool)data ? 1 : 0;
        return data.ToString().ToInt();
    }

    public static long ToLong(this JsonData data)
    {
        if (data == null)
            return 0;
        if (data.IsInt || data.IsLong)
            return (long)data;
        long value;
        // Any value that is not an int or long, doubles included, is parsed from its ToString()
        // text with integer style. Text with a decimal point therefore fails, and value stays 0.
        long.TryParse(data.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        return value;
    }

    public static float ToFloat(this JsonData data)
    {
        if (data == null)
            return 0;
        if (data.IsDouble)
            return (float)(double)data;
        if (data.IsInt || data.IsLong)
            return (long)data;
        float value;
        // InvariantCulture makes "1.5" parse the same way whatever the device locale is. A failed
        // parse leaves 0.
        float.TryParse(data.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    public static bool ToBool(this JsonData data)
    {
        if (data == null)
            return false;
        if (data.IsBoolean)
            return (bool)data;
        string s = data.ToString();
        // Strings other than "true" or "True" count as true only when ToInt gives a non-zero
        // result.
        return s == "true" || s == "True" || s.ToInt() != 0;
    }

    /// <summary>
    /// 数组的各项；对象时为各个值
    /// </summary>
    public static IList<JsonData> ToArray(this JsonData data)
    {
        List<JsonData> list = new List<JsonData>();
        // The result is never null. Null and scalar values give an empty list. For an object, the
        // values are taken by index in LitJson's order, and the keys are lost.
        if (data != null && (data.IsArray || data.IsObject))
        {
            for (int i = 0; i < data.Count; i++)
                list.Add(data[i]);
        }
        return list;
    }

    public static IDictionary<string, JsonData> ToObject(this JsonData data)
    {
        Dictionary<string, JsonData> dict = new Dictionary<string, JsonData>();
        if (data != null && data.IsObject)
        {
            foreach (string key in data.Keys)
                dict[key] = data[key];
        }
        else if (data != null && data.IsArray)
        {
            for (int i = 0; i < data.Count; i++)
                dict[i.ToString()] = data[i];
        }
        return dict;
    }

    public static bool IsEmpty(this JsonData data)
    {
        if (data == null)
            return true;
        if (data.IsArray || data.IsObject)
            return data.Count == 0;
        // Numbers and booleans are never empty. A string is empty only when it is null or "".
        return data.IsString && string.IsNullOrEmpty((string)data);
    }

    /// <summary>
    /// 地图上的位置 [x, y]
    /// </summary>
    public static Vector3 ToPosition(this JsonData data)
    {
        // The data needs at least two items. Their order is x then y, and z is always 0.
        return new Vector3(data[0].ToFloat(), data[1].ToFloat(), 0);
    }

    public static Vector2 ToVector2(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    /// <summary>
    /// 复制出一份数据相同的新对象
    /// </summary>
    public static T DeepClone<T>(this T obj)
    {
        // The object makes a full round trip through LitJson JSON text, so only what JsonMapper
        // writes and can read back is copied.
        return JsonMapper.ToObject<T>(JsonMapper.ToJson(obj));
    }

    /// <summary>
    /// 文本表的文字
    /// </summary>
    public static string Tr(this int id)
    {
        return TextConfig.Tr(id);
    }

    public static int CountEx<T>(this List<T> list, Predicate<T> match)
    {
        int count = 0;
        foreach (T item in list)
        {
            if (match(item))
                count++;
        }
        return count;
    }

    public static bool ContainsEx<T>(this List<T> list, T item, IEqualityComparer<T> comparer)
    {
        foreach (T t in list)
        {
            if (comparer.Equals(t, item))
                return true;
        }
        return false;
    }

    /// <summary>
    /// 枚举值上 [Description] 的文字，没有时为名称
    /// </summary>
    public static string GetDescription(this Enum value)
    {
        // GetField returns null for a value that is not a named member, such as an undefined
        // number, so the code falls through to ToString().
        var field = value.GetType().GetField(value.ToString());
        if (field != null)
        {
            var attrs = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attrs.Length > 0)
                return attrs[0].Description;
        }
        return value.ToString();
    }

    public static T ToEnum<T>(this int value) where T : struct, Enum
    {
        // Enum.ToObject accepts numbers that have no named member without throwing.
        return (T)Enum.ToObject(typeof(T), value);
    }

    public static T ToEnum<T>(this string value) where T : struct, Enum
    {
        T ret;
        // Enum.TryParse matches names case-insensitively and also accepts numeric text. Anything
        // else goes through ToInt and is converted even when the result is undefined.
        if (Enum.TryParse(value, true, out ret))
            return ret;
        return value.ToInt().ToEnum<T>();
    }
}
