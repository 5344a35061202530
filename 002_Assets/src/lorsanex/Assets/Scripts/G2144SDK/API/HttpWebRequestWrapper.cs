/*
 * Get or Post stores the address and, for Post, a form; OnSuccess and OnError each keep one
 * callback and return the request for chaining, with Execute last. Execute sends through one
 * static HttpClient, fills an EasyHttpResponse and calls at most one callback, chosen by
 * IsSuccess. A callback may then call a Verify method to read the body as an SDKResp envelope.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using LitJson;

/// <summary>
/// 简单的 HTTP 请求: HttpWebRequestWrapper.Post(url, form).OnSuccess(..).OnError(..).Execute();
/// 地址不是 http(s) 时 (渠道未配置) 直接以失败回调
/// </summary>
public class HttpWebRequestWrapper
{
    public class EasyHttpResponse
    {
        public int StatusCode;
        public string Text;
        public string Error;

        public bool IsSuccess
        {
            // Needs both an empty Error and a 2xx status: a 404 body gives false, and so does a
            // 200 after a failed Verify, since Verify writes Error.
            get { return string.IsNullOrEmpty(Error) && StatusCode >= 200 && StatusCode < 300; }
        }

        /// <summary>
        /// A parse exception leaves resp null with its message in Error, and a code other than 0
        /// puts msg in Error; either case shows a toast and returns false.
        /// </summary>
        private bool Verify<T>(out SDKResp<T> resp)
        {
            resp = null;
            try
            {
                resp = JsonMapper.ToObject<SDKResp<T>>(Text);
            }
            catch (Exception e)
            {
                Error = e.Message;
            }
            if (resp == null)
            {
                ShowToast();
                return false;
            }
            if (!resp.IsSuccess)
            {
                Error = resp.msg;
                ShowToast();
                return false;
            }
            return true;
        }

        public bool VerifyConfigResp(out SDKResp<SDKConfigResp> resp)
        {
            return Verify(out resp);
        }

        public bool VerifyUserResp(out SDKResp<SDKUserResp> resp)
        {
            return Verify(out resp);
        }

        public bool VerifyPayResp(out SDKResp<SDKPayResp> resp)
        {
            return Verify(out resp);
        }

        public void ShowToast()
        {
            // With Error empty the toast falls back to the status, e.g. code 5 with an empty msg
            // on a 200 reply shows "HTTP 200".
            TextChangedView.AddChangedAndShow(string.IsNullOrEmpty(Error) ? ("HTTP " + StatusCode) : Error);
        }
    }

    private static readonly HttpClient Client = new HttpClient();

    private string mUrl;
    private Dictionary<string, string> mForm;
    private Action<EasyHttpResponse> mOnSuccess;
    private Action<EasyHttpResponse> mOnError;

    public static HttpWebRequestWrapper Get(string url)
    {
        HttpWebRequestWrapper req = new HttpWebRequestWrapper();
        req.mUrl = url;
        return req;
    }

    public static HttpWebRequestWrapper Post(string url, Dictionary<string, string> form)
    {
        HttpWebRequestWrapper req = new HttpWebRequestWrapper();
        req.mUrl = url;
        // A null form becomes empty rather than null so that Execute still sends a POST; only Get
        // leaves mForm null.
        req.mForm = form ?? new Dictionary<string, string>();
        return req;
    }

    public HttpWebRequestWrapper OnSuccess(Action<EasyHttpResponse> callback)
    {
        mOnSuccess = callback;
        return this;
    }

    public HttpWebRequestWrapper OnError(Action<EasyHttpResponse> callback)
    {
        mOnError = callback;
        return this;
    }

    /// <summary>
    /// 发出请求并回调; showLoading 为 true 时请求期间显示加载界面
    /// </summary>
    public async void Execute(bool showLoading = false)
    {
        EasyHttpResponse resp = new EasyHttpResponse();
        if (string.IsNullOrEmpty(mUrl) || !(mUrl.StartsWith("http://") || mUrl.StartsWith("https://")))
        {
            resp.Error = "not signed in";
        }
        else
        {
            if (showLoading)
            {
                LoadingView.Open();
            }
            try
            {
                HttpResponseMessage msg = mForm == null
                    ? await Client.GetAsync(mUrl)
                    : await Client.PostAsync(mUrl, new FormUrlEncodedContent(mForm));
                // A non-2xx status does not throw here, so the body is still read and the error
                // callback can see it.
                resp.StatusCode = (int)msg.StatusCode;
                resp.Text = await msg.Content.ReadAsStringAsync();
            }
            catch (Exception e)
            {
                resp.Error = e.Message;
            }
            if (showLoading)
            {
                LoadingView.Close();
            }
        }

        if (resp.IsSuccess)
        {
            if (mOnSuccess != null) mOnSuccess(resp);
        }
        else if (mOnError != null)
        {
            mOnError(resp);
        }
    }
}
