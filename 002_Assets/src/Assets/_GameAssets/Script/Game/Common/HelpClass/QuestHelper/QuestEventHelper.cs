/*
 * Fills one player's profile from a server JSON object: scalar fields are copied, the isfriend
 * code is cast to FriendRelation, and each user_trump entry becomes a TrumpModel keyed by its slot
 * number.
 */
using System.Collections.Generic;
using LitJson;

public class QuestEventHelper
{
    public string user_id;//玩家ID
    public int updatetime;//更新时间
    public string nickname;//玩家昵称
    public int level;//玩家等级
    public string summary;//玩家签名

    /// <summary>
    /// Parse adds to this dictionary without clearing it, so a second Parse with a repeated slot
    /// key throws ArgumentException.
    /// </summary>
    public Dictionary<int, TrumpModel> user_trump = new Dictionary<int, TrumpModel>(5);

    public FriendRelation friendType;

    public void Parse(JsonData data)
    {
        user_id = data["user_id"].ToString();
        updatetime = data["updatetime"].ToInt();
        nickname = data["nickname"].ToString();
        level = data["level"].ToInt();
        summary = data["summary"].ToString();

        IDictionary<string,JsonData> obj = data["user_trump"].ToObject();
        friendType = (FriendRelation)data["isfriend"].ToInt();
        if (obj != null)
        {
            for (var it = obj.GetEnumerator(); it.MoveNext();)
            {
                // Slot keys must be integer strings; a key such as "a" makes int.Parse throw.
                int index = int.Parse(it.Current.Key);
                JsonData temp = it.Current.Value;

                string id = temp["trump_uuid"].ToString();
                TrumpModel tempModel = new TrumpModel { id = id };
                tempModel.updateSimple(temp);
                tempModel.updateExtra(temp);

                user_trump.Add(index, tempModel);
            }
        }
    }
}
