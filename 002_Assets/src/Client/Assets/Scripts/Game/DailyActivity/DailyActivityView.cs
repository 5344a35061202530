/*
 * Dialog that lists daily activities in a table of cells that are all the same size. SetType sets
 * the filter, which defaults to All with value -1. RefreshUI then fetches the matching activities
 * from DailyActivityData and reloads the table, so SetType must run before the refresh for the
 * filter to apply.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyActivityView : ViewController, ITableViewDataSource
{
    public override ViewQueue MyViewQueue
    {
        get
        {
            return ViewQueue.DialogView;
        }
    }

    public override AidViewType MyAidType
    {
        get
        {
            return AidViewType.None;
        }
    }

    public TableViewController Table;

    List<DailyActivityModel> activities;

    private DailyActivityData.ActivityType m_Type = DailyActivityData.ActivityType.All;
    private int m_TypeValue = -1;

    public void SetType(DailyActivityData.ActivityType type, int typeValue = -1)
    {
        m_Type = type;
        m_TypeValue = typeValue;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();

        ResetData();
        Table.Reload();
    }

    void ResetData()
    {
        var dailyActivityData = ModelMgr.GetInstance().GetModel<DailyActivityData>();
        // The list is replaced on every refresh, so the table always reflects the current filter.
        activities = dailyActivityData.GetDailyActivities(m_Type, m_TypeValue);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
    }

    public int OnCellCountGet(TableViewController table)
    {
        // Before the first refresh the list is null, which gives an empty table.
        if (activities != null)
        {
            return activities.Count;
        }
        return 0;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return DailyActivityCell.CellSize;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as DailyActivityCell).SetModel(activities[cell.Index]);
    }
}
