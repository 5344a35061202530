/// <summary>
/// 网页加载状态
/// </summary>
public enum WebLoadStatus
{
    Begin,
    Success,
    Fail,
}
