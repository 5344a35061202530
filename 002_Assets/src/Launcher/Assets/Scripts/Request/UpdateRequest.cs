/*
 * Fetches version numbers and service URLs at startup, then builds the CDN address that
 * DownloadAssetVersions uses to download version.json.
 */
using System;
using LitJson;
using UnityEngine;

public class UpdateRequest : Request
{
    /// <summary>获取版本信息</summary>
    /// <param name="action">获取成功之后的回调</param>
    public static void GetVersion(Action action = null)
    {
        Utils.Log("开始检查版本");
        PostData data = new PostData();
        long timeStamp = GameTimeTool.LocalTime();
        data.Add("timestamp", timeStamp.ToString());
        data.Add("server_type", Server);
        data.Add("channel", Channel);
        data.Add("platform", Platform);
        // An empty path posts to the base address; a null response returns without calling action.
        Post(string.Empty, data, json =>
        {
            if (json == null)
            {
                return;
            }
            UpdateModel.Server.ClientVersion = json["version"]["base"].ToInt();
            UpdateModel.Server.CDNVersion = json["version"]["new"].ToInt();
            UpdateUrl = json["update_url"].ToString();
            ServerUrl = json["server"].ToString();

            var help = json["help_url"];
            if (help != null)
            {
                SetHelpUrl(help.ToString());
            }

            var code = json["gift_code_url"];
            if (code != null)
            {
                SetGiftCodeUrl(code.ToString());
            }

            var nt = json["note"];
            if (nt != null)
            {
                SetNoticeUrl(nt.ToString());
            }


            // On the official server type, a server URL containing /verify/ or /commerce/ switches
            // Server to that name and resources to the verify set; if both match, commerce wins
            // because it is checked second.
            if (Server == "official")
            {
                if (ServerUrl.Contains("/verify/"))
                {
                    Server = "verify";
                    ServerRes = "verify";
                    IsVerifyServer = true;
                }

                if (ServerUrl.Contains("/commerce/"))
                {
                    Server = "commerce";
                    ServerRes = "verify";
                    IsVerifyServer = true;
                }

            }
            // E.g. cdn value C with ServerRes verify and Platform P gives C/verify/P/.
            UpdateModel.Server.CDNUrl = json["cdn"].ToString() + "/" + ServerRes + "/" + Platform + "/";
            if (action != null)
            {
                action();
            }
        });
    }

    /// <summary>
    ///  下载资源版本信息
    /// </summary>
    /// <param name="callback">下载成功的回调</param>
    public static void DownloadAssetVersions(System.Action<UnityWebResponse<string>> callback = null)
    {
        // The random r query value makes each request a new URL, so a cached version.json isn't
        // reused; the callback is optional.
        QWebRequest.DownloadText(UpdateModel.Server.CDNUrl + "version.json" + "?r=" + Utils.Rand.Next(), (response) =>
        {
            callback?.Invoke(response);
        });
    }
}
