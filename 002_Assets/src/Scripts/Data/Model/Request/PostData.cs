/*
 * Form fields held as strings. Values are converted with the invariant culture, null becomes
 * empty, and adding a key again overwrites it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 请求的表单字段
/// </summary>
public class PostData : Dictionary<string, string>
{
    public void Add(string key, object value)
    {
        this[key] = value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
