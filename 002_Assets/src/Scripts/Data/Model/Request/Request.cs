/*
 * Sends each server call as a form POST from a hidden, persistent runner object and dispatches the
 * answer. Post counts the request as pending and starts Send. Send builds the form, adding the
 * session token unless the caller set one, waits for the reply, then passes the body to OnResponse
 * or the error to ShowError. OnResponse unwraps the code/msg/data envelope, stores any refreshed
 * token, calls callback and onFinished with data, and broadcasts "__" plus the route. Errors
 * broadcast "Error_" plus the route instead, and callbacks do not run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 所有服务器请求的基类, 以表单 POST 到 url/route, 应答为 {"code":0,"msg":"","data":{...}}
/// </summary>
public class Request
{
    private static string _url;

    public static string RequestID = string.Empty;
    public static string Token = string.Empty;

    public static string Server = "official";
    public static string ServerRes = "official";
    public static string Channel = "official";
    public static string SDK = string.Empty;
    public static string SDK_UID = string.Empty;
    public static string SDK_Token = string.Empty;
    public static bool IsVerifyServer = false;

    public static string UpdateUrl = string.Empty;
    public static string ServerUrl = string.Empty;
    public static string HelpUrl = string.Empty;
    public static string GiftCodeUrl = string.Empty;
    public static string NoticeUrl = string.Empty;

    /// <summary>
    /// 最近一次出错请求的提示
    /// </summary>
    public static string LastError = string.Empty;

    /// <summary>
    /// 已发出尚未结束的请求数
    /// </summary>
    public static int PendingCount { get; private set; }

    public static string Platform
    {
        get { return Utils.Platform.ToString().ToLower(); }
    }

    /// <summary>
    /// 服务器地址, 未设置时取本地服务器设置 (StartupView 存的 local_url)
    /// </summary>
    public static string URL
    {
        get
        {
            // The stored local_url is read only while _url is empty. Once it is set, later changes
            // to local_url have no effect until SetURL.
            if (string.IsNullOrEmpty(_url) && PlayerPrefs.HasKey("local_url"))
            {
                string ip = PlayerPrefs.GetString("local_url");
                _url = PlayerPrefs.GetInt("local_full_url", 0) == 1 ? ip : "http://" + ip + "/index.php/venue/";
            }
            return _url;
        }
    }

    public static void SetURL(string url)
    {
        _url = url;
    }

    public static void SetHelpUrl(string url)
    {
        HelpUrl = url;
    }

    public static void SetGiftCodeUrl(string url)
    {
        GiftCodeUrl = url;
    }

    public static void SetNoticeUrl(string url)
    {
        NoticeUrl = url;
    }

    public static RequestEvent Post(string route, PostData data, Callback_JsonData callback, bool ignoreMessage = false)
    {
        RequestEvent evt = new RequestEvent();
        evt.route = route;
        evt.callback = callback;
        evt.ignoreError = ignoreMessage;
        // Incremented before the coroutine starts. Send decrements it once the web request
        // finishes, whatever the outcome.
        PendingCount++;
        // The runner is created on first use and survives scene loads.
        Runner.I.StartCoroutine(Send(evt, data));
        return evt;
    }

    private static string MakeUrl(string route)
    {
        string url = URL ?? string.Empty;
        if (string.IsNullOrEmpty(route))
        {
            return url;
        }
        if (!url.EndsWith("/"))
        {
            url += "/";
        }
        return url + route;
    }

    private static IEnumerator Send(RequestEvent evt, PostData data)
    {
        WWWForm form = new WWWForm();
        if (data != null)
        {
            foreach (KeyValuePair<string, string> kv in data)
            {
                form.AddField(kv.Key, kv.Value ?? string.Empty);
            }
        }
        // The stored token is added only when the caller did not send its own token field.
        if (!string.IsNullOrEmpty(Token) && (data == null || !data.ContainsKey("token")))
        {
            form.AddField("token", Token);
        }

        UnityWebRequest www = UnityWebRequest.Post(MakeUrl(evt.route), form);
        yield return www.SendWebRequest();

        // Decremented before the answer is handled, so callbacks already see this request as
        // finished.
        PendingCount--;
        string error = www.error;
        // The body is read before Dispose, because the download handler cannot be used after it.
        string text = string.IsNullOrEmpty(error) ? www.downloadHandler.text : null;
        www.Dispose();
        // Exceptions thrown by callbacks or message receivers are caught and logged here.
        try
        {
            if (!string.IsNullOrEmpty(error))
            {
                Utils.LogWarning("Request " + evt.route + " error: " + error);
                ShowError(evt, error);
            }
            else
            {
                OnResponse(evt, text);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Request " + evt.route + ": " + e);
        }
    }

    private static void OnResponse(RequestEvent evt, string text)
    {
        JsonData ret;
        try
        {
            // An empty body gives null, which reaches the callback as null data.
            ret = string.IsNullOrEmpty(text) ? null : JsonMapper.ToObject(text);
        }
        catch (Exception e)
        {
            Utils.LogWarning("Request " + evt.route + " bad answer: " + e.Message);
            ShowError(evt, text);
            return;
        }

        JsonData data = ret;
        // Only a JSON object with a code field is treated as the envelope. Any other JSON goes to
        // the callback whole.
        if (ret != null && ret.IsObject && ret.ContainsKey("code"))
        {
            int code;
            // A code that does not parse leaves 0 and counts as success.
            int.TryParse(ret["code"].ToString(), out code);
            if (code != 0)
            {
                // Falls back to the code number when msg is missing.
                string msg = ret.ContainsKey("msg") && ret["msg"] != null ? ret["msg"].ToString() : code.ToString();
                Utils.LogWarning("Request " + evt.route + " code " + code + ": " + msg);
                ShowError(evt, msg);
                return;
            }
            if (ret.ContainsKey("token") && ret["token"] != null)
            {
                Token = ret["token"].ToString();
            }
            // A reply without a data field passes null to the callback.
            data = ret.ContainsKey("data") ? ret["data"] : null;
        }

        if (evt.callback != null)
        {
            evt.callback(data);
        }
        if (evt.onFinished != null)
        {
            evt.onFinished(data);
        }
        if (!string.IsNullOrEmpty(evt.route))
        {
            // For example, route Task/CompletedTask triggers __Task_CompletedTask.
            SendMessage(evt.route.Replace('/', '_'), "__");
        }
    }

    private static void ShowError(RequestEvent evt, string msg)
    {
        // LastError is set even when the alert is suppressed.
        LastError = msg;
        if (!evt.ignoreError)
        {
            AlertHelper.Open(msg);
        }
        if (!string.IsNullOrEmpty(evt.route))
        {
            SendMessage(evt.route.Replace('/', '_'), "Error_");
        }
    }

    /// <summary>
    /// 通知场景中激活的对象: 调用名为 prefix + msg 的方法 (请求 Auth/Login 成功后调用 __Auth_Login, 出错时调用 Error_Auth_Login)
    /// </summary>
    public static void SendMessage(string msg, string prefix)
    {
        // Only active objects receive the message, so a hidden view misses it.
        Notification.Send(Notification.SendType.OnlyActived, prefix + msg);
    }

    /// <summary>
    /// 请求协程的宿主
    /// </summary>
    private class Runner : MonoBehaviour
    {
        private static Runner _i;

        public static Runner I
        {
            get
            {
                // Created lazily and kept with DontDestroyOnLoad, so coroutines still in flight
                // keep running across scene loads.
                if (_i == null)
                {
                    GameObject go = new GameObject("RequestRunner");
                    DontDestroyOnLoad(go);
                    _i = go.AddComponent<Runner>();
                }
                return _i;
            }
        }
    }
}
