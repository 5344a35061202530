/*
 * Shows a two-level story book for activities: a grid of main activities and, after one is picked,
 * a tabbed sub grid of that activity's gallery entries. The shared field mViewHierarchy decides
 * the cell count, the cell contents, the click handling and which grid is visible. Clicking a main
 * cell builds subViews from the activity's gallery keys and rebuilds the header tabs in the same
 * order, so that Header.TabIndex indexes subViews. Clicking a sub cell starts an AVG script from
 * the matching config.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ActivityStoryBookView : SubTabBookBriefInfoView<StoryTownConfig>{
    public VELDEBEXButton VELDEBEXReturnButton;
    public GridListController SubGridView;
    public GameObject TabObj;
    public TabControl Header;
    /// <summary>
    /// Stays null until __Gallery_get fills it; getCellCount returns 0 at the main level while it
    /// is null.
    /// </summary>
    private List<BookModel.ActivityBookModel> mainList;
    /// <summary>
    /// Set only by a main cell click, and every sub-level branch reads its gallery, so a sub level
    /// is valid only after a main cell has been picked.
    /// </summary>
    private BookModel.ActivityBookModel selectMainModel;
    protected ActivityStoryViewHierarchy mViewHierarchy;
    protected Vector2 SubGridCellVector2;
    /// <summary>
    /// Holds one level per gallery key of the selected activity, sorted by enum value, so entry i
    /// matches header tab i.
    /// </summary>
    private List<ActivityStoryViewHierarchy> subViews = new List<ActivityStoryViewHierarchy>();

    /// <summary>
    /// Entries 0, 1 and 2 label the Sub_Quest, Sub_Build and remaining tabs, so the list needs at
    /// least three names.
    /// </summary>
    public List<string> defTabNames = new List<string>();
    private List<string> headerDefList = new List<string>();
    public enum ActivityStoryViewHierarchy {
        Main = 0,
        Sub_Quest = 1,
        Sub_Build = 2,
        Sub_Hello = 3,
    }
    public override AidViewType MyAidType {
        get {
            return AidViewType.TopLeft;
        }
    }
    public override ViewQueue MyViewQueue {
        get {
            return ViewQueue.NeedCommonView;
        }
    }
    public override string ViewNameStr {
        get {
            return "#$b6c6f060$#";
        }
    }
    /// <summary>
    /// Sets the selected book type and tab before GetNetBookInfo runs.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        GridCellVector2 = new Vector2(500, 120);
        SubGridCellVector2 = new Vector2(500, 100);
        SetJumpInfo();
        SetBookConfigs();
        BookModel.SelectedBookType = BookType.Story;
        BookModel.SelectedBookTabType = BookTabType.Story_Activity_Main;
        GetNetBookInfo();
    }

    public override void RefreshUI() {
        SetSelectedBookInfo();
        EnterMainView();
    }
    /// <summary>
    /// Clears the selection, loads the main activities and returns to the main level.
    /// </summary>
    public override void __Gallery_get() {
        SelectedBookConfig = null;
        SelectedBookItem = null;
        mainList = BookModel.ActivityBookDatas.GetMainActivitys();
        EnterMainView();
    }
    protected override void SetBookConfigs() {
        base.SetBookConfigs();
    }
    public void OnTabChanged(int tabIndex, GameObject tab) {
        EnterSubView();
    }
    protected override void TabChanged() {
        base.TabChanged();
        // Maps the new tab index to its level through subViews.
        mViewHierarchy = subViews[Header.TabIndex];
    }
    protected override void SetSelectedBookInfo() {
        (BookInfoView as StoryBookInfoView).SetBookConfig(null);
    }
    public override int OnCellCountGet(TableViewController table) {
        return getCellCount();
    }
    public override Vector2 OnCellSizeGet(TableViewController table, int index) {
        return getCellSize();
    }
    public override void OnCellClick(TableViewController table, TableViewCell cell) {
        if (mViewHierarchy == ActivityStoryViewHierarchy.Main) {
            // cell.Index indexes mainList, which is the list the main grid counts.
            selectMainModel = mainList[cell.Index];
            Header.SetActiveEx(true);
            subViews.Clear();

            // Key "1" maps to Sub_Quest, key "2" to Sub_Build and any other key to Sub_Hello.
            foreach (var item in selectMainModel.gallery)
            {
                if (item.Key == "1")
                    subViews.Add(ActivityStoryViewHierarchy.Sub_Quest);
                else if (item.Key == "2")
                    subViews.Add(ActivityStoryViewHierarchy.Sub_Build);
                else
                    subViews.Add(ActivityStoryViewHierarchy.Sub_Hello);
            }
            // Gallery keys "2" and "1" give [Sub_Build, Sub_Quest], which sorts to [Sub_Quest,
            // Sub_Build]; the tabs are then labelled defTabNames[0] and defTabNames[1].
            subViews.Sort();
            Header.Clear();
            for (int i = 0; i < subViews.Count; i++) {
                if (subViews[i] == ActivityStoryViewHierarchy.Sub_Quest)
                    Header.AddTab(defTabNames[0]);
                else if (subViews[i] == ActivityStoryViewHierarchy.Sub_Build)
                    Header.AddTab(defTabNames[1]);
                else
                    Header.AddTab(defTabNames[2]);
            }
            Header.Reload();
            // Opens the level of the header's current tab.
            EnterSubView();
        } else if (mViewHierarchy == ActivityStoryViewHierarchy.Sub_Build)
        {
            NavigateController.SwitchState = SceneSwitchState.BookToAvg;
            // cell.Index selects an ID from the list under key "2", the same list getCellCount
            // counts for this level.
            var config = ConfigModel<StoryTownConfig>.Get(selectMainModel.gallery["2"][cell.Index]);
            YLAVGView.SwitchToAVG(config.file_name);
        }
        else if (mViewHierarchy == ActivityStoryViewHierarchy.Sub_Quest)
        {
            NavigateController.SwitchState = SceneSwitchState.BookToAvg;
            var config = ConfigModel<MapEventConfig>.Get(selectMainModel.gallery["1"][cell.Index]);
            // A quest event passes both its begin and after scripts to the AVG view.
            YLAVGView.SwitchToAVG(new string[] { config.script_begin, config.script_after });
        }
    }
    public override void OnCellUpdate(TableViewController table, TableViewCell cell) {
        switch (mViewHierarchy) {
            case ActivityStoryViewHierarchy.Main:
                {
                    // A main cell shows the activity's big icon on its first child image.
                    var config = ConfigModel<ActivityIconConfig>.Get(mainList[cell.Index].image);
                    config.SetBigIcon(cell.transform.GetChild(0).GetComponent<UIImage>());
                }
                break;
            case ActivityStoryViewHierarchy.Sub_Quest:
                {
                    var config = ConfigModel<MapEventConfig>.Get(selectMainModel.gallery["1"][cell.Index]);
                    (cell as ActivityStoryBookItem).SetBookConfig(config);
                }
                break;
            case ActivityStoryViewHierarchy.Sub_Build:
                (cell as ActivityStoryBookItem).SetBookConfig(ConfigModel<StoryTownConfig>.Get(selectMainModel.gallery["2"][cell.Index]));
                break;
        }
    }
    /// <summary>
    /// At the main level this does nothing; from any sub level it returns to the main grid.
    /// </summary>
    public void OnReturnMapView() {
        if (mViewHierarchy != ActivityStoryViewHierarchy.Main) {
            EnterMainView();
        }
    }
    protected void EnterMainView() {
        SetViewHierarchy(ActivityStoryViewHierarchy.Main);
    }
    protected void EnterSubView() {
        SetViewHierarchy(subViews[Header.TabIndex]);
    }
    protected void SetViewHierarchy(ActivityStoryViewHierarchy hierarchy) {
        mViewHierarchy = hierarchy;
        UpdateViewHierarchy();
    }
    protected void UpdateViewHierarchy() {
        // The main grid and the sub grid with its tabs are shown one at a time, and the return
        // button is scaled in only at a sub level.
        VELDEBEXReturnButton.SetScaleEx(mViewHierarchy != ActivityStoryViewHierarchy.Main);
        GridView.SetActiveEx(mViewHierarchy == ActivityStoryViewHierarchy.Main);
        TabObj.SetActiveEx(mViewHierarchy != ActivityStoryViewHierarchy.Main);
        SubGridView.SetActiveEx(mViewHierarchy != ActivityStoryViewHierarchy.Main);
        // Only the grid that is now visible scrolls to the top and reloads, so its cells are
        // counted and filled again for the new level.
        if (mViewHierarchy == ActivityStoryViewHierarchy.Main) {
            GridView.MoveToTop();
            GridView.Reload();
        } else {
            SubGridView.MoveToTop();
            SubGridView.Reload();
        }
    }
    protected int getCellCount() {
        int total = 0;
        switch (mViewHierarchy) {
            case ActivityStoryViewHierarchy.Main:
                if (mainList == null) {
                    return 0;
                }
                return mainList.Count;
            case ActivityStoryViewHierarchy.Sub_Quest:
                // A sub level whose key is absent from the gallery shows no cells.
                if (selectMainModel.gallery.ContainsKey("1"))
                    return selectMainModel.gallery["1"].Count;
                return 0;
            case ActivityStoryViewHierarchy.Sub_Build:
                if (selectMainModel.gallery.ContainsKey("2"))
                    return selectMainModel.gallery["2"].Count;
                return 0;
            case ActivityStoryViewHierarchy.Sub_Hello:
                if (selectMainModel.gallery.ContainsKey("3"))
                    return selectMainModel.gallery["3"].Count;
                return 0;
        }

        return total;
    }
    protected Vector2 getCellSize() {

        // Every cell at both levels uses the one static size of 450 by 150.
        return size;
    }
    static Vector2 size = new Vector2(450, 150);
}
