using System;
using System.Collections.Generic;

/// <summary>
/// 用比较函数判断相等, 给 Distinct 等使用
/// </summary>
public class ListCompare<T> : IEqualityComparer<T>
{
    readonly Func<T, T, bool> _equals;

    public ListCompare(Func<T, T, bool> equals)
    {
        _equals = equals;
    }

    public bool Equals(T x, T y)
    {
        return _equals(x, y);
    }

    // 比较函数无法得出散列, 全部返回同一值让 Equals 决定
    public int GetHashCode(T obj)
    {
        return 0;
    }
}
