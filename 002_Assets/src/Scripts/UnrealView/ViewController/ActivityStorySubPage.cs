/*
 * Lists the stories of one main activity held in the static s_mainModel, so the model outlives
 * this component. Each tap plays the story with the ActivityStoryToAvg switch state.
 */
using UnityEngine;

// 一个主活动的剧情列表；s_mainModel 记下正在看的活动，从剧情回来时重新打开
public class ActivityStorySubPage : MonoBehaviour, ITableViewDataSource
{
    public static OperateActivityMainModel s_mainModel;

    public TableViewController Table;
    public UIText Title;

    public void SetModel(OperateActivityMainModel model)
    {
        // The static is set before the reload because cell counts and cell updates read it.
        s_mainModel = model;
        Title.text = model.act_name;
        Table.Reload();
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return MainStoryIcon.CellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        // With no model, the table shows nothing.
        return s_mainModel == null ? 0 : s_mainModel.Storys.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as MainStoryIcon).SetModel(s_mainModel.Storys[cell.Index]);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        RolesStoryView.Play(s_mainModel.Storys[cell.Index], SceneSwitchState.ActivityStoryToAvg);
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
}
