/*
 * Hosts coroutines on one hidden GameObject that is created on first use and kept across scene
 * loads, and wraps UnityWebRequest GET downloads. DownloadText and DownloadBytes share Download.
 * Download fills a UnityWebResponse with the url, status code and error, reads the body only when
 * there is no error, disposes the request and then calls back. AssetUpdateHelper waits for these
 * callbacks from its own coroutines.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 下载文本/文件 (CDN 上的版本表与资源)
/// </summary>
public class QWebRequest : MonoBehaviour
{
    private static QWebRequest _instance;

    private static QWebRequest I
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("QWebRequest");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<QWebRequest>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 在常驻对象上运行协程
    /// </summary>
    public static Coroutine Run(IEnumerator routine)
    {
        return I.StartCoroutine(routine);
    }

    public static void DownloadText(string url, Action<UnityWebResponse<string>> callback)
    {
        Run(Download<string>(url, callback, www => www.downloadHandler.text));
    }

    public static void DownloadBytes(string url, Action<UnityWebResponse<byte[]>> callback)
    {
        Run(Download<byte[]>(url, callback, www => www.downloadHandler.data));
    }

    private static IEnumerator Download<T>(string url, Action<UnityWebResponse<T>> callback, Func<UnityWebRequest, T> read)
    {
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();

        UnityWebResponse<T> response = new UnityWebResponse<T>();
        response.url = url;
        response.code = www.responseCode;
        response.error = www.error;
        if (string.IsNullOrEmpty(response.error))
        {
            // On error, data keeps its default, which is null for string and byte[].
            response.data = read(www);
        }
        // The body is read before Dispose, because the download handler is released together with
        // the request.
        www.Dispose();
        if (callback != null)
        {
            callback(response);
        }
    }
}
