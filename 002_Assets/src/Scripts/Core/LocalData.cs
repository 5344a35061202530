/*
 * Wraps PlayerPrefs with keys made from LocalDataType names, either shared or suffixed with a
 * player id. Every setter saves straight away. Clear removes only the shared keys, so per-player
 * entries stay.
 */
using System;
using UnityEngine;

/// <summary>
/// 本地存储 (PlayerPrefs), 可按玩家 id 分开保存
/// </summary>
public class LocalData
{
    private static string Key(LocalDataType type)
    {
        return type.ToString();
    }

    private static string Key(LocalDataType type, long uid)
    {
        // For example, type Account with uid 42 gives the key "Account_42".
        return type.ToString() + "_" + uid;
    }

    public static int GetInt(LocalDataType type, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(Key(type), defaultValue);
    }

    public static int GetInt(LocalDataType type, long uid, int defaultValue)
    {
        return PlayerPrefs.GetInt(Key(type, uid), defaultValue);
    }

    public static void SetInt(LocalDataType type, int value)
    {
        PlayerPrefs.SetInt(Key(type), value);
        // Written to storage at once instead of waiting for application quit.
        PlayerPrefs.Save();
    }

    public static void SetInt(LocalDataType type, long uid, int value)
    {
        PlayerPrefs.SetInt(Key(type, uid), value);
        PlayerPrefs.Save();
    }

    public static float GetFloat(LocalDataType type, float defaultValue = 0f)
    {
        return PlayerPrefs.GetFloat(Key(type), defaultValue);
    }

    public static void SetFloat(LocalDataType type, float value)
    {
        PlayerPrefs.SetFloat(Key(type), value);
        PlayerPrefs.Save();
    }

    public static string GetString(LocalDataType type, string defaultValue = "")
    {
        return PlayerPrefs.GetString(Key(type), defaultValue);
    }

    public static string GetString(LocalDataType type, long uid, string defaultValue)
    {
        return PlayerPrefs.GetString(Key(type, uid), defaultValue);
    }

    public static void SetString(LocalDataType type, string value)
    {
        PlayerPrefs.SetString(Key(type), value);
        PlayerPrefs.Save();
    }

    public static void SetString(LocalDataType type, long uid, string value)
    {
        PlayerPrefs.SetString(Key(type, uid), value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 清除所有不分玩家的本地数据
    /// </summary>
    public static void Clear()
    {
        // Walks every enum value but deletes only the key without a uid.
        foreach (LocalDataType type in Enum.GetValues(typeof(LocalDataType)))
        {
            PlayerPrefs.DeleteKey(Key(type));
        }
        PlayerPrefs.Save();
    }
}
