/*
 * Small helpers: a null-tolerant first-match search on lists, lenient string-to-int parsing, and
 * an email pattern check.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public static class CSharpExtensions
{
    /// <summary>
    /// 查找第一个符合条件的元素, 列表为空或没有时返回默认值
    /// </summary>
    public static T FindEx<T>(this List<T> list, Predicate<T> match)
    {
        if (list == null)
        {
            return default(T);
        }
        foreach (T item in list)
        {
            if (match(item))
            {
                return item;
            }
        }
        return default(T);
    }

    public static int ToInt(this string str)
    {
        int value;
        // A failed parse leaves value at 0, so null, "12a" and out-of-range text all give 0.
        int.TryParse(str, out value);
        return value;
    }

    public static bool IsEmail(string str)
    {
        return !string.IsNullOrEmpty(str) && Regex.IsMatch(str, @"^[\w\.\-+]+@[\w\-]+(\.[\w\-]+)+$");
    }
}
