/*
 * Monster book page that shows BookModel's enemy info configs in a grid, with a
 * MonsterBookInfoView panel for the selected entry. Awake sizes the cells, loads the configs,
 * marks the Monster type and tab as selected, and requests book info from the network. Click
 * handling is left to the base class. Each cell update fills the item from its config and
 * highlights it when its enemy_info_id matches the selected config.
 */
using System;
using UnityEngine;

public class MonsterBookView : SubGridBookBriefInfoView<EnemyInfoConfig>
{
    public MonsterBookView() { }

    public override AidViewType MyAidType { get { return AidViewType.TopLeft; } }

    public override ViewQueue MyViewQueue { get { return ViewQueue.NeedCommonView; } }

    public override string ViewNameStr { get { return LocalizationMgr.I.GetLanguage("L_9096"); } }

    protected override void Awake()
    {
        base.Awake();
        GridCellVector2 = new Vector2(125, 135);
        SetJumpInfo();
        SelectedIndex = 0;
        SetBookConfigs();
        BookModel.SelectedBookType = BookType.Monster;
        BookModel.SelectedBookTabType = BookTabType.Monster;
        GetNetBookInfo();
    }

    public override void RefreshUI()
    {
        // Only the info panel is redrawn here; the grid is reloaded by Gallery.
        SetSelectedBookInfo();
    }

    public override void Gallery()
    {
        PageBookConfigs = BookModel.MonsterBookConfigs;
        GridView.Reload();
    }

    protected override void SetBookConfigs()
    {
        base.SetBookConfigs();
        BookModel.SetMonsterBookInfos();
    }

    protected override void SetSelectedBookInfo()
    {
        base.SetSelectedBookInfo();
        ((MonsterBookInfoView)BookInfoView).SetBookConfig(SelectedBookConfig);
    }

    public override void OnCellClick(TableViewController table, TableViewCell cell)
    {
        base.OnCellClick(table, cell);
    }

    public override void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        CurrBookConfig = PageBookConfigs[cell.Index];
        ((MonsterBookItem)cell).SetBookConfig(CurrBookConfig);
        base.OnCellUpdate(table, cell);
        // The SelectedBookItem check keeps SelectedBookConfig from being read before anything is
        // selected.
        if (SelectedBookItem != null && CurrBookConfig.enemy_info_id == SelectedBookConfig.enemy_info_id)
        {
            ((MonsterBookItem)cell).SetSelected(true);
        }
    }
}
