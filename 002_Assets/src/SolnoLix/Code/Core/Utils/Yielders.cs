/*
 * Caches one WaitForSeconds for each distinct duration, so repeated waits reuse the same object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 缓存协程等待对象, 避免重复分配
/// </summary>
public static class Yielders
{
    static Dictionary<float, WaitForSeconds> _waitForSeconds = new Dictionary<float, WaitForSeconds>();

    public static WaitForSeconds GetWaitForSeconds(float seconds)
    {
        WaitForSeconds wait;
        // Keys are exact floats, so 2f and 2.0001f get separate entries; shown code never removes
        // entries.
        if (!_waitForSeconds.TryGetValue(seconds, out wait))
        {
            wait = new WaitForSeconds(seconds);
            _waitForSeconds.Add(seconds, wait);
        }
        return wait;
    }
}
