/*
 * Base view for one collection tab, with a grid of configs on the left and the selected entry's
 * details on the right. Subclasses fill PageBookConfigs in SetBookConfigs and may override the
 * detail and refresh hooks. The view acts as its grid's data source. Clicking a cell makes its
 * config current and selected, clears its new flag and moves the highlight from the previous cell.
 * It then calls SetCellOperate with 1, which refreshes the detail panel; a value of 2 opens
 * details through OnCellDetailsClick.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 图鉴分页：左边格子列表，右边选中项的详情
/// </summary>
public class SubGridBookBriefInfoView<T> : ViewController, ITableViewDataSource where T : ConfigModel<T>, new()
{
    public GridListController GridView;
    public SubBookInfoView BookInfoView;
    public RectTransform RightArea;

    protected Vector2 GridCellVector2 = new Vector2(125, 135);
    protected int SelectedIndex;
    protected List<T> PageBookConfigs = new List<T>();
    protected T CurrBookConfig;
    protected T SelectedBookConfig;
    protected SubBookItem SelectedBookItem;

    protected override void Awake()
    {
        base.Awake();
        if (GridView != null)
        {
            GridView.DataSource = this;
        }
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        SetSelectedBookInfo();
        GridView.Reload();
    }

    /// <summary>
    /// 记下当前图鉴界面，从剧情回来时打开
    /// </summary>
    protected void SetJumpInfo()
    {
        // The tab index is always reset to 0, whichever tab is open.
        BookModel.JumpViewName = ViewName;
        BookModel.JumpTabIndex = 0;
    }

    /// <summary>
    /// 重新取本分页的配置
    /// </summary>
    protected virtual void SetBookConfigs()
    {
        // Dropping the selected item lets OnCellUpdate auto-select again after the list is
        // refilled.
        SelectedBookConfig = null;
        SelectedBookItem = null;
        PageBookConfigs = new List<T>();
    }

    /// <summary>
    /// 向服务器取收集情况，返回后刷新列表
    /// </summary>
    protected void GetNetBookInfo()
    {
        // Gallery is passed as the completion callback; it reloads the grid through __Gallery_get.
        BookRequest.GetBookInfo(Gallery);
    }

    /// <summary>
    /// 收集情况返回后刷新列表
    /// </summary>
    public virtual void Gallery()
    {
        __Gallery_get();
    }

    public virtual void __Gallery_get()
    {
        GridView.Reload();
    }

    protected virtual void SetSelectedBookInfo()
    {
        if (RightArea != null)
        {
            // The right panel is visible only while something is selected.
            RightArea.gameObject.SetActiveEx(SelectedBookConfig != null);
        }
        BookModel.TipConfig = SelectedBookConfig;
    }

    /// <summary>
    /// selectedTime: 1 第一次选中，2 再次点击已选中的格子
    /// </summary>
    public virtual void SetCellOperate(TableViewController table, TableViewCell cell, int selectedTime)
    {
        if (selectedTime == 1)
        {
            SetSelectedBookInfo();
        }
        else if (selectedTime == 2)
        {
            OnCellDetailsClick();
        }
    }

    public virtual void OnCellDetailsClick()
    {
    }

    public virtual int OnCellCountGet(TableViewController table)
    {
        return PageBookConfigs == null ? 0 : PageBookConfigs.Count;
    }

    public virtual Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return GridCellVector2;
    }

    public virtual void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        // While nothing is selected and the current config is obtained, the first cell updated
        // clicks itself. That sets SelectedBookItem and stops further auto-clicks. The cell
        // clicked is the one being updated, whatever its config.
        if (SelectedBookItem == null && CurrBookConfig != null && CurrBookConfig.IsGet)
        {
            cell.OnCellClick();
        }
    }

    public virtual void OnCellClick(TableViewController table, TableViewCell cell)
    {
        // Missing data or an out-of-range index is ignored, so a stale cell cannot select
        // anything.
        if (PageBookConfigs == null || cell.Index < 0 || cell.Index >= PageBookConfigs.Count)
        {
            return;
        }
        CurrBookConfig = PageBookConfigs[cell.Index];
        SelectedBookConfig = CurrBookConfig;
        SelectedBookConfig.IsNew = false;
        BookModel.TipConfig = SelectedBookConfig; // the cell's tip, shown as it is selected, tells of this entry
        // If the table returns no cell for the previous index, there is nothing to unhighlight.
        // The same cell is left alone, since it is selected again below.
        TableViewCell last = table.GetCell(SelectedIndex, false);
        if (last != null && last != cell)
        {
            ((SubBookItem)last).SetSelected(false);
        }
        SelectedIndex = cell.Index;
        SelectedBookItem = (SubBookItem)cell;
        SelectedBookItem.SetSelected(true);
        SelectedBookItem.SetNewTag(false);
        SetCellOperate(table, cell, 1);
    }

    public virtual void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
}
