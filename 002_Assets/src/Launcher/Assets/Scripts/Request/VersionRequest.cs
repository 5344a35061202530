/*
 * Posts timestamp, channel and platform to the base address and hands the raw JSON to the caller,
 * sending no server type and parsing nothing.
 */
using LitJson;

public class VersionRequest : Request
{
    public static void GetVersion(Callback_JsonData callback)
    {
        PostData data = new PostData();
        long timeStamp = GameTimeTool.LocalTime();
        data.Add("timestamp", timeStamp.ToString());
        data.Add("channel", Channel);
        data.Add("platform", Platform);
        Post(string.Empty, data, callback);
    }

}
