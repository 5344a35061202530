/*
 * Lazily created singleton. Each share spawns a temporary GameObject to host the capture
 * coroutine. The coroutine waits for the end of the frame so the whole frame is rendered, writes a
 * PNG, and destroys both the texture and the host before handing the data to Sharer.
 */
using System;
using System.Collections;
using System.IO;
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
        // Every share writes to the same path, so the previous capture is overwritten.
        data.localImagePath = PathInfo.DocumentPath + CaptureFile;
        GameObject runner = new GameObject("ShareCapture");
        runner.AddComponent<CaptureRunner>().StartCoroutine(CaptureAndShare(data, runner));
    }

    private class CaptureRunner : MonoBehaviour
    {
    }

    private IEnumerator CaptureAndShare(ShareData data, GameObject runner)
    {
        yield return new WaitForEndOfFrame();
        Texture2D tex = ScreenCapture.CaptureScreenshotAsTexture();
        File.WriteAllBytes(data.localImagePath, tex.EncodeToPNG());
        // Texture memory is not released by garbage collection alone, so the texture is destroyed
        // right after encoding.
        UnityEngine.Object.Destroy(tex);
        UnityEngine.Object.Destroy(runner);
        if (Sharer == null)
        {
            Utils.Log("ShareSDKHelp: 没有分享平台");
            yield break;
        }
        Sharer(data, (success, platform) =>
        {
            // Only a successful share is reported to the server, with the platform name the
            // callback returns.
            if (success)
            {
                PlayerRequest.Share(platform);
            }
        });
    }
}
