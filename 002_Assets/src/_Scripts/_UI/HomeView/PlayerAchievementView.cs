/*
 * Achievement page registered as a view page with no aid view, serving as its grid's data source.
 * It reports zero cells, each sized 862 by 70, so the grid stays empty, and its click handlers
 * either log the index or do nothing.
 */
using UnityEngine;

public class PlayerAchievementPage : ViewController, ITableViewDataSource
{
    public TableViewController Grid;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.ViewPage; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return new Vector2(862, 70); 
    }

    public int OnCellCountGet(TableViewController table)
    {
        return 0;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {

    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    public void OnAchiveClick(SwitchButton btn, GameObject go, int index)
    {
        Utils.Log("OnAchiveClick:" + index);
    }


    public void OnClickTag(int index, GameObject go)
    {
    }
}
