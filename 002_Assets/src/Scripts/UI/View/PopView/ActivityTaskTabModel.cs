/*
 * Parses one activity tab from JSON: its id and name, then each element of its tasks array as an
 * ActivityTaskModel stamped with the activity id and this tab's id.
 */
using System.Collections.Generic;
using LitJson;

// 活动任务的页签
public class ActivityTaskTabModel
{
    public int TabId;
    public string name;
    public List<ActivityTaskModel> Tasks = new List<ActivityTaskModel>();

    public static ActivityTaskTabModel Parse(int actId, JsonData json)
    {
        ActivityTaskTabModel tab = new ActivityTaskTabModel();
        // TabId is read before the tasks because each task parsed below is stamped with it.
        tab.TabId = json["tab_id"].ToInt();
        tab.name = json["name"].ToString();
        JsonData tasks = json["tasks"];
        // A null or non-array tasks value leaves Tasks as an empty list instead of failing.
        if (tasks != null && tasks.IsArray)
        {
            foreach (JsonData task in tasks.ToArray())
            {
                tab.Tasks.Add(ActivityTaskModel.Parse(actId, tab.TabId, task));
            }
        }
        return tab;
    }
}
