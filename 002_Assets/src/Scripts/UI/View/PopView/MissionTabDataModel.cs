/*
 * Keeps one MissionTabModel per activity id and rebuilds an activity's tabs from a tabs JSON
 * array. Parse goes through GetOrCreate, so after any Parse call the activity has an entry,
 * possibly with no tabs. Get returns null only for activities never parsed or created.
 * Initialization drops every activity.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 活动任务：每个活动的任务页签数据
/// </summary>
public class MissionTabDataModel : BaseDataModel
{
    private Dictionary<int, MissionTabModel> mTabModels = new Dictionary<int, MissionTabModel>();

    internal override void Initialization()
    {
        base.Initialization();
        mTabModels.Clear();
    }

    public MissionTabModel Get(int actID)
    {
        MissionTabModel model;
        mTabModels.TryGetValue(actID, out model);
        return model;
    }

    /// <summary>
    /// 活动任务页签列表（Task/TaskTabList 的 tabs）
    /// </summary>
    public void Parse(int actID, JsonData tabs)
    {
        MissionTabModel model = GetOrCreate(actID);
        // Clearing first makes a reparse replace the old tabs; when tabs is null or not an array,
        // the activity is left with no tabs.
        model.Clear();
        if (tabs == null || !tabs.IsArray)
        {
            return;
        }
        for (int i = 0; i < tabs.Count; i++)
        {
            ActivityTaskTabModel tab = ActivityTaskTabModel.Parse(actID, tabs[i]);
            // Tabs that share a tab_id overwrite each other, so the last one in the array wins.
            model.AddTab(tab.TabId, tab);
        }
    }

    /// <summary>
    /// 取得活动的数据，没有则新建
    /// </summary>
    public MissionTabModel GetOrCreate(int actID)
    {
        MissionTabModel model = Get(actID);
        if (model == null)
        {
            model = new MissionTabModel();
            model.ActID = actID;
            mTabModels[actID] = model;
        }
        return model;
    }
}
