/*
 * Card book page: the base class drives the grid, and this class supplies the card configs, the
 * cell type and the info panel. Gallery shows BookModel.TrumpBookConfigs. Each selection change
 * pushes the selected config into TrumpBookInfoView.
 */
using UnityEngine;

/// <summary>
/// 卡牌图鉴：格子列出有图鉴编号的卡牌，右边是选中卡牌的属性与技能
/// </summary>
public class TrumpBookView : SubGridBookBriefInfoView<TrumpConfig>
{
    public override AidViewType MyAidType { get { return AidViewType.TopLeft; } }

    public override ViewQueue MyViewQueue { get { return ViewQueue.NeedCommonView; } }

    protected override void Awake()
    {
        base.Awake();
        GridCellVector2 = new Vector2(125, 135);
        SetJumpInfo();
        SelectedIndex = 0;
        SetBookConfigs();
        BookModel.SelectedBookType = BookType.Trump;
        BookModel.SelectedBookTabType = BookTabType.Trump;
        GetNetBookInfo();
    }

    public override void RefreshUI()
    {
        SetSelectedBookInfo();
    }

    public override void Gallery()
    {
        PageBookConfigs = BookModel.TrumpBookConfigs;
        GridView.Reload();
    }

    protected override void SetBookConfigs()
    {
        base.SetBookConfigs();
        BookModel.SetTrumpBookInfos();
    }

    protected override void SetSelectedBookInfo()
    {
        base.SetSelectedBookInfo();
        ((TrumpBookInfoView)BookInfoView).SetBookConfig(SelectedBookConfig);
    }

    public override void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        // The grid is the only table here, so every cell is treated as a TrumpBookItem.
        CurrBookConfig = PageBookConfigs[cell.Index];
        ((TrumpBookItem)cell).SetBookConfig(CurrBookConfig);
        base.OnCellUpdate(table, cell);
        // The selected card is matched by trump_id, not by cell index.
        if (SelectedBookItem != null && CurrBookConfig.trump_id == SelectedBookConfig.trump_id)
        {
            ((TrumpBookItem)cell).SetSelected(true);
        }
    }
}
