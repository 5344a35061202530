/*
 * Builds one activity task from its JSON, stamping the owning activity and tab ids before the
 * inherited updateSimple and updateExtra fill in the rest.
 */
using LitJson;

// 活动任务
public class ActivityTaskModel : MissionModel
{
    public int act_id;      // 所属活动
    public int tab_id;      // 所属页签

    public static ActivityTaskModel Parse(int actId, int tabId, JsonData json)
    {
        ActivityTaskModel model = new ActivityTaskModel();
        model.id = json["task_id"].ToString();
        model.act_id = actId;
        model.tab_id = tabId;
        model.updateSimple(json);
        model.updateExtra(json);
        return model;
    }
}
