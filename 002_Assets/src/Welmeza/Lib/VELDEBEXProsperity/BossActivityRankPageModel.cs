using System.Collections.Generic;

/// <summary>
/// 排行榜换分页请求数据
/// </summary>
public class BossActivityRankPageModel
{
    /// <summary>
    /// 排行返回数组
    /// </summary>
    public List<BossActivityRankModel> rank;

    /// <summary>
    /// 自己的信息
    /// </summary>
    public BossActivityRankModel myRank;

    /// <summary>
    /// 世界牧场分页数据
    /// </summary>
    public static BossActivityRankPageModel worldPageData;

    /// <summary>
    /// 好友牧场分页数据
    /// </summary>
    public static BossActivityRankPageModel friendPageData;
}
