/*
 * Gift book page with two tabs over BookModel's gift item configs. Changing tabs sets the selected
 * tab type and re-requests book info, while Gallery clears the selection and rebuilds the filtered
 * page list. A first click on an item selects it through the base class, and a second click on the
 * already selected item passes selectedTime 2 to SetCellOperate. The details button opens the
 * selected config's info view.
 */
using System.Collections.Generic;
using UnityEngine;

public class GiftBookView : SubTabBookBriefInfoView<ItemConfig>
{
    public GiftBookView() { }

    public override AidViewType MyAidType { get { return AidViewType.TopLeft; } }

    public override ViewQueue MyViewQueue { get { return ViewQueue.NeedCommonView; } }

    public override string ViewNameStr { get { return LocalizationMgr.I.GetLanguage("L_9091"); } }

    protected override void Awake()
    {
        base.Awake();
        GridCellVector2 = new Vector2(125, 135);
        SetJumpInfo();
        SelectedIndex = 0;
        SetBookConfigs();
        BookModel.SelectedBookType = BookType.Gift;
        BookModel.SelectedBookTabType = BookTabType.Gift;
    }

    public override void RefreshUI()
    {
        SetSelectedBookInfo();
        GridView.Reload();
    }

    public override void Gallery()
    {
        // Clearing happens before the new page is built, so the info panel is handed a null config
        // first.
        SelectedBookConfig = null;
        SelectedBookItem = null;
        SetSelectedBookInfo();
        // Tab 1 keeps tag_in_book 6 and every other tab index keeps tag 5; for example, with
        // TabIndex 0 an item tagged 5 stays and one tagged 6 is dropped.
        PageBookConfigs = new List<ItemConfig>(BookModel.GiftBookConfigs.ConfigListWith(o => TabIndex == 1 ? o.tag_in_book == 6 : o.tag_in_book == 5));
        GridView.MoveToTop();
        GridView.Reload();
    }

    protected override void SetBookConfigs()
    {
        base.SetBookConfigs();
        BookModel.SetGiftBookInfos();
    }

    protected override void TabChanged()
    {
        base.TabChanged();
        switch (TabIndex)
        {
            case 0:
                BookModel.SelectedBookTabType = BookTabType.Gift;
                break;
            case 1:
                BookModel.SelectedBookTabType = BookTabType.Gift_Dish;
                break;
            default:
                BookModel.SelectedBookTabType = BookTabType.Gift;
                break;
        }
        GetNetBookInfo();
    }

    protected override void SetSelectedBookInfo()
    {
        base.SetSelectedBookInfo();
        ((PropBookInfoView)BookInfoView).SetBookConfig(SelectedBookConfig);
    }

    public override void SetCellOperate(TableViewController table, TableViewCell cell, int selectedTime)
    {
        base.SetCellOperate(table, cell, selectedTime);
    }

    public override void OnCellClick(TableViewController table, TableViewCell cell)
    {
        // SelectedBookItem is checked first so SelectedBookConfig is only read once something has
        // been selected.
        if (SelectedBookItem != null && PageBookConfigs[cell.Index].item_id == SelectedBookConfig.item_id)
        {
            SetCellOperate(table, cell, 2);
            return;
        }
        base.OnCellClick(table, cell);
    }

    public override void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        CurrBookConfig = PageBookConfigs[cell.Index];
        ((PropBookItem)cell).SetBookConfig(CurrBookConfig);
        base.OnCellUpdate(table, cell);
        // Re-applies the highlight to whichever cell now shows the selected item_id, after the
        // base update has run.
        if (SelectedBookItem != null && CurrBookConfig.item_id == SelectedBookConfig.item_id)
        {
            ((PropBookItem)cell).SetSelected(true);
        }
    }

    public override void OnCellDetailsClick()
    {
        if (SelectedBookConfig != null)
        {
            SelectedBookConfig.OpenInfoView();
        }
    }
}
