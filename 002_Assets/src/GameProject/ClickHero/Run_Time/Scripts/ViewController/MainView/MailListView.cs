/*
 * Shows the player's mail as a paged, tabbed list and lets them claim rewards one by one or all at
 * once. Switching tab, confirming a type/rarity filter or turning the page each writes query state
 * into the shared MailDataModel and calls MailRequest.GetMails. UpdateMailInfo then redraws from
 * the model's list, count and paging. Claim results come back through the static RewardModel
 * flags, which the two award handlers turn into a reward popup or a short text. Tab red dots are
 * refreshed on start and after every redraw.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MailListView : ViewController, ITableViewDataSource
{
    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.NeedCommonView; }
    }
    public override AidViewType MyAidType
    {
        get { return AidViewType.TopLeft; }
    }
    public override string ViewNameStr
    {
        get { return "#$28f890$#"; }
    }
    public VListController GridList;
    public VELDEBEXButton BtnCollect;
    public UIText MailCount;
    public UIText MailTipText;
    public GameObject BatchBtn;
    public PageIndex PageCom;
    public TabHeader TagHead;
    int PageIndex;
    List<MailModel> _models;
    bool mIsInit;
    /// <summary>
    /// One slot per tab header entry.
    /// </summary>
    bool[] redTips = new bool[3];
    protected MailDataModel mMailDataModel;
    protected RedDotDataModel mRedDotDataModel;

    protected override void Awake()
    {
        base.Awake();
        mMailDataModel = ModelMgr.GetInstance().GetModel<MailDataModel>();
        mRedDotDataModel = ModelMgr.GetInstance().GetModel<RedDotDataModel>();
    }

    // Use this for initialization
    void Start()
    {
        MailTipText.SetText(TextConfig.Tr(11300002));
        mIsInit = false;
        UpdateRedTips();
    }
    public override void RefreshUI()
    {
        base.RefreshUI();
        UpdateMailInfo();
        if (!mIsInit)
        {
            // Picks the opening tab once: tab 1 when MailInfinite <= 0 and MailExpire > 0,
            // otherwise tab 0. For example, MailInfinite 0 and MailExpire 3 opens tab 1.
            TagHead.OnHeadClick(mRedDotDataModel.MailInfinite <= 0 && mRedDotDataModel.MailExpire > 0 ? 1 : 0);
            mIsInit = true;
        }
    }
    private void UpdateMailInfo()
    {
        ResetData();
        GridList.Reload();
        MailCount.text = mMailDataModel.total_num.ToString();
        BatchBtn.SetActiveEx(PageIndex != 2); //活动邮件不可领取
        BtnCollect.SetEnabled(CanBatchGather);
        // The pager is 1-based while the model's PageIndex is 0-based, so model page 0 is shown as
        // page 1.
        PageCom.SetPageShow(mMailDataModel.PageIndex + 1, mMailDataModel.PageMax);
        UpdateRedTips();
    }

    protected bool CanBatchGather
    {
        // False for both a null list and an empty one, so the collect button is disabled until at
        // least one mail is loaded.
        get { return !(_models == null || _models.Count < 1); }
    }
    private void ResetData()
    {
        // Assigns the model's list reference, so this view and OnCellUpdate read the same list
        // instance the model holds.
        this._models = mMailDataModel._models;
    }
    public void OnTabChanged(int index, GameObject go)
    {
        // Marks the view as initialised so a later RefreshUI won't override the tab the player
        // picked with the automatic choice.
        mIsInit = true;
        PageIndex = index;
        // A new tab always starts from its first page, and the tab index is cast directly to
        // MailTagType.
        mMailDataModel.PageIndex = 0;
        mMailDataModel.mailTag = (MailTagType)PageIndex;
        MailRequest.GetMails(null);
    }
    /// <summary>
    /// Scrolls back to the top before redrawing so a freshly loaded page starts at its first row.
    /// </summary>
    public void __Mail_GetMail()
    {
        GridList.MoveToTop();
        UpdateMailInfo();
    }

    public void Sort()
    {
        Navigation.OpenViewAsync<MultiSortView>(false, delegate (object ret)
        {
            (ret as MultiSortView).SetViewInfo(SortType.MailType, mMailDataModel.mailType, mMailDataModel.mailRarity, OnConfirmType, SortType.MailRarity);
        });
    }
    public void OnConfirmType(List<int> type1, List<int> type2)
    {
        mMailDataModel.mailType = type1;
        mMailDataModel.mailRarity = type2;
        // Runs before the refetch so the new request follows the updated type and rarity filters.
        mMailDataModel.DeleteBatchMail();
        MailRequest.GetMails(null);
    }
    public void GetBatchMail()
    {
        // Clears reward state before any early return so leftovers from an earlier claim can't
        // reach __BatchGetAwardOver.
        RewardModel.ResetData();
        // Tab 2 is excluded here as well as by hiding BatchBtn.
        if (PageIndex == 2) return;
        if (_models.Count < 1)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200016));
            return;
        }
        MailRequest.BatchGetAward();
    }
    /// <summary>
    /// Shows the batch reward list when there is something to show; otherwise any warning is shown
    /// once and cleared so it won't repeat.
    /// </summary>
    public void __BatchGetAwardOver()
    {
        if (RewardModel.NeedShow)
        {
            ViewSequence.I.AddView<BatchRewardListView>();
        }
        else if (!string.IsNullOrEmpty(RewardModel.NeedWarning))
        {
            TextChangedView.AddChangedAndShow(RewardModel.NeedWarning);
            RewardModel.NeedWarning = null;
        }
    }
    /// <summary>
    /// A single claim shows only the first tip and resets RewardModel. The list is then redrawn
    /// whichever branch ran.
    /// </summary>
    public void __GetAwardOver()
    {
        if (RewardModel.NeedShow)
        {
            TextChangedView.AddChangedAndShow(RewardModel.Tips[0]);
            RewardModel.ResetData();
        }
        else if (!string.IsNullOrEmpty(RewardModel.NeedWarning))
        {
            TextChangedView.AddChangedAndShow(RewardModel.NeedWarning);
            RewardModel.NeedWarning = null;
        }
        UpdateMailInfo();
    }
    #region ITableViewDataSource
    /// <summary>
    /// Every mail row uses the same fixed 864x160 cell.
    /// </summary>
    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return new Vector2(864, 160);
    }

    public int OnCellCountGet(TableViewController table)
    {
        return mMailDataModel._models.Count;
    }

    /// <summary>
    /// Row index maps straight into _models, and the current tab is passed on as MailTagType.
    /// </summary>
    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as MailIconNew).SetEmail(_models[cell.Index], (MailTagType)PageIndex);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {

    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {

    }
    /// <summary>
    /// The icon's Index picks the mail whose reward details are opened.
    /// </summary>
    private void OnClickResourceIcon(object data)
    {
        var ri = data as ResourceIcon;
        CommonInfoViewHelper.OpenAssetInfoView(_models[ri.Index].reward);
    }
    #endregion
    /// <summary>
    /// Turns the pager's 1-based page into the model's 0-based index, so page 3 becomes 2. Anything
    /// below 1 becomes 0, and an index above PageMax becomes PageMax - 1.
    /// </summary>
    public void OnPageChanged(int index)
    {
        index--;
        if (index < 0)
        {
            index = 0;
        }
        else if (index > mMailDataModel.PageMax)
        {
            index = mMailDataModel.PageMax - 1;
        }
        mMailDataModel.PageIndex = index;
        MailRequest.GetMails(null);
    }

    void UpdateRedTips()
    {
        ModelMgr.GetInstance().GetModel<RedDotDataModel>().SetMailTabRedDot(TagHead);
    }
}
