/*
 * Story book page for the BYTown tab. On Awake it sizes the grid cells, loads its configs through
 * BookModel, marks the Story type and BYTown tab as selected, and then requests book info from the
 * network. Gallery fills the grid from BookModel's BYTown list, and RefreshUI only redraws the
 * info panel.
 */
using UnityEngine;

public class BYTownStoryBookView : SubGridBookBriefInfoView<StoryTownConfig>
{
    public BYTownStoryBookView() { }

    public override AidViewType MyAidType { get { return AidViewType.TopLeft; } }

    public override ViewQueue MyViewQueue { get { return ViewQueue.NeedCommonView; } }

    public override string ViewNameStr { get { return LocalizationMgr.I.GetLanguage("L_9054"); } }

    protected override void Awake()
    {
        base.Awake();
        GridCellVector2 = new Vector2(500, 120);
        SetJumpInfo();
        SetBookConfigs();
        BookModel.SelectedBookType = BookType.Story;
        BookModel.SelectedBookTabType = BookTabType.Story_BYTown;
        GetNetBookInfo();
    }

    public override void RefreshUI()
    {
        SetSelectedBookInfo();
    }

    public override void Gallery()
    {
        PageBookConfigs = BookModel.BYTownStoryBookConfigs;
        GridView.Reload();
    }

    protected override void SetBookConfigs()
    {
        base.SetBookConfigs();
        BookModel.SetBYTownStoryBookInfos();
    }

    protected override void SetSelectedBookInfo()
    {
        ((StoryBookInfoView)BookInfoView).SetBookConfig(SelectedBookConfig);
    }

    /// <summary>
    /// No selection is kept here; a click goes straight to the AVG scene with the clicked row's
    /// file_name.
    /// </summary>
    public override void OnCellClick(TableViewController table, TableViewCell cell)
    {
        NavigateController.SwitchState = SceneSwitchState.BookToAvg;
        YLAVGView.SwitchToAVG(PageBookConfigs[cell.Index].file_name);
    }

    public override void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        ((MainStoryBookItem)cell).SetBookConfig(PageBookConfigs[cell.Index]);
    }
}
