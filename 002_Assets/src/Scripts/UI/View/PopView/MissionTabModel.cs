/*
 * Holds the tabs of one activity keyed by tab id, and AddTab replaces any tab with the same id.
 * Both list getters build new lists from the dictionary values, so callers can change those lists
 * without touching the stored tabs. Their order is the dictionary's enumeration order, with no
 * sorting.
 */
using System.Collections.Generic;

/// <summary>
/// 一个活动的任务页签及其任务
/// </summary>
public class MissionTabModel
{
    public int ActID;
    private Dictionary<int, ActivityTaskTabModel> mTabs = new Dictionary<int, ActivityTaskTabModel>();

    public void AddTab(int tabID, ActivityTaskTabModel tab)
    {
        mTabs[tabID] = tab;
    }

    public void Clear()
    {
        mTabs.Clear();
    }

    public ActivityTaskTabModel Get(int tabID)
    {
        ActivityTaskTabModel tab;
        mTabs.TryGetValue(tabID, out tab);
        return tab;
    }

    public List<ActivityTaskTabModel> GetActivityTaskTabs()
    {
        return new List<ActivityTaskTabModel>(mTabs.Values);
    }

    /// <summary>
    /// 所有页签的任务
    /// </summary>
    public List<ActivityTaskModel> GetActivityTasks()
    {
        List<ActivityTaskModel> tasks = new List<ActivityTaskModel>();
        foreach (var tab in mTabs.Values)
        {
            if (tab.Tasks != null)
            {
                tasks.AddRange(tab.Tasks);
            }
        }
        return tasks;
    }
}
