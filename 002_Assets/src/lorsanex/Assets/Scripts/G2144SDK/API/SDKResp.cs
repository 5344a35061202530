/// <summary>
/// 2144 SDK 接口应答: { "code": 0, "msg": "", "data": {...} }, code 为 0 时成功
/// </summary>
public class SDKResp<T>
{
    public int code;
    public string msg;
    public T data;

    public bool IsSuccess
    {
        get { return code == 0; }
    }
}
