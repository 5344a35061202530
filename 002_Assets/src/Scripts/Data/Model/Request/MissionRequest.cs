/*
 * Task calls to the server: the plain list replaces all MissionModel entries, tab lists are parsed
 * per activity into MissionTabDataModel, and claims load rewards. The batch claim chains into
 * GetTaskTabList with refresh set, so its callback runs only after the tab list has been fetched
 * again.
 */
using LitJson;

public class MissionRequest : Request
{
    // 日常/成就任务列表
    public static void GetTaskList(Callback cb = null)
    {
        PostData data = new PostData();
        Post("Task/TaskList", data, (ret) =>
        {
            // Cleared first so that tasks missing from the reply disappear.
            UserModel<MissionModel, TaskConfig>.ClearInstance();
            UserModel<MissionModel, TaskConfig>.LoadFromJsonList(ret["task"], "task_id");
            if (cb != null) cb();
        });
    }

    // 活动任务的页签与任务，返回后界面收到 __Task_TaskTabList
    public static void GetTaskTabList(int act_id, bool refresh, Callback cb = null)
    {
        PostData data = new PostData();
        data.Add("act_id", act_id);
        // The bool is sent as 1 or 0.
        data.Add("refresh", refresh ? 1 : 0);
        Post("Task/TaskTabList", data, (ret) =>
        {
            ModelMgr.GetInstance().GetModel<MissionTabDataModel>().Parse(act_id, ret["tabs"]);
            if (cb != null) cb();
        });
    }

    // 领取单个任务奖励，返回后界面收到 __Task_CompletedTask
    public static void CompletedTask(string task_id, Callback cb = null)
    {
        PostData data = new PostData();
        data.Add("task_id", task_id);
        Post("Task/CompletedTask", data, (ret) =>
        {
            RewardModel.LoadResponseData(ret);
            MissionModel model = UserModel<MissionModel, TaskConfig>.Get(task_id);
            // Only a task already held locally is updated, and only when the reply carries a task.
            if (model != null && ret["task"] != null)
            {
                model.updateExtra(ret["task"]);
            }
            if (cb != null) cb();
        });
    }

    // 一键领取活动页签下的任务奖励
    public static void BatchCompletedTaskAct(int act_id, int tab_id, Callback cb = null)
    {
        PostData data = new PostData();
        data.Add("act_id", act_id);
        data.Add("tab_id", tab_id);
        Post("Task/BatchCompletedTaskAct", data, (ret) =>
        {
            RewardModel.ParserRewards(ret);
            GetTaskTabList(act_id, true, cb);
        });
    }
}
