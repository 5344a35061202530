using System;
using UnityEngine;

/// <summary>
/// 截屏分享: 截图存到下载目录后交给分享平台; 没有接入分享平台 (Sharer 为空) 时不分享
/// 分享成功后通知服务器 (User/Share)
/// </summary>
public class ShareSDKHelp
{
    public const string CaptureFile = "share_capture.png";

    private static ShareSDKHelp _instance;

    public static ShareSDKHelp I
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ShareSDKHelp();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 分享平台: 参数为分享内容与结果回调 (是否成功, 平台名)
    /// </summary>
    public Action<ShareData, Action<bool, string>> Sharer;

    public void ShareByCaptureScreen(ShareData data)
    {
        data.localImagePath = PathInfo.DocumentPath + CaptureFile;
        ScreenCapture.CaptureScreenshot(data.localImagePath);
        if (Sharer == null)
        {
            Utils.Log("ShareSDKHelp: 没有分享平台");
            return;
        }
        Sharer(data, (success, platform) =>
        {
            if (success)
            {
                PlayerRequest.Share(platform);
            }
        });
    }
}
