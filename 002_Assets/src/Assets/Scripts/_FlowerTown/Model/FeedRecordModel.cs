/*
 * Stores, for each role, how much that role likes each item as a FeedRecordType. InitFromJson
 * replaces everything from an object shaped {roleId: {itemId: degree}}, and AddRecord adds one
 * entry at a time. The lookup methods return None, or its icon, when a role or item is missing.
 * Degrees 1–4 map to Favor, Like, NotLike and Hate.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FeedRecordModel
{
    // 喜好记录
    //1 喜欢，2 较喜欢、3 较讨厌、4 讨厌
    static Dictionary<int, Dictionary<int,FeedRecordType>> m_FeedRecords = new Dictionary<int, Dictionary<int, FeedRecordType>>();

    /// <summary>
    /// Commmon and None both map to 0, and 0 maps back to Commmon, so None does not survive a round
    /// trip.
    /// </summary>
    public static int FeedRecordTypeToInt(FeedRecordType type)
    {
        switch (type)
        {
            case FeedRecordType.Favor: return 1;//喜欢
            case FeedRecordType.Like: return 2; //较喜欢
            case FeedRecordType.NotLike: return 3;//较讨厌
            case FeedRecordType.Hate:return 4; //讨厌
        }
        return 0; //普通    
    }

    public static FeedRecordType IntToFeedRecordType(int type)
    {
        switch (type)
        {
            case 1: return FeedRecordType.Favor;//喜欢
            case 2: return FeedRecordType.Like;//较喜欢
            case 3: return FeedRecordType.NotLike;//较讨厌
            case 4: return FeedRecordType.Hate;//讨厌
        }
        return FeedRecordType.Commmon; //普通
    }

    public static void InitFromJson(JsonData data)
    {
        Utils.Log("JsonData:" + (data == null ? "null" : data.ToJson()));
        // An array, such as an empty server list, returns here and keeps the existing records.
        // Clearing happens only once a valid object is in hand.
        if (data == null || data.IsArray)
        {
            return;
        }
        IDictionary<string, JsonData> dic = data.ToObject();
        if (dic == null)
        {
            return;
        }
        m_FeedRecords.Clear();
        foreach (KeyValuePair<string, JsonData> kv in dic)
        {
            Dictionary<int, FeedRecordType> fds = new Dictionary<int, FeedRecordType>();
            // int.Parse throws on a non-numeric role or item key, which leaves the records partly
            // rebuilt.
            int role_id = int.Parse(kv.Key);
            m_FeedRecords.Add(role_id, fds);
            IDictionary<string, JsonData> dicItem = kv.Value.ToObject();
            foreach (KeyValuePair<string, JsonData> kvs in dicItem)
            {
                int item_id = int.Parse(kvs.Key);
                int degree = kvs.Value.ToInt();
                fds.Add(item_id, IntToFeedRecordType(degree));
            }
        }
    }

    public static void AddRecord(int role_id, int item_id, int degree)
    {
        if (!m_FeedRecords.ContainsKey(role_id))
        {
            m_FeedRecords.Add(role_id, new Dictionary<int, FeedRecordType>());
        }
        // The first degree stored for a role and item is kept; a later call with a different
        // degree does not overwrite it.
        if (!m_FeedRecords[role_id].ContainsKey(item_id))
        {
            m_FeedRecords[role_id][item_id] = IntToFeedRecordType(degree);
        }
    }

    public static FeedRecordType GetRecord(int role_id, int item_id)
    {
        if (!m_FeedRecords.ContainsKey(role_id))
        {
            return FeedRecordType.None;
        }
        if (!m_FeedRecords[role_id].ContainsKey(item_id))
        {
            return FeedRecordType.None;
        }
        return m_FeedRecords[role_id][item_id];
    }

    /// <summary>
    /// A missing role or item gets the None icon from GameImageTool.
    /// </summary>
    public static SpriteInfo GetRecordSprite(int role_id, int item_id)
    {
        if (!m_FeedRecords.ContainsKey(role_id))
        {
            return GameImageTool.GetFeedIcon(FeedRecordType.None);
        }
        if (!m_FeedRecords[role_id].ContainsKey(item_id))
        {
            return GameImageTool.GetFeedIcon(FeedRecordType.None);
        }
        return GameImageTool.GetFeedIcon(m_FeedRecords[role_id][item_id]);
    }

    /// <summary>
    /// Returns the same value as GetRecord.
    /// </summary>
    public static FeedRecordType GetFeedType(int role_id, int item_id)
    {
        if (!m_FeedRecords.ContainsKey(role_id))
        {
            return FeedRecordType.None;
        }
        if (!m_FeedRecords[role_id].ContainsKey(item_id))
        {
            return FeedRecordType.None;
        }
        return m_FeedRecords[role_id][item_id];
    }
}
