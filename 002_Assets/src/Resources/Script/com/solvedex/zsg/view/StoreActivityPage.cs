/*
 * Lists the store events whose time condition holds, highest id first. RefreshUI rebuilds the list
 * before reloading the grid, which then reads counts and cells back through the data-source
 * methods. Clicking a cell hides this page, shows the tab header and selects that event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StoreActivityPage : ViewController, ITableViewDataSource
{

    public TableViewController GridView;
    public TabHeader Header;

    List<StoreEventConfig> _configs;
    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.ViewPage; }
    }
    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }
    public override void RefreshUI()
    {
        base.RefreshUI();
        ResetData();
        GridView.Reload();
    }
    void ResetData()
    {
        // Allocated once with room for every config, then cleared and refilled on each refresh.
        if (_configs == null)
            _configs = new List<StoreEventConfig>(ConfigModel<StoreEventConfig>.Count());
        _configs.Clear();
        foreach (StoreEventConfig item in ConfigModel<StoreEventConfig>.Datas.Values)
        {

            if (GameTimeTool.ConditionTime(item))
            {
                _configs.Add(item);
            }
        }
        _configs.Sort(SortModel);
    }
    /// <summary>
    /// Sorts descending by store_event_id: with former 3 and latter 7 this returns 4, so 7 comes
    /// first.
    /// </summary>
    public int SortModel(StoreEventConfig former, StoreEventConfig latter)
    {
        return latter.store_event_id - former.store_event_id;
    }
    #region ITableViewDataSource impl
    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        this.gameObject.SetActiveEx(false);
        Header.gameObject.SetActiveEx(true);
        // cell.Index is used as a position in _configs, so it relies on the sorted order the grid
        // was loaded with; the tag is set before the header's first tab is clicked.
        StoreModel.SetCurrentTag(this._configs[cell.Index].store_event_id);
        Header.OnHeadClick(0);
    }
    public int OnCellCountGet(TableViewController table)
    {
        return _configs.Count;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return new Vector2(455, 150);
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
    }
    #endregion
}
