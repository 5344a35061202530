using UnityEngine;

/// <summary>
/// 荣誉信息
/// </summary>
[System.Serializable]
public class VELDEBEXProsperityInfo
{
    /// <summary>
    /// 排名
    /// </summary>
    [SerializeField]
    public int rank;

    /// <summary>
    /// 巡游获得
    /// </summary>
    [SerializeField]
    public int boom;

    /// <summary>
    /// 好友关系
    /// </summary>
    [SerializeField]
    public FriendRelation relation;

    /// <summary>
    /// 小镇等级
    /// </summary>
    [SerializeField]
    public int town_level;

    /// <summary>
    /// 小镇名称
    /// </summary>
    [SerializeField]
    public string town_name;

    /// <summary>
    /// uid
    /// </summary>
    [SerializeField]
    public long uid;

    /// <summary>
    /// 昵称
    /// </summary>
    [SerializeField]
    public string nickname;

    /// <summary>
    /// 等级
    /// </summary>
    [SerializeField]
    public int level;

    /// <summary>
    /// 助战
    /// </summary>
    [SerializeField]
    public HelperInfo helper_id = new HelperInfo();

    /// <summary>
    /// 设置排名背景
    /// </summary>
    private string RankBgName => $"rank_{(rank > 3 || rank < 1 ? "common" : rank.ToString())}";
    /// <summary>
    /// 设置关系图片
    /// </summary>
    public void SetRelationIcon(UIImage image)
    {
        var info = GetRelationIcon();

        image.spriteInfo = info;
        image.enabled = info != null;
    }

    /// <summary>
    /// 获取关系图标
    /// </summary>
    public SpriteInfo GetRelationIcon()
    {
        switch (relation)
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

    /// <summary>
    /// 设置等级背景
    /// </summary>
    public void SetRankIcon(UIImage image)
    {
        image.spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + RankBgName);
    }
}

/// <summary>
/// 助战
/// </summary>
[System.Serializable]
public class HelperInfo
{
    /// <summary>
    /// 角色ID
    /// </summary>
    public int role_id;

    /// <summary>
    /// 角色星级
    /// </summary>
    public int star;

    /// <summary>
    /// 等级
    /// </summary>
    public int level;

    public HelperInfo()
    {
        role_id = 0;
        star = 0;
        level = 0;
    }
}
