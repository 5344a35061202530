/// <summary>
/// 一次网页下载的结果
/// </summary>
public class UnityWebResponse<T>
{
    public string url;
    public long code;
    public string error;
    public T data;

    public bool IsSuccess
    {
        // Decided by error alone. The code field is not consulted.
        get { return string.IsNullOrEmpty(error); }
    }
}
