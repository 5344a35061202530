/*
 * Uploads a log entry with timestamp, channel and platform. When an exception is given, its
 * message and stack trace, tagged with the user id, replace any passed content.
 */
using UnityEngine;

public class LogUploadRequest : Request
{
    public static void LogUpload(System.Exception err,string content="")
    {
        if (err != null)
        {
            content = "==========\n<" + PlayerModel.user_id + ">\t" + err.Message + "\n" + err.StackTrace + "\n";
        }

        PostData post = new PostData();
        long timestamp = GameTimeTool.LocalTime();
        post.Add("timestamp", timestamp.ToString());
        post.Add("channel", Channel);
        post.Add("content", content);
        post.Add("platform", Platform);

        var evt = Post("Version/Log", post, null);
        evt.ignoreError = true;
    }
}
