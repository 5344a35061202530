/// <summary>
/// 2144 SDK 配置应答
/// </summary>
public class SDKConfigResp
{
    /// <summary>
    /// 是否要求实名认证 (1 要求)
    /// </summary>
    public int real_auth;
}
