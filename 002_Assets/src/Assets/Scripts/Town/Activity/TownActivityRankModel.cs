/// <summary>
/// One row of a town activity ranking: rank, build level, the raw relation value, uid, helper,
/// nickname and level. It maps the rank to a background sprite name, and the relation to an icon
/// and a translated description. Ranks 1 to 3 get their own sprite; every other rank shares a
/// common one. Relations with no icon hide the image instead of showing an empty sprite.
/// </summary>
public class TownActivityRankModel
{
    public int rank;
    public int build_level;
    public int relation;
    public long uid;

    private string RankBgName
    {
        // Rank 2 gives rank_2. Rank 0, negative ranks and rank 4 or higher all give rank_common.
        get { return string.Format("rank_{0}", rank > 3 || rank < 1 ? "common" : rank.ToString()); }
    }

    public void SetRankIcon(UIImage image)
    {
        image.spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + RankBgName);
    }

    public void SetRelationIcon(UIImage image)
    {
        image.spriteInfo = GetRelationIcon();
        // None, InOtherBlack and unrecognised relations yield null, so the image is hidden.
        if (image.spriteInfo == null)
        {
            image.SetActiveEx(false);            
        }
        else
        {
            image.SetActiveEx(true);
        }
    }

    public SpriteInfo GetRelationIcon()
    {
        switch (Relation)
        {
            case FriendRelation.None:
                break;
            case FriendRelation.Follow:
                return GameImageTool.GetGuanZhuIcon();
            case FriendRelation.Fans:
                return GameImageTool.GetFenSiIcon();
            case FriendRelation.All:
                return GameImageTool.GetHuXiangGuanZhuIcon();
            case FriendRelation.InMyBlack:
                return GameImageTool.GetHeiMingDanIcon();
            case FriendRelation.InOtherBlack:
                break;
            default:
                break;
        }

        return null;
    }

    public string GetRelationDes()
    {
        switch (Relation)
        {
            case FriendRelation.None:
                return TextConfig.Tr(11200003);
            case FriendRelation.Follow:
                return TextConfig.Tr(11200004);
            case FriendRelation.Fans:
                return TextConfig.Tr(11200005);
            case FriendRelation.All:
                return TextConfig.Tr(11200006);
            case FriendRelation.InMyBlack:
                return TextConfig.Tr(11200007);
            case FriendRelation.InOtherBlack:
                // Being blacklisted by the other player shows the same text as having no relation.
                return TextConfig.Tr(11200003);
            default:
                break;
        }

        return string.Empty;
    }

    /// <summary>
    /// Casts the raw int unchecked; values outside the enum fall to the default branches.
    /// </summary>
    public FriendRelation Relation { get { return (FriendRelation)relation; } }
    
    public HelperInfo helper_id;
    public string nickname;
    public int level;
}
