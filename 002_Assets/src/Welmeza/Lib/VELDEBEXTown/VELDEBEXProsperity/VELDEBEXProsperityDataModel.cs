/*
 * Parses one page of rank data: the ranking list and the player's own entry are mapped from JSON
 * into VELDEBEXProsperityInfo objects.
 */
using System.Collections.Generic;
using LitJson;

public class VELDEBEXProsperityDataModel : BaseDataModel
{
    /// <summary>
    /// 排行信息
    /// </summary>
    public List<VELDEBEXProsperityInfo> RankInfos;

    /// <summary>
    /// 自身排行信息
    /// </summary>
    public VELDEBEXProsperityInfo SelfRankInfo = new VELDEBEXProsperityInfo();

    /// <summary>
    /// 获取排行信息
    /// </summary>
    public void ParsePage(JsonData data)
    {
        if (data == null) return;

        // The list is reset first, so an empty "rank" leaves it null rather than keeping the
        // previous page.
        RankInfos = null;
        var rankInfoData = data["rank"];
        if (!rankInfoData.IsEmpty())
        {
            RankInfos = JsonMapper.ToObject<List<VELDEBEXProsperityInfo>>(rankInfoData.ToJson());
        }

        JsonData selfInfoData = data["myRank"];
        // An empty "myRank" keeps the previous self entry. A parsed entry always gets the current
        // player's uid.
        if (!selfInfoData.IsEmpty())
        {
            SelfRankInfo = JsonMapper.ToObject<VELDEBEXProsperityInfo>(selfInfoData.ToJson());
            if (SelfRankInfo != null)
            {
                SelfRankInfo.uid = PlayerModel.user_id;
            }
        }
    }
}
