/*
 * Holds request parameters as a string dictionary: GetPostString URL-escapes every pair, sign
 * included if present, and ToFormData signs only when no sign entry exists yet, then returns a
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 2144 SDK 请求参数
/// </summary>
public class SDKPostData : Dictionary<string, string>
{
    /// <summary>
    /// 按键排序拼接后加上 AppKey 求 md5, 放入 sign
    /// </summary>
    public void MD5Encrypt()
    {
        // Dropping any old sign keeps it out of the hashed text, so signing twice gives the same
        // value.
        Remove("sign");
        List<string> keys = new List<string>(Keys);
        keys.Sort(string.CompareOrdinal);
        StringBuilder sb = new StringBuilder();
        foreach (string key in keys)
        {
            // Each pair ends with '&', so for keys a and b with values 1 and 2 the hashed text is
            // "a=1&b=2&" followed by AppKey.
            sb.Append(key).Append('=').Append(this[key]).Append('&');
        }
        sb.Append(G2144PCSDKAPI.AppKey);
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(sb.ToString()));
        this["sign"] = Convert.ToHexString(hash).ToLowerInvariant();
    }

    public string GetPostString()
    {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, string> kv in this)
        {
            if (sb.Length > 0)
            {
                sb.Append('&');
            }
            sb.Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(kv.Value ?? string.Empty));
        }
        return sb.ToString();
    }

    public Dictionary<string, string> ToFormData()
    {
        if (!ContainsKey("sign"))
        {
            MD5Encrypt();
        }
        return new Dictionary<string, string>(this);
    }
}
