using UnityEngine;

/// <summary>
/// SysMonitor 监视的系统：刷新入口是否可用和倒计时
/// </summary>
public interface ISys
{
    void RefreshEnabled(GameObject target);
    void RefreshCDTime(GameObject target);
}
