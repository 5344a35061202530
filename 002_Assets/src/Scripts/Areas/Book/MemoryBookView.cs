/*
 * Memory book page that lists BookModel's memory configs in a grid with a details panel on the
 * right. MoveTo stores a config for the next Gallery call to scroll to. While nothing is selected,
 * each refreshed cell for an obtained memory clicks itself, so an obtained memory becomes
 * selected. A first click selects and highlights a cell and clears its new flag, and clicking the
 * selected memory again opens a full view of its MemoryModel.
 */
using System;
using System.Linq;
using UnityEngine;

public class MemoryBookView : SubGridBookBriefInfoView<MemoryConfig>
{
    public MemoryBookView() { }

    public override AidViewType MyAidType { get { return AidViewType.TopLeft; } }

    public override ViewQueue MyViewQueue { get { return ViewQueue.NeedCommonView; } }

    public override string ViewNameStr { get { return LocalizationMgr.I.GetLanguage("L_8829"); } }

    protected override void Awake()
    {
        base.Awake();
        GridCellVector2 = new Vector2(165, 172);
        SetJumpInfo();
        SelectedIndex = 0;
        SetSelectedBookInfo();
        SetBookConfigs();
        BookModel.SelectedBookType = BookType.Memory;
        BookModel.SelectedBookTabType = BookTabType.Memory;
        GetNetBookInfo();
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
    }

    /// <summary>
    /// Pending scroll target matched by main_id. It is cleared only when Gallery finds it, so a
    /// miss is retried on the next Gallery call.
    /// </summary>
    protected MemoryConfig mNeedMoveMemoryConfig;
    public void MoveTo(MemoryConfig config)
    {
        this.mNeedMoveMemoryConfig = config;
    }


    public override void Gallery()
    {
        PageBookConfigs = BookModel.MemoryBookConfigs;
        GridView.Reload();
        if (mNeedMoveMemoryConfig != null && PageBookConfigs != null)
        {
            var idx = PageBookConfigs.FindIndex(m => m.main_id == mNeedMoveMemoryConfig.main_id);
            if (idx != -1)
            {
                GridView.MoveToIndex(idx);
                mNeedMoveMemoryConfig = null;
            }
        }
    }

    protected override void SetBookConfigs()
    {
        base.SetBookConfigs();
        BookModel.SetMemoryBookInfos();
    }

    protected override void SetSelectedBookInfo()
    {
        if (RightArea != null)
        {
            // Hides the right-hand panel while no memory is selected.
            RightArea.gameObject.SetActiveEx(SelectedBookConfig != null);
        }
        ((MemoryBookInfoView)BookInfoView).SetBookConfig(SelectedBookConfig);
    }

    public override void SetCellOperate(TableViewController table, TableViewCell cell, int selectedTime)
    {
        base.SetCellOperate(table, cell, selectedTime);
        // The model is looked up by CurrBookConfig's main_id, which OnCellClick sets to the
        // clicked row before calling here. The full view opens only for selectedTime 2 and only
        // when that model exists.
        MemoryModel model = MemoryModel.Get(CurrBookConfig.main_id.ToString());
        if (model != null)
        {
            if (selectedTime == 2)
            {
                ViewController.Navigation.OpenViewAsync<MemoryFullView>(false, ret =>
                {
                    ((MemoryFullView)ret).SetModel(model);
                });
            }
        }
    }

    public override void OnCellClick(TableViewController table, TableViewCell cell)
    {
        CurrBookConfig = PageBookConfigs[cell.Index];
        // A second click on the memory already selected, matched by memory_id, opens the full view
        // instead of selecting it again.
        if ((SelectedBookItem != null) && (CurrBookConfig.memory_id == SelectedBookConfig.memory_id))
            {
                SetCellOperate(table, cell, 2);
                return;
            }

            // Bounds check before selecting. The cell at the old SelectedIndex is fetched and
            // unhighlighted if it is still present, then the clicked cell takes over as
            // SelectedBookItem.
            if (cell.Index >= 0 && cell.Index < PageBookConfigs.Count)
            {
                SelectedBookConfig = PageBookConfigs[cell.Index];
                PageBookConfigs[cell.Index].IsNew = false;
                TableViewCell tmp = table.GetCell(SelectedIndex, false);
                if (tmp != null)
                {
                    ((SubBookItem)tmp).SetSelected(false);
                }
                SelectedIndex = cell.Index;
                SelectedBookItem = (SubBookItem)cell;
                SelectedBookItem.SetSelected(true);
                SelectedBookItem.SetNewTag(false);
                SetCellOperate(table, cell, 1);
            }

    }

    public override void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        CurrBookConfig = PageBookConfigs[cell.Index];
        ((MemoryBookItem)cell).SetBookConfig(CurrBookConfig);
        // Auto-selection runs only while no item is selected and the memory has been obtained.
        if (SelectedBookItem == null && CurrBookConfig.IsGet)
        {
            cell.OnCellClick();
        }
        if (SelectedBookItem != null && CurrBookConfig.memory_id == SelectedBookConfig.memory_id)
        {
            ((MemoryBookItem)cell).SetSelected(true);
        }
    }
}
