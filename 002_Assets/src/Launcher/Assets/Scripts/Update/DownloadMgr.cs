/*
 * A lazily created singleton for download state. CheckNetworkActive returns true for any
 * reachability other than NotReachable, whether over carrier data or a local network.
 */
using UnityEngine;

/// <summary>
/// 下载相关状态
/// </summary>
public class DownloadMgr
{
    private static DownloadMgr _instance;

    public static DownloadMgr I
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DownloadMgr();
            }
            return _instance;
        }
    }

    public bool CheckNetworkActive()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
