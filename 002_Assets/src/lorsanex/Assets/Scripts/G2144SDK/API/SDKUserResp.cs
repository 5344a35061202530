/// <summary>
/// 2144 SDK 登录/注册应答
/// </summary>
public class SDKUserResp
{
    public string user_id;
    public string user_token;
}
