/*
 * Activity tab of the story overview: lists the main-type operate activities that have at least
 * one story, and swaps the table for an ActivityStorySubPage on tap. Refresh runs on every enable,
 * rebuilds the list and always shows the table. CloseSub clears the sub page's static model before
 * going back to the table.
 */
using System.Collections.Generic;
using UnityEngine;

// 剧情总览的活动剧情分页：列出各主活动，点开后在子页里看该活动的剧情
public class ActivityStoryPage : MonoBehaviour, ITableViewDataSource
{
    public static Vector2 CellSize = new Vector2(530, 196);

    public TableViewController Table;
    public ActivityStorySubPage SubPage;

    private List<OperateActivityMainModel> mActs = new List<OperateActivityMainModel>();

    void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        mActs.Clear();
        // Only activities of type Main that cast to OperateActivityMainModel and have stories are
        // kept; all others are skipped silently.
        foreach (var act in ModelMgr.GetInstance().GetModel<OperateActivityData>().GetActivitiesByType(OperateActivityData.ActType.Main))
        {
            var main = act as OperateActivityMainModel;
            if (main != null && main.Storys.Count > 0)
            {
                mActs.Add(main);
            }
        }
        // Hiding the sub page means each enable starts at the activity list, even if the sub page
        // was open before.
        SubPage.SetActiveEx(false);
        Table.SetActiveEx(true);
        Table.Reload();
    }

    public void OpenSub(OperateActivityMainModel model)
    {
        if (model == null)
        {
            return;
        }
        Table.SetActiveEx(false);
        SubPage.SetActiveEx(true);
        SubPage.SetModel(model);
    }

    public void CloseSub()
    {
        // Clearing the static model makes the sub page report zero cells until SetModel runs
        // again.
        ActivityStorySubPage.s_mainModel = null;
        SubPage.SetActiveEx(false);
        Table.SetActiveEx(true);
        Table.Reload();
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return CellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return mActs.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        var act = mActs[cell.Index];
        // Uses the first UIImage and the first UIText under the cell, inactive ones included, for
        // the icon and the name.
        cell.GetComponentInChildren<UIImage>(true).spriteInfo = act.GetIcon();
        cell.GetComponentInChildren<UIText>(true).text = act.act_name;
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        OpenSub(mActs[cell.Index]);
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
}
