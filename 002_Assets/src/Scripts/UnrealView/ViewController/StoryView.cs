/*
 * Lists one role's stories from StoryModel.GetRoleStory, looked up by the role's config id. Index
 * 0 shows RoleStorys and any other value shows RoleSpecialStorys. SetModel and tab changes both
 * rebuild the list, and with no role or no role story record the table is empty. Tapping goes
 * through StoryIcon.Click with a return state that matches the tab.
 */
using System.Collections.Generic;
using UnityEngine;

// 角色的剧情列表 Index: 0 角色剧情, 1 特殊剧情
public class StoryView : ViewController, ITableViewDataSource
{
    public TableViewController Table;
    public int Index = 0;

    private RoleModel m_Role;
    private List<StoryModel> m_Storys = new List<StoryModel>();

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.ViewPage; }
    }

    public void SetModel(RoleModel role)
    {
        m_Role = role;
        RefreshUI();
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        m_Storys.Clear();
        if (m_Role != null)
        {
            RoleStoryModel rsm = StoryModel.GetRoleStory(m_Role.config_id);
            if (rsm != null)
            {
                // Any Index other than 0 is treated as the special stories tab.
                m_Storys.AddRange(Index == 0 ? rsm.RoleStorys.Values : rsm.RoleSpecialStorys.Values);
            }
        }
        Table.Reload();
    }

    public void OnTabChanged(int index, GameObject go)
    {
        Index = index;
        RefreshUI();
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return MainStoryIcon.CellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return m_Storys.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as MainStoryIcon).SetModel(m_Storys[cell.Index]);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        // 如 StoryIcon：未开的剧情要道具开启或提示原因，开着的播放，看完 MainScene 回到此列表
        StoryIcon.Click(m_Storys[cell.Index], Index == 0 ? SceneSwitchState.NormalStoryToAvg : SceneSwitchState.SpecialStoryToAvg);
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    // 回到列表时剧情的完成可能还没应答
    public void __Story_StoryLineDone()
    {
        RefreshUI();
    }
}
