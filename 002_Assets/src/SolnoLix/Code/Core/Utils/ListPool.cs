/*
 * Keeps a stack of reusable lists for each element type: Get pops one or creates one, and Release
 * clears it and pushes it back.
 */
using System.Collections.Generic;

/// <summary>
/// 临时 List 的对象池
/// </summary>
public static class ListPool<T>
{
    /// <summary>
    /// Static fields of a generic class are separate for each T, so List&lt;int&gt; and
    /// List&lt;string&gt; have separate pools.
    /// </summary>
    static readonly Stack<List<T>> _pool = new Stack<List<T>>();

    public static List<T> Get()
    {
        return _pool.Count > 0 ? _pool.Pop() : new List<T>();
    }

    public static void Release(List<T> list)
    {
        // The list is cleared here, so a pooled list comes back empty from Get.
        list.Clear();
        _pool.Push(list);
    }
}
