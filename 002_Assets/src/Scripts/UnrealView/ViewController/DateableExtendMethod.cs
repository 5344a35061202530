/*
 * Extension helpers: a localization lookup for string keys, an index-aware filter for lists, a
 * first-match search over dictionaries, and an add-or-replace that uses the indexer.
 */
using System;
using System.Collections.Generic;

namespace Dateable_ExtendMethod
{
    public static class DateableExtendMethod
    {
        /// <summary>
        /// 界面英文标识的中文名称
        /// </summary>
        public static string ToChinese(this string key)
        {
            return LocalizationMgr.I.GetLanguage(key);
        }

        /// <summary>
        /// 按元素和下标筛选
        /// </summary>
        public static List<T> WhereEx<T>(this List<T> list, Func<T, int, bool> match)
        {
            // Returns a new list in the original order and leaves the source untouched; an empty
            // source gives an empty result.
            List<T> ret = new List<T>();
            for (int i = 0; i < list.Count; i++)
            {
                if (match(list[i], i))
                {
                    ret.Add(list[i]);
                }
            }
            return ret;
        }

        public static KeyValuePair<TKey, TValue> FirstEx<TKey, TValue>(this Dictionary<TKey, TValue> dict, Func<KeyValuePair<TKey, TValue>, bool> match)
        {
            // Searches in the dictionary's enumeration order. With no match the result is default:
            // a pair with a default key and value, which callers cannot tell apart from a real
            // match on such a pair.
            foreach (var kv in dict)
            {
                if (match(kv))
                {
                    return kv;
                }
            }
            return default(KeyValuePair<TKey, TValue>);
        }

        public static void AddOrReplace<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            // Assigning through the indexer adds a missing key and overwrites an existing one, so
            // duplicates never throw as Add would.
            dict[key] = value;
        }
    }
}
