/*
 * Builds one tab for each distinct mission tab_type, in ascending order. RefreshUI fills
 * m_Missions with the selected tab's missions, finished ones first and then by config id, and
 * reloads the table. The table then reads count, size and cells through the ITableViewDataSource
 * methods. Until CreateTabControl runs, m_TabTypes is empty and the table shows nothing.
 */
using System.Collections.Generic;
using UnityEngine;

// 任务列表，按任务类型分页
public class MissionListView : ViewController, ITableViewDataSource
{
    public TabControl TabControl;
    public TableViewController Table;

    private List<int> m_TabTypes = new List<int>();
    private int m_TabIndex = 0;
    private List<MissionModel> m_Missions = new List<MissionModel>();
    /// <summary>
    /// Every cell gets this fixed size.
    /// </summary>
    private Vector2 m_CellSize = new Vector2(864f, 305f);

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.ViewPage; }
    }

    public void CreateTabControl()
    {
        m_TabTypes.Clear();
        foreach (var model in MissionModel.List(false))
        {
            // Removes duplicates: tab types 3,1,3,2 become [1,2,3] after the sort.
            if (!m_TabTypes.Contains(model.tab_type))
            {
                m_TabTypes.Add(model.tab_type);
            }
        }
        m_TabTypes.Sort();
        List<TabControlEntry> entries = new List<TabControlEntry>();
        for (int i = 0; i < m_TabTypes.Count; i++)
        {
            // Each tab label is the numeric type as text.
            entries.Add(new TabControlEntry(m_TabTypes[i].ToString()));
        }
        TabControl.BindTabs(entries);
        // Rebuilding the tabs always goes back to the first one.
        m_TabIndex = 0;
        RefreshUI();
    }

    public void OnTabChanged(int index, GameObject go)
    {
        // The index is a position in m_TabTypes, not a type value.
        m_TabIndex = index;
        RefreshUI();
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        m_Missions.Clear();
        // An out-of-range index, such as with no missions and no tabs, leaves the list empty.
        if (m_TabIndex >= 0 && m_TabIndex < m_TabTypes.Count)
        {
            int type = m_TabTypes[m_TabIndex];
            foreach (var model in MissionModel.List(false))
            {
                if (model.tab_type == type)
                {
                    m_Missions.Add(model);
                }
            }
            m_Missions.Sort((a, b) =>
            {
                // A finished mission with id 9 comes before an unfinished one with id 2; within
                // the same state, the lower id comes first.
                if (a.finish != b.finish)
                    return a.finish ? -1 : 1;
                return a.config_id.CompareTo(b.config_id);
            });
        }
        Table.Reload();
    }

    public void __Task_CompletedTask()
    {
        if (RewardModel.NeedShow)
        {
            // Only the first tip is shown before the reward data is reset.
            TextChangedView.AddChangedAndShow(RewardModel.Tips[0]);
            RewardModel.ResetData();
        }
        RefreshUI();
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return m_CellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return m_Missions.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as MissionIconNew).SetMission(m_Missions[cell.Index]);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
}
