using LitJson;

/// <summary>
/// 一次请求, Post 返回; onFinished 在回调之后调用
/// </summary>
public class RequestEvent
{
    public string route;
    public bool ignoreError;
    public Callback_JsonData callback;
    public Callback_JsonData onFinished;
}
