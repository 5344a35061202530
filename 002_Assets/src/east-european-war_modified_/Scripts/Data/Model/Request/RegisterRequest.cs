/// <summary>
/// Posts the username, the password and the current RequestID to Auth/Register, and ignores the
/// reply.
/// </summary>
public class RegisterRequest : Request
{
    public static void Register(string username, string password)
    {
        PostData data = new PostData();
        data.Add("username", username);
        data.Add("password", password);
        data.Add("request_id", RequestID);
        Post("Auth/Register", data, null);
    }
}
