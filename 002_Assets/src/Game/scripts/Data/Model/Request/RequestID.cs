/*
 * Asks the server for a new request id. It clears RequestID and Token first, then sets RequestID
 * from the reply's request_id before running the optional callback.
 */
using LitJson;

public class SignRequest : Request
{
    public static void GetRequestID(Callback callback = null)
    {
        PostData pd = new PostData();
        long timeStamp = GameTimeTool.LocalTime();
        pd.Add("timestamp", timeStamp.ToString());
        RequestID = string.Empty;
        Token = string.Empty;
        Post("Common/GetRequestId", pd, (json) =>
        {
            RequestID = json["request_id"].ToString();
            if (callback != null)
            {
                callback();
            }
        });
    }
}
