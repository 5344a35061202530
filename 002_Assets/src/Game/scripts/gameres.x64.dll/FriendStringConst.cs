/// <summary>
/// Caches the translated follow, unfollow and remove labels, and FriendTexts lists them in that
/// order for a row of three.
/// </summary>
public sealed class FriendStringConst
{
    public static string Follow = TextConfig.Tr(11200004);
    public static string Unfollow = TextConfig.Tr(11200010);
    public static string Remove = TextConfig.Tr(11200011);

    /// <summary>
    /// 上面一排三个
    /// </summary>
    public static string[] FriendTexts = new string[] { Follow, Unfollow , Remove};
}
