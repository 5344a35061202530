/*
 * Role story book page: the base class drives the grid of role entries, and a side list shows the
 * selected role's stories grouped by step. Gallery first fetches all role stories and then fills
 * the grid, so StoryModel.RoleStorys is loaded when selections are drawn. SetSelectedBookInfo
 * rebuilds mSteps in ascending step order, but only for an owned role that has stories.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色剧情图鉴：格子列出角色，选中已获得的角色，右边一步一行列出她的剧情(Story/RoleStoryView 的进度)，读过或开启的可以再看
/// </summary>
public class RoleStoryBookView : SubGridBookBriefInfoView<RoleConfig>
{
    public TableViewController StoryList;

    /// <summary>
    /// Holds one inner list per step, with the outer order ascending by step.
    /// </summary>
    protected List<List<StoryModel>> mSteps = new List<List<StoryModel>>();

    public override AidViewType MyAidType { get { return AidViewType.TopLeft; } }

    public override ViewQueue MyViewQueue { get { return ViewQueue.NeedCommonView; } }

    protected override void Awake()
    {
        base.Awake();
        GridCellVector2 = new Vector2(125, 135);
        StoryList.DataSource = this;
        SetJumpInfo();
        SelectedIndex = 0;
        SetBookConfigs();
        BookModel.SelectedBookType = BookType.Role;
        BookModel.SelectedBookTabType = BookTabType.Role;
        GetNetBookInfo();
    }

    public override void RefreshUI()
    {
        SetSelectedBookInfo();
    }

    public override void Gallery()
    {
        StoryRequest.GetAllRoleStories(() =>
        {
            PageBookConfigs = BookModel.RoleBookConfigs;
            GridView.Reload();
        });
    }

    protected override void SetBookConfigs()
    {
        base.SetBookConfigs();
        BookModel.SetRoleBookInfos();
    }

    protected override void SetSelectedBookInfo()
    {
        base.SetSelectedBookInfo();
        mSteps.Clear();
        // The list stays empty for no selection, an unowned role, or a role without an entry in
        // RoleStorys.
        if (SelectedBookConfig != null && SelectedBookConfig.IsGet && StoryModel.RoleStorys.ContainsKey(SelectedBookConfig.role_id))
        {
            var byStep = RoleStoryHelper.GetStorysByStep(SelectedBookConfig.role_id);
            // Steps are sorted explicitly instead of relying on dictionary key order, so keys 3,
            // 1, 2 give rows 1, 2, 3.
            var steps = new List<int>(byStep.Keys);
            steps.Sort();
            foreach (int step in steps)
            {
                mSteps.Add(byStep[step]);
            }
        }
        StoryList.Reload();
    }

    public override int OnCellCountGet(TableViewController table)
    {
        return table == StoryList ? mSteps.Count : base.OnCellCountGet(table);
    }

    public override Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return table == StoryList ? new Vector2(500, 150) : base.OnCellSizeGet(table, index);
    }

    public override void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        if (table == StoryList)
        {
            ((RoleStoryGroupItem)cell).SetGroupStorys(mSteps[cell.Index], cell.Index == mSteps.Count - 1);
            return;
        }
        CurrBookConfig = PageBookConfigs[cell.Index];
        ((RoleStoryBookItem)cell).SetBookConfig(CurrBookConfig);
        base.OnCellUpdate(table, cell);
        if (SelectedBookItem != null && CurrBookConfig.role_id == SelectedBookConfig.role_id)
        {
            ((RoleStoryBookItem)cell).SetSelected(true);
        }
    }

    public override void OnCellClick(TableViewController table, TableViewCell cell)
    {
        // Clicks on story rows are ignored here.
        if (table == StoryList) return;
        base.OnCellClick(table, cell);
    }
}
