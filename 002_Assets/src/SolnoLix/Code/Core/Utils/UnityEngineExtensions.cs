using UnityEngine;

public static class UnityEngineExtensions
{
    /// <summary>
    /// 状态不同时才设置，避免重复触发 OnEnable/OnDisable
    /// </summary>
    public static void SetActiveEx(this GameObject go, bool active)
    {
        if (go != null && go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }
}
