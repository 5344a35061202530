/*
 * Lazily created singleton that sets up a UniWebView on a given object, loads a URL into the area
 * of a reference RectTransform and shows it, reporting Begin, Success or Fail through one
 * caller-supplied callback. Creation attaches four event handlers; Close detaches them, clears the
 * cache and destroys the view, and the view's own close request goes through Close.
 */
namespace CPA.Code.Base
{
    using System;
    using UnityEngine;
    using LitJson;
    using System.Collections.Generic;

    public class YLWebViewHelper
    {
        #region Singleton
        private static YLWebViewHelper mInstance = null;
        public static YLWebViewHelper Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new YLWebViewHelper();
                }
                return mInstance;
            }
        }
        #endregion

        /// <summary>
        /// Only the callback from the latest CreateUniWebView call is kept, so with several views
        /// open, every load event reports to that one.
        /// </summary>
        protected Action<WebLoadStatus> WebLoadCallback;
        protected System.Collections.Generic.Dictionary<string, UniWebView> mUniWebViewCacheDict = new System.Collections.Generic.Dictionary<string, UniWebView>();

        public UniWebView CreateUniWebView(GameObject go, string url, RectTransform rect, Action<WebLoadStatus> webLoadCallback = null)
        {
            return CreateUniWebView(go.transform, url, rect, webLoadCallback);
        }

        /// <summary>
        /// Stores the callback first and then returns null when comp is missing or its GameObject
        /// is inactive, so an early return still replaces or clears the previous callback, without
        /// reporting Begin.
        /// </summary>
        public UniWebView CreateUniWebView(Component comp, string url,  RectTransform rect, Action<WebLoadStatus> webLoadCallback=null)
        {
            WebLoadCallback = webLoadCallback;
            if (comp == null || comp.gameObject.activeSelf == false)
            {
                return default;
            }

            if (WebLoadCallback != null)
            {
                WebLoadCallback(WebLoadStatus.Begin);
            }

            var webView = comp.GetComponent<UniWebView>();
            if (webView == null)
            {
                webView = comp.gameObject.AddComponent<UniWebView>();
            }


            // Sets a transparent background, no toolbar and no scroll bar, and keeps links inside
            // the view; the frame follows rect.
            webView.SetToolbar(false);
            webView.ReferenceRectTransform = rect;
            webView.BackgroundColor = new Color(0, 0, 0, 0);
            webView.SetImmersiveModeEnabled(true);
            webView.SetLoadWithOverviewMode(true);
            webView.SetWindowUserResizeEnabled(false);
            webView.SetOpenLinksInExternalBrowser(false);
            webView.SetShowSpinnerWhileLoading(true);
            webView.SetSpinnerText(LocalizationMgr.I.GetLanguage("#$bf062d64$#"));
            webView.SetVerticalScrollBarEnabled(false);

            webView.OnShouldClose += new UniWebView.ShouldCloseDelegate(onShouldClose);
            webView.OnPageFinished += new UniWebView.PageFinishedDelegate(onPageFinished);
            webView.OnMessageReceived += new UniWebView.MessageReceivedDelegate(onMessageReceived);
            webView.OnPageErrorReceived += new UniWebView.PageErrorReceivedDelegate(onPageErrorReceived);
            // Show comes after Load and the frame update, so the view appears already sized to
            // rect.
            webView.Load(url);
            webView.UpdateFrame();
            webView.Show();
            return webView;
        }

        /// <summary>
        /// Routes the view's close request through Close, whose reply is always true.
        /// </summary>
        private bool onShouldClose(UniWebView uniWebView)
        {
            return Close(uniWebView);
        }

        private void onPageFinished(UniWebView uniWebView, int statusCode, string url)
        {
            if (WebLoadCallback != null)
                WebLoadCallback(WebLoadStatus.Success);
        }

        private void onPageErrorReceived(UniWebView uniWebView, int errorCode, string errorMessage)
        {
            if (WebLoadCallback != null)
                WebLoadCallback(WebLoadStatus.Fail);
            Debug.LogErrorFormat("网页加载出错: {0}, {1}", uniWebView.Url, errorMessage);
        }

        private void onMessageReceived(UniWebView uniWebView, UniWebViewMessage message)
        {
        }
        /// <summary>
        /// Stops and hides the view, detaches the four handlers, clears its cache and destroys it.
        /// A null view is ignored, and the result is always true.
        /// </summary>
        public bool Close(UniWebView uniWebView)
        {
            if (uniWebView != null)
            {
                uniWebView.SetShowSpinnerWhileLoading(false);
                uniWebView.Stop();
                uniWebView.Hide();
                // A new delegate wrapping the same method on the same instance compares equal, so
                // these removals detach the handlers added at creation.
                uniWebView.OnShouldClose -= new UniWebView.ShouldCloseDelegate(onShouldClose);
                uniWebView.OnPageFinished -= new UniWebView.PageFinishedDelegate(onPageFinished);
                uniWebView.OnMessageReceived -= new UniWebView.MessageReceivedDelegate(onMessageReceived);
                uniWebView.OnPageErrorReceived -= new UniWebView.PageErrorReceivedDelegate(onPageErrorReceived);

                uniWebView.CleanCache();
                uniWebView.DestroySafe();
            }
            return true;
        }


        /// <summary>
        /// Injects js, and only when the result code is "0" calls the function named by type with
        /// data and js as raw arguments; for example, type "show", data "1" and js "x" run
        /// "show(1,x);". Any other result code is logged.
        /// </summary>
        public void AddScript(UniWebView webView, string js, string type, string data)
        {
            if (webView == null)
            {
                Utils.Log("Please open the web view first.");
                return;
            }

            webView.AddJavaScript(js, payload => {
                if (payload.resultCode.Equals("0"))
                {
                    Utils.Log("添加成功");
                    RunScript(webView, type + "(" + data + "," + js + ");");
                }
                else
                    Utils.Log(payload.resultCode);
            });
        }

        /// <summary>
        /// Expects a live webView, since it is used without a check; it logs either success or the
        /// failing result code.
        /// </summary>
        public void RunScript(UniWebView webView, string parameter)
        {
            Utils.Log("运行参数：" + parameter);
            webView.EvaluateJavaScript(parameter, payload => {
                if (payload.resultCode.Equals("0"))
                {
                    Utils.Log("运行js函数成功： "+payload);
                }
                else
                    Utils.Log("运行js函数失败：" + payload.resultCode);
            });
        }

        static private Action<UniWebViewNativeResultPayload> cba;

        private void OnApplicationPause(bool focus)
        {
        }
    }
}
