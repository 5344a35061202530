/// <summary>
/// 2144 PC SDK 公共参数; AppId/AppKey 由渠道包设置
/// </summary>
public class G2144PCSDKAPI
{
    public static string AppId = string.Empty;
    public static string AppKey = string.Empty;

    public static SDKPostData SDKGlobalParas { get; private set; }

    /// <summary>
    /// SDKGlobalParas is null until this runs; it copies in AppId, the local time and the channel
    /// as they are now, so a later change to AppId needs another call.
    /// </summary>
    public static void InitSDKGlobalParas()
    {
        SDKPostData paras = new SDKPostData();
        paras["app_id"] = AppId;
        paras["time"] = GameTimeTool.LocalTime().ToString();
        paras["channel"] = Request.Channel;
        SDKGlobalParas = paras;
    }
}
