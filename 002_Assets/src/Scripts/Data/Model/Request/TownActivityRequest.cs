/*
 * Fetches the world rank list and then the friend rank list for an activity, reusing the same
 * request data for the first 100 entries from index 0. curActId is set only once both replies have
 * arrived.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// 城镇活动
/// </summary>
public class TownActivityRequest : Request
{
    public static void GetList(int act_id)
    {
        PostData pd = new PostData();
        pd.Add("act_id", act_id);
        pd.Add("beginIndex", 0);
        pd.Add("num", 100);
        Post("Town/BuildLvRankWorld", pd, (json) =>
        {
            TownActivityRankPageModel.worldPageData = JsonMapper.ToObject<TownActivityRankPageModel>(json.ToJson());
            Post("Town/BuildLvRankFriend", pd, (json2) =>
            {
                TownActivityRankPageModel.friendPageData = JsonMapper.ToObject<TownActivityRankPageModel>(json2.ToJson());
                TownActivityRankPageModel.curActId = act_id;

            });

        });
    }
}
