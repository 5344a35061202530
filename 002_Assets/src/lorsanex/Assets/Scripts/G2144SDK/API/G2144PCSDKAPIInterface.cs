/// <summary>
/// 2144 PC SDK 接口地址; ApiHost 由渠道包设置, 未设置时不发请求 (未登录)
/// </summary>
public class G2144PCSDKAPIInterface
{
    public enum APIInterfaceType
    {
        Config,
        Register,
        Login,
        SendSMS,
        ValidateSMS,
        Product,
    }

    public static string ApiHost = string.Empty;

    public static string GenAPIUrl(APIInterfaceType type)
    {
        // Without a host every type yields an empty string instead of a URL, which callers must
        // check for.
        if (string.IsNullOrEmpty(ApiHost))
        {
            return string.Empty;
        }
        string path;
        switch (type)
        {
            case APIInterfaceType.Config: path = "sdk/config"; break;
            case APIInterfaceType.Register: path = "user/register"; break;
            case APIInterfaceType.Login: path = "user/login"; break;
            case APIInterfaceType.SendSMS: path = "sms/send"; break;
            case APIInterfaceType.ValidateSMS: path = "sms/login"; break;
            // Product, and any value not listed above, maps to the order path.
            default: path = "pay/order"; break;
        }
        // Trailing slashes are trimmed so the join has exactly one: a host ending in "/" plus
        // "user/login" still gives a single slash between them.
        return ApiHost.TrimEnd('/') + "/" + path;
    }
}
