// Stand-in for the UniWebView plug-in (UniWebView, UniWebViewTransitionEdge, UniWebViewMessage,
// UniWebViewNativeResultPayload). There is no browser here: the view keeps its settings, the pages loaded (for
// GoBack), whether it is shown, and the scripts handed to it; no page is fetched, so no page event is raised.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public struct UniWebViewMessage { }

public class UniWebViewNativeResultPayload
{
    public string identifier;
    public string resultCode;
    public string data;

    public override string ToString() { return "resultCode: " + resultCode + ", data: " + data; }
}

public class UniWebView : MonoBehaviour
{
    public delegate bool ShouldCloseDelegate(UniWebView webView);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);

#pragma warning disable CS0067 // no page is fetched, so these are never raised
    public event ShouldCloseDelegate OnShouldClose;
    public event PageFinishedDelegate OnPageFinished;
    public event MessageReceivedDelegate OnMessageReceived;
    public event PageErrorReceivedDelegate OnPageErrorReceived;
#pragma warning restore CS0067

    private readonly Dictionary<string, object> _settings = new Dictionary<string, object>();
    private readonly List<string> _history = new List<string>();
    private readonly List<string> _scripts = new List<string>();

    public RectTransform ReferenceRectTransform { get; set; }
    public Color BackgroundColor { get; set; } = Color.white;

    public string Url { get { return _history.Count == 0 ? null : _history[_history.Count - 1]; } }
    public bool CanGoBack { get { return _history.Count > 1; } }

    public void SetToolbar(bool show) { _settings["Toolbar"] = show; }
    public void SetImmersiveModeEnabled(bool enabled) { _settings["ImmersiveMode"] = enabled; }
    public void SetLoadWithOverviewMode(bool flag) { _settings["LoadWithOverviewMode"] = flag; }
    public void SetWindowUserResizeEnabled(bool enabled) { _settings["WindowUserResize"] = enabled; }
    public void SetOpenLinksInExternalBrowser(bool flag) { _settings["OpenLinksInExternalBrowser"] = flag; }
    public void SetShowSpinnerWhileLoading(bool flag) { _settings["ShowSpinnerWhileLoading"] = flag; }
    public void SetSpinnerText(string text) { _settings["SpinnerText"] = text; }
    public void SetVerticalScrollBarEnabled(bool enabled) { _settings["VerticalScrollBar"] = enabled; }

    public void Load(string url) { _history.Add(url); }
    public void GoBack() { if (CanGoBack) _history.RemoveAt(_history.Count - 1); }
    public void Stop() { }
    /// <summary>
    /// Does nothing here; UniWebView resizes the view to match its frame or ReferenceRectTransform.
    /// </summary>
    public void UpdateFrame() { }
    public void CleanCache() { }

    /// <summary>
    /// Nothing is animated here: fade, edge and duration are ignored, and the handler runs before
    /// Show returns, where UniWebView runs it when the transition ends.
    /// </summary>
    public bool Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        _settings["Shown"] = true;
        if (completionHandler != null) completionHandler();
        return true;
    }

    public bool Hide(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        _settings["Shown"] = false;
        if (completionHandler != null) completionHandler();
        return true;
    }

    // The script is kept for the pages to come; the handler hears that it was added.
    public void AddJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null)
    {
        _scripts.Add(jsString);
        if (completionHandler != null) completionHandler(new UniWebViewNativeResultPayload { resultCode = "0", data = "" });
    }

    // No script engine runs here: the script is kept and the handler hears an empty result.
    public void EvaluateJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null)
    {
        _scripts.Add(jsString);
        if (completionHandler != null) completionHandler(new UniWebViewNativeResultPayload { resultCode = "0", data = "" });
    }
}
