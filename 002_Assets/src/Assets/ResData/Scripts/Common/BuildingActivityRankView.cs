/*
 * Shows a building activity's world or friend ranking in a table. SetActId sets the title from the
 * building config and requests the list. SetRankInfos runs again on every tab change and
 * friend-rank refresh: it picks the page for the current tab, feeds its ranks to the table and its
 * own entry to SelfRankItem. The table callbacks read mRankInfos, which stays null until a page
 * for the current activity exists.
 */
using System.Collections.Generic;
using UnityEngine;

// 建筑活动排行：世界/好友两页，按建筑等级排名
public class BuildingActivityRankView : ViewController, ITableViewDataSource
{
    public VListController ListController;
    public TabControl TabControl;
    public UIText TitleText;
    public BuildingActivityRankItem SelfRankItem;

    private int mActId;
    private int mBuildId;
    private int mTabIndex;
    private List<TownActivityRankModel> mRankInfos;

    public override AidViewType MyAidType { get { return AidViewType.None; } }
    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }

    void Start()
    {
        // Tab 0 is the world page and tab 1 the friend page, matching the index test in
        // SetRankInfos.
        TabControl.BindTabs(new List<TabControlEntry>() {
            new TabControlEntry(TextConfig.Tr(10300018), null),
            new TabControlEntry(TextConfig.Tr(10300019), null)
        });
    }

    public void SetActId(int act_id, int build_id)
    {
        mActId = act_id;
        mBuildId = build_id;
        BuildingConfig config = ConfigModel<BuildingConfig>.Get(build_id, true);
        TitleText.text = config != null ? config.build_name : string.Empty;
        // Nothing is redrawn here; the ranks appear once SetRankInfos runs.
        TownActivityRequest.GetList(mActId);
    }

    public void OnTabChanged(int index, GameObject go)
    {
        mTabIndex = index;
        SetRankInfos();
    }

    /// <summary>
    /// Rebuilds the list for whichever tab is current.
    /// </summary>
    void __Town_BuildLvRankFriend()
    {
        SetRankInfos();
    }

    private void SetRankInfos()
    {
        TownActivityRankPageModel page = mTabIndex == 0 ? TownActivityRankPageModel.worldPageData : TownActivityRankPageModel.friendPageData;
        // A page belonging to another activity is treated as empty, so ranks from a previous
        // act_id never show.
        if (page == null || TownActivityRankPageModel.curActId != mActId)
        {
            mRankInfos = null;
            SelfRankItem.SetInfo(null);
        }
        else
        {
            mRankInfos = page.rank;
            SelfRankItem.SetInfo(page.myRank);
        }
        // Reload runs in both branches, so an empty page also clears the rows shown before.
        ListController.Reload();
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
    }

    public int OnCellCountGet(TableViewController table)
    {
        return mRankInfos == null ? 0 : mRankInfos.Count;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        // Every row has the same fixed size, whatever its index.
        return new Vector2(650f, 125f);
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as BuildingActivityRankItem).SetInfo(mRankInfos[cell.Index]);
    }
}
