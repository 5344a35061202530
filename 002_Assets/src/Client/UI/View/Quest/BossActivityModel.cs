/*
 * Keeps one model per boss activity in a static dictionary keyed by activity id. UpdateActInfo
 * fills each model from server JSON and marks it as current through currActId and currModel.
 * GetModelByEventId scans the stored models in turn and returns the first match or null. openFrom
 * records which screen opened the activity and defaults to Home.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// BOSS活动：当前活动ID、打开来源、各活动的BOSS信息
/// </summary>
public class BossActivityModel
{
    public enum OpenFrom
    {
        Home = 0,
        Quest = 1,
    }

    public static int currActId;
    public static OpenFrom openFrom = OpenFrom.Home;
    public static BossActivityModel currModel;
    static Dictionary<int, BossActivityModel> _models = new Dictionary<int, BossActivityModel>();

    public int act_id;
    public int event_id;
    public List<BossModel> boss_list = new List<BossModel>();

    public static void SetOpenFrom(OpenFrom from)
    {
        openFrom = from;
    }

    /// <summary>
    /// 活动信息（BossAct/ActInfo 的返回）
    /// </summary>
    public static BossActivityModel UpdateActInfo(int actId, JsonData json)
    {
        BossActivityModel model;
        if (!_models.TryGetValue(actId, out model))
        {
            model = new BossActivityModel();
            model.act_id = actId;
            _models[actId] = model;
        }
        // A null event_id, or a boss_list that is not an array, leaves the stored value unchanged.
        if (json["event_id"] != null)
        {
            model.event_id = json["event_id"].ToInt();
        }
        if (json["boss_list"] != null && json["boss_list"].IsArray)
        {
            // The boss list is replaced, not merged, whenever the response carries an array.
            model.boss_list.Clear();
            for (int i = 0; i < json["boss_list"].Count; i++)
            {
                model.boss_list.Add(JsonMapper.ToObject<BossModel>(json["boss_list"][i].ToJson()));
            }
        }
        currActId = actId;
        currModel = model;
        return model;
    }

    public static BossActivityModel GetModelByEventId(int eventId)
    {
        foreach (var model in _models.Values)
        {
            if (model.event_id == eventId)
            {
                return model;
            }
        }
        return null;
    }
}
