/// <summary>
/// 2144 SDK 下单应答: 支付页面地址
/// </summary>
public class SDKPayResp
{
    public string url;
}
