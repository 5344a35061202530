/*
 * Building catalogue page: a tabbed grid of building configs with an info panel for the selected
 * entry. Awake loads the configs and sets the shared BookModel's book and tab type. Each tab
 * change sets the tab type from TabIndex and calls GetNetBookInfo. Gallery clears the selection
 * and refills the grid. The cell handlers match entries by build_id to highlight or act on the
 * selected one.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingBookView : SubTabBookBriefInfoView<BuildingConfig>
{
    public BuildingBookView() { }

    public override AidViewType MyAidType { get { return AidViewType.TopLeft; } }

    public override ViewQueue MyViewQueue { get { return ViewQueue.NeedCommonView; } }

    public override string ViewNameStr { get { return LocalizationMgr.I.GetLanguage("L_9086"); } }

    protected override void Awake()
    {
        base.Awake();
        // Each grid cell is 125 by 135 units.
        GridCellVector2 = new Vector2(125, 135);
        SelectedIndex = 0;
        SetBookConfigs();
        BookModel.SelectedBookType = BookType.Building;
        BookModel.SelectedBookTabType = BookTabType.Building;
    }

    public override void RefreshUI()
    {
        SetJumpInfo();
        SetSelectedBookInfo();
    }

    public override void Gallery()
    {
        // Clearing both fields before SetSelectedBookInfo sends a null config to the info panel,
        // so it shows no building while the page is rebuilt.
        SelectedBookConfig = null;
        SelectedBookItem = null;
        SetSelectedBookInfo();
        // A building is listed when its tag_in_book equals the tab position, so tab 0 shows tag 0
        // and tab 1 shows tag 1.
        PageBookConfigs = new List<BuildingConfig>(BookModel.BuildingBookConfigs.ConfigListWith(o => o.tag_in_book == TabIndex));
        GridView.MoveToTop();
        GridView.Reload();
    }

    protected override void SetBookConfigs()
    {
        base.SetBookConfigs();
        BookModel.SetBuildingBookInfos();
    }

    protected override void TabChanged()
    {
        base.TabChanged();
        // Any index other than 1 falls back to Building_Function.
        switch (TabIndex)
        {
            case 0:
                BookModel.SelectedBookTabType = BookTabType.Building_Function;
                break;
            case 1:
                BookModel.SelectedBookTabType = BookTabType.Building_Decorate;
                break;
            default:
                BookModel.SelectedBookTabType = BookTabType.Building_Function;
                break;
        }
        GetNetBookInfo();
    }

    protected override void SetSelectedBookInfo()
    {
        base.SetSelectedBookInfo();
        ((BuildingBookInfoView)BookInfoView).SetBookConfig(SelectedBookConfig);
    }

    public override void SetCellOperate(TableViewController table, TableViewCell cell, int selectedTime)
    {
        base.SetCellOperate(table, cell, selectedTime);
    }

    public override void OnCellDetailsClick()
    {
        // Copied into a local so the async callback opens the building that was selected at click
        // time, even if the selection changes before the view loads.
        var config = SelectedBookConfig;
        BuildingModel model = BuildingModel.List(false).FindEx(m => m.Config.build_id == config.build_id);
        ViewController.Navigation.OpenViewAsync<BuildingInfoView>(false, ret =>
        {
            ((BuildingInfoView)ret).SetModel(model, config);
        });
    }

    public override void OnCellClick(TableViewController table, TableViewCell cell)
    {
        // Clicking the already selected building passes 2 to SetCellOperate instead of selecting
        // it again.
        if (SelectedBookItem != null && PageBookConfigs[cell.Index].build_id == SelectedBookConfig.build_id)
        {
            SetCellOperate(table, cell, 2);
            return;
        }
        base.OnCellClick(table, cell);
    }

    public override void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        CurrBookConfig = PageBookConfigs[cell.Index];
        ((BuildingBookItem)cell).SetBookConfig(CurrBookConfig);
        // The highlight is set before base.OnCellUpdate runs.
        if (SelectedBookItem != null && CurrBookConfig.build_id == SelectedBookConfig.build_id)
        {
            ((BuildingBookItem)cell).SetSelected(true);
        }
        base.OnCellUpdate(table, cell);
    }

}
