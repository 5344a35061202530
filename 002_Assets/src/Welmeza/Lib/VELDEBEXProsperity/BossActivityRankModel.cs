/// <summary>
/// 活动Boss排行的一条
/// </summary>
public class BossActivityRankModel
{
    public int rank;
    public long uid;
    public string nickname;
    public int level;
    public int damage;
    public int relation;
    public HelperInfo helper_id;

    /// <summary>
    /// Exposes the raw relation int as a FriendRelation value.
    /// </summary>
    public FriendRelation Relation { get { return (FriendRelation)relation; } }

    private string RankBgName
    {
        // Ranks 1-3 get their own image, "rank_1" to "rank_3"; rank 7, 0 or a negative rank gives
        // "rank_common".
        get { return string.Format("rank_{0}", rank > 3 || rank < 1 ? "common" : rank.ToString()); }
    }

    public void SetRankIcon(UIImage image)
    {
        // The sprite path is the other-images folder plus the name above.
        image.spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + RankBgName);
    }
}
