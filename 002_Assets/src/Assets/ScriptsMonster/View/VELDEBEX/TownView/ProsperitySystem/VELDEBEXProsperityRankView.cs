/*
 * Prosperity ranking dialog with two tabs, bound in Start. Changing tab stores the index and shows
 * the rank-limit text only on tab 0. It then sends either the world rank request (tab 0) or the
 * friend rank request. The double-underscore handlers copy the player's own entry and the model's
 * rank list into the view and reload it. The data source callbacks read mRankInfos by cell index.
 * Clicking a row jumps to that player's town with the prosperity navigation state.
 */
using System.Collections.Generic;
using UnityEngine;

public class VELDEBEXProsperityRankView : ViewController, ITableViewDataSource
{
    public VListController ListController;
    public TabControl TabControl;
    public UIText VELDEBEXTitleText;
    public UIText VELDEBEXRankText;
    public VELDEBEXProsperityRankItem SelfVELDEBEXProsperityRankItem;

    private int mTabIndex;

    /// <summary>
    /// Holds the data model's list itself, not a copy. It stays null until the first response,
    /// which OnCellCountGet treats as zero rows.
    /// </summary>
    private List<VELDEBEXProsperityInfo> mRankInfos;
    private List<TabControlEntry> mTabEntrys;
    private VELDEBEXProsperityDataModel mVELDEBEXProsperityDataModel;

    public override AidViewType MyAidType { get { return AidViewType.None; } }
    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override string ViewNameStr { get { return "#$771d0046$#"; } }
    void Start()
    {
        mVELDEBEXProsperityDataModel = ModelMgr.GetInstance().GetModel<VELDEBEXProsperityDataModel>();
        mTabEntrys = new List<TabControlEntry>() {
             new TabControlEntry(TextConfig.Tr(10300018), null),
            new TabControlEntry(TextConfig.Tr(10300019), null)
        };
        TabControl.BindTabs(this.mTabEntrys);
    }

    public void OnTabChanged(int index, GameObject go)
    {
        mTabIndex = index;
        VELDEBEXRankText.enabled = mTabIndex == 0;
        // The rank limit comes from GameConfigConfig and is formatted into the translated text.
        VELDEBEXRankText.SetText(TextConfig.Tr(10102031), ConfigModel<GameConfigConfig>.User.veldebex_grade_rank_num);
        if (mTabIndex == 0)
        {
            VELDEBEXProsperityRequest.GetTownBoomRankWorld(null);
        }
        else
        {
            VELDEBEXProsperityRequest.GetTownBoomRankFriend(null);
        }
    }

    protected void SetRankInfos()
    {
        SelfVELDEBEXProsperityRankItem.SetInfo(mVELDEBEXProsperityDataModel.SelfRankInfo);
        // Both tabs read the same RankInfos property, so the rows show whichever list the model
        // holds when the response handler runs.
        this.mRankInfos = mVELDEBEXProsperityDataModel.RankInfos;
        ListController.Reload();
    }

    void __town_TownBoomRankWorld()
    {
        this.mRankInfos = mVELDEBEXProsperityDataModel.RankInfos;
        SetRankInfos();
    }

    void __town_TownBoomRankFriend()
    {
        SetRankInfos();
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        var info = mRankInfos[cell.Index];
        if (info == null) return;
        // This state makes JumpToTown cache the player's buildings, unless it is already the
        // current navigation state.
        VELDEBEXTownHelper.JumpToTown(info.uid, info.nickname, info.relation, TownNavigationState.TownProsperityToFriendTown);
    }

    public int OnCellCountGet(TableViewController table)
    {
        if (mRankInfos == null) return 0;
        return mRankInfos.Count;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {

    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        // Every row has the same fixed size of 650 by 125.
        return new Vector2(650f, 125f);
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as VELDEBEXProsperityRankItem).SetInfo(mRankInfos[cell.Index]);
    }
}
