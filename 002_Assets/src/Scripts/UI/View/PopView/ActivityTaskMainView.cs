/*
 * Shows an activity's tasks in tabs and lets the player collect rewards or jump to a task's
 * target. CreateTabControl stores the activity ID, builds one tab per tab model in TabId order and
 * records each tab's ID in TabIDCache. Each tab change or refresh rebuilds the current tab's task
 * list, sorts it and reloads a virtual list whose rows are MissionActivityCell. Rewards can be
 * collected one task at a time from a cell, or all at once through the batch button.
 * CreateTabControl must run before RefreshUI; without it SetMissionModelDatas finds no tab IDs and
 * the list stays empty. MissionIconNew is a similar row for plain MissionModel data with one
 * reward icon.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
public class ActivityTaskMainView : ViewController, ITableViewDataSource
{
	public VELDEBEXButton BtnCollect;
	public UIText LeftTime;
	public UIText TipText;

	public VListController ActivityTableView;
	public TabControl TabControl;

	/// <summary>
	/// Tab ID for each tab position, filled in CreateTabControl. Any ID at or above ActivityTabID
	/// is stored as ActivityTabID itself, so tabs 100 and 105 are both stored as 100.
	/// </summary>
	protected int[] TabIDCache;

	protected int mActivityID;
	
	protected int mCurTabID;
	protected int mCurTabIndex;
	/// <summary>
	/// Tasks of the current tab in display order. The table reads this list by cell index, so it
	/// must be rebuilt before ActivityTableView.Reload.
	/// </summary>
	protected List<ActivityTaskModel> mActivityTaskModels = new List<ActivityTaskModel>();
	protected MissionTabModel mTabModel;
	protected ActivityTaskTabModel mActivityTabModel;
	protected RedDotDataModel mRedDotDataModel;
	protected MissionTabDataModel mMissionTabDataModel;
	private List<ActivityTaskModel> mActTasks;
    protected TabControlEntry mTabControlEntry = new TabControlEntry();
    protected List<TabControlEntry> mTabControlEntries = new List<TabControlEntry>();
    protected Vector2 mActivityTaskCellSize = new Vector2(864f, 305f);
    /// <summary>
    /// Tab IDs at or above this value count as activity tabs.
    /// </summary>
    protected int ActivityTabID = 100;
	public override ViewQueue MyViewQueue
	{
		get { return ViewQueue.ViewPage; }
	}

	public override AidViewType MyAidType 
	{
		get { return AidViewType.None; }
	}

	public override string ViewNameStr
	{
		get { return "#$2747a581$#"; }
	}

    //是否是活动/配置Tab
    protected bool mIsActivityTab
    {
        // Because TabIDCache clamps activity tabs to ActivityTabID, every activity tab gives
        // exactly 100 here.
        get { return mCurTabID >= ActivityTabID; }
    }

	#region Model Data

    /// <summary>
    /// Clears the list first, so every early return (index out of range, no tab model for the
    /// activity, no tab for the ID) leaves it empty, and the empty tip is then shown.
    /// </summary>
    protected void SetMissionModelDatas()
    {
        mActivityTaskModels.Clear();
        if (TabIDCache == null || mCurTabIndex < 0 || mCurTabIndex >= TabIDCache.Length)
        {
            return;
        }
        // mCurTabID is set before the lookups because OnBatchClick sends it with the batch
        // request.
        mCurTabID = TabIDCache[mCurTabIndex];
        mTabModel = mMissionTabDataModel.Get(mActivityID);
        if (null == mTabModel)
        {
            return;
        }
        mActivityTabModel = mTabModel.Get(mCurTabID);
        if (null == mActivityTabModel)
        {
            return;
        }
        mActTasks = mActivityTabModel.Tasks;
        // The tasks are copied into a separate list, so the sort below does not reorder the tab
        // model's own list.
        mActivityTaskModels.AddRange(mActTasks);

        if (null != mActivityTaskModels)
        {
            mActivityTaskModels.Sort(SortActivityTask);
        }
    }

    /// <summary>
    /// Puts finished tasks first (true compares above false, and the result is negated), then sorts
    /// by Config.sort ascending, then by config_id. For example, a finished task with sort 5 comes
    /// before an unfinished task with sort 1.
    /// </summary>
    private int SortActivityTask(ActivityTaskModel a1, ActivityTaskModel a2)
    {
        if (a1.finish.CompareTo(a2.finish) != 0)
        {
            return -a1.finish.CompareTo(a2.finish);
        }
        if (a1.Config != null && a1.Config.sort.CompareTo(a2.Config.sort) != 0)
        {
            return a1.Config.sort.CompareTo(a2.Config.sort);
        }
        return a1.config_id.CompareTo(a2.config_id);
    }

    /// <summary>
    /// Clears the old entries, then returns before binding if the activity has no tab model or no
    /// tabs. In that case TabControl and TabIDCache keep their earlier contents.
    /// </summary>
    public void CreateTabControl(int actID)
	{
		mActivityID = actID;
		mTabControlEntries.Clear();
        mTabModel = mMissionTabDataModel.Get(mActivityID);
		if (null == mTabModel)
		{
			return;
		}

		List<ActivityTaskTabModel> tabModels = mTabModel.GetActivityTaskTabs();
		if (null == tabModels || tabModels.Count == 0)
		{
			return;
		}
        // Sorting here makes each tab's position match its slot in TabIDCache.
        tabModels.Sort(ActivityTaskTabSort);
		int tabModelsCount = tabModels.Count;
        TabIDCache = new int[tabModelsCount];
		for (int i = 0; i < tabModelsCount; ++i)
		{
			ActivityTaskTabModel tabModel = tabModels[i];
			if (tabModel == null)
			{
				continue;
			}
			mTabControlEntry = new TabControlEntry(tabModel.name);
			mTabControlEntries.Add(mTabControlEntry);
			// Example: TabIds 3 and 102 are stored as 3 and 100.
			TabIDCache[i] = (tabModel.TabId >= ActivityTabID) ? ActivityTabID : tabModel.TabId;
		}
        
        
        this.TabControl.BindTabs(mTabControlEntries);
	}

    /// <summary>
    /// Orders tabs by ascending TabId.
    /// </summary>
    protected int ActivityTaskTabSort(ActivityTaskTabModel a1, ActivityTaskTabModel a2)
    {
        if (a1.TabId.CompareTo(a2.TabId) != 0)
        {
            return a1.TabId.CompareTo(a2.TabId);
        }
        return 1;
    }

	/// <summary>
	/// The index is range-checked against TabIDCache later, in SetMissionModelDatas.
	/// </summary>
	public void OnTabChanged(int index, GameObject go)
	{
		mCurTabIndex = index;
		SetTaskInfos();
	}
#endregion Model Data

	/// <summary>
	/// Both models are dereferenced without null checks in CreateTabControl, SetMissionModelDatas
	/// and UpdateRedTips.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		mRedDotDataModel = ModelMgr.GetInstance().GetModel<RedDotDataModel>();
		mMissionTabDataModel = ModelMgr.GetInstance().GetModel<MissionTabDataModel>();
	}

	public override void RefreshUI()
	{
		base.RefreshUI();
		SetTaskInfos();
	}

	/// <summary>
	/// The task list is rebuilt first because the collect button, the empty tip and the table all
	/// read it.
	/// </summary>
	protected void SetTaskInfos()
	{
		SetMissionModelDatas();

        BtnCollect.SetEnabled(CanBatchGather);
        TipText.SetText(TextConfig.Tr(11100017));
        TipText.SetActiveEx(mActivityTaskModels == null || mActivityTaskModels.Count <= 0);
        
        ActivityTableView.Reload();
        SetTaskRefreshTime();
        UpdateRedTips();
	}

	protected void SetTaskRefreshTime()
	{
		// The time label is hidden every time the view is redrawn.
		LeftTime.gameObject.SetActiveEx(false);
	}


	/// <summary>
	/// True only when the current tab has at least one finished task; an empty list gives false.
	/// </summary>
	protected bool CanBatchGather
	{
		get { return !(mActivityTaskModels == null || mActivityTaskModels.Count < 1 || CSharpExtensions.FindEx(mActivityTaskModels, m => m.finish) == null); }
	}

    /// <summary>
    /// Sends one request for the current activity and tab ID. If no task is finished, it shows a
    /// message instead of sending.
    /// </summary>
    public void OnBatchClick()
    {
        if (!CanBatchGather)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200108));
            return;
        }
        
        MissionRequest.BatchCompletedTaskAct(mActivityID, mCurTabID, BatchCompletedTaskCallback);
    }

    /// <summary>
    /// Shows the reward list when RewardModel has rewards to show. Otherwise it shows any warning
    /// once and clears it so it does not appear again.
    /// </summary>
    private void BatchCompletedTaskCallback()
    {
        if(RewardModel.NeedShow)
            ViewSequence.I.AddView<BatchRewardListView>(ViewHideType.None);
        else
        {
            if(!string.IsNullOrEmpty(RewardModel.NeedWarning))
            {
                TextChangedView.AddChangedAndShow(RewardModel.NeedWarning);
                RewardModel.NeedWarning = null;
            }
        }
    }

	#region Task Logic
    
    /// <summary>
    /// Handles the reply to a single collect: it asks for the activity's tab list again and queues
    /// the reward view if RewardModel has rewards to show.
    /// </summary>
    public void __Task_CompletedTask()
    {
        MissionRequest.GetTaskTabList(mActivityID, true, null);   //单一获取奖励后刷新
        
        if (RewardModel.NeedShow)
        {
            ViewSequence.I.AddView<BatchRewardListView>(ViewHideType.None);
        }
    }

	public void __Task_TaskTabList()
	{
	    SetTaskInfos();
	}


	#endregion Task Logic

    #region ITableViewDataSource 成员
    
    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return mActivityTaskCellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return null == mActivityTaskModels ? 0 : mActivityTaskModels.Count;
    }

    /// <summary>
    /// The cast assumes every row prefab carries MissionActivityCell, and the index stays below the
    /// count from OnCellCountGet.
    /// </summary>
    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as MissionActivityCell).SetMission(mActivityTaskModels[cell.Index]);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
        
    }
    #endregion

    /// <summary>
    /// Passes the tab IDs and the control so the red dot is set for each tab.
    /// </summary>
    private void UpdateRedTips()
    {
        mRedDotDataModel.SetActivityTaskTabRedDot(mActivityID, TabIDCache, TabControl);
    }
}

/// <summary>
/// One row of the task list: title, description, remaining time, progress, action buttons, reward
/// icons, and the collect and jump clicks.
/// </summary>
public class MissionActivityCell : TableViewCell
{
	public UIText Title;
	public UIText Content;
	public UIText RemainingTimeText;
	public UIText GatherText;
	public VELDEBEXSlider VELDEBEXSlider;
	public GameObject GatherBtn;
	public GameObject JumpBtn;
	public GameObject CompleteState;
    public List<ResourceIcon> ResIconTemplates;

	#region 缓存字段

	/// <summary>
	/// Reward units currently shown, in the same order as the icons, so OnClickResourceIcon can
	/// find a unit by its icon's Index.
	/// </summary>
	private List<CRUnit> mCRUnits = new List<CRUnit>();
    #endregion

    private ActivityTaskModel mTaskModel;

    public override void OnCreate()
    {
        base.OnCreate();

        if (null != ResIconTemplates)
        {
            for (int i = 0, iCount = ResIconTemplates.Count; i < iCount; ++i)
            {
                ResIconTemplates[i].OnCreate();
            }
        }
    }

	/// <summary>
	/// The model is stored before the null checks. A missing model or config skips drawing and
	/// leaves the previous row content on screen.
	/// </summary>
	public void SetMission(ActivityTaskModel model)
	{
		mTaskModel = model;
		if (mTaskModel == null || mTaskModel.Config == null)
		{
			return;
		}

		SetTaskInfo();
		SetTaskRewardInfo();
	}

	
    private void SetTaskInfo()
    {
        //task name
        Title.text = mTaskModel.Config.title;

        //描述
        Content.text = mTaskModel.Config.des;

        //剩余时间
        RemainingTimeText.SetText("#$28ecf4$#" + GameTimeTool.GetMissionTime(mTaskModel.EndTime, mTaskModel.refresh_type));

        // Only the first schedule and total entries are used. Multiplying by 1f forces float
        // division, so 3 of 10 fills 0.3 and shows "3/10".
        VELDEBEXSlider.SetFillAmount(mTaskModel.schedule[0] * 1f / mTaskModel.total[0]);
        VELDEBEXSlider.SetProgressText(mTaskModel.schedule[0] + "/" + mTaskModel.total[0]);

        VELDEBEXSlider.SetActiveEx(!mTaskModel.finish);
        CompleteState.SetActiveEx(mTaskModel.finish);

        //计算是否需要显示暂未开放 领取+前往+暂未开放
        string targetViewName = mTaskModel.Config.Condition.GetViewName();
        // Finished tasks show the collect button. Unfinished tasks show the jump button only when
        // the condition names a target view, and otherwise show neither button.
        if (mTaskModel.finish)
        {
            JumpBtn.gameObject.SetActiveEx(false);
            GatherBtn.gameObject.SetActiveEx(true);
        }
        else if (string.IsNullOrEmpty(targetViewName))
        {
            GatherBtn.SetActiveEx(false);
            JumpBtn.SetActiveEx(false);
        }
        else
        {
            GatherBtn.SetActiveEx(false);
            JumpBtn.SetActiveEx(true);
        }
    }

    private void SetTaskRewardInfo()
    {
        if (null == ResIconTemplates)
        {
            return;
        }
        mCRUnits.Clear();
        // Drops exp rewards and merges duplicates as judged by IsEquals, keeping the first one of
        // each.
        mCRUnits = mTaskModel.Config.Reward.FindAll(cr => cr.type != CRUnit.Type.exp).Distinct(new ListCompare<CRUnit>(IsEquals)).ToList();
        if (null == mCRUnits)
        {
            return;
        }
        // Icons past the reward count are hidden, and rewards past the icon count are not shown.
        // For example, with 3 icons and 2 rewards, icons 0 and 1 are filled and icon 2 is hidden.
        for (int i = 0, iCount = ResIconTemplates.Count; i < iCount; ++i)
        {
            if (i < mCRUnits.Count)
            {
                ResIconTemplates[i].Index = i;
                ResIconTemplates[i].SetActiveEx(true);
                ResIconTemplates[i].SetCrUnit(mCRUnits[i], true, false);
            }
            else
            {
                ResIconTemplates[i].SetActiveEx(false);
            }
        }
    }

    /// <summary>
    /// Two units of the same type are equal, except items, which also need the same id. So two
    /// non-item units of one type merge, but items 5 and 7 stay separate.
    /// </summary>
    private bool IsEquals(CRUnit u1, CRUnit u2)
    {
        if (u1.type == u2.type)
            if (u1.type == CRUnit.Type.item)
                return u1.id == u2.id;
            else return true;
        return false;
    }

    private void OnClickResourceIcon(object data)
    {
        ResourceIcon ri = data as ResourceIcon;
        CommonInfoViewHelper.OpenAssetInfoView(mCRUnits[ri.Index]);
    }

    /// <summary>
    /// Resets RewardModel before the completion request, so the reward state read by the reply
    /// starts empty. An unfinished task falls through to the jump.
    /// </summary>
    public void OnGatherClick()
	{
	    if (mTaskModel == null)
	    {
	        return;
	    }
	    if (mTaskModel.finish)
		{
            RewardModel.ResetData();
			MissionRequest.CompletedTask(mTaskModel.id);
		}
	    else
	    {
	        OnJumpClick();
	    }
	}

    /// <summary>
    /// Jumps only if the task's activity banner config exists and its entry condition passes;
    /// otherwise it shows the condition text. Town-level and building-level targets switch to the
    /// player's own town before the jump target is entered.
    /// </summary>
    public void OnJumpClick()
    {
        if (mTaskModel == null)
        {
            return;
        }
        ActivityBannerConfig abConfig = ActivityBannerConfig.GetByEventId(mTaskModel.Config.activity_son_id);
        if (abConfig == null)
        {
            return;
        }
        if (!abConfig.Condition.CanEnter())
        {
            TextChangedView.AddChangedAndShow(abConfig.Condition.GetConditionDes(","));
            return;
        }

        if (mTaskModel.Config.Condition.Unit != null)
        {
            if (mTaskModel.Config.Condition.Unit.type == ConditionType.TownLv ||
                mTaskModel.Config.Condition.Unit.type == ConditionType.BuildLv)
            {
                TownModel.User.TownType = VELDEBEXTownType.Self;
            }
        }

	    mTaskModel.Config.Jump.Unit.Enter();
    }
}

/// <summary>
/// Row for plain MissionModel data. It has one reward icon and no remaining time, and its jump
/// skips the banner condition check.
/// </summary>
public class MissionIconNew : TableViewCell
{
	public UIText Title;
	public UIText Content;
	public UIText GatherText;
	public VELDEBEXSlider VELDEBEXSlider;
	public GameObject GatherBtn;
	public GameObject JumpBtn;
	public GameObject CompleteState;
    public GameObject ResourceIcon;

    private MissionModel _model;
    private ResourceIcon _resIcon;

    public override void OnCreate()
    {
        base.OnCreate();

        // The ResourceIcon object must carry a ResourceIcon component.
        _resIcon = ResourceIcon.GetComponent<ResourceIcon>();
        _resIcon.OnCreate();
    }

	public void SetMission(MissionModel model)
	{
        _model = model;
        if (_model == null)
        {
            Utils.LogError("MissionModel Is Not Exist");
            return;
        }

        if (_model.Config == null)
        {
            Utils.LogError(string.Format("找不到ID为{0}的TaskConfig",_model.config_id));
            return;
        }

        _resIcon.SetCrUnit(model.Config.Reward.Unit, true, false);
        // The icon's Index is set to the row's index in the table.
        _resIcon.Index = Index;


		//task name
		Title.text = _model.Config.title;

		//描述
		Content.text = _model.Config.des;

		// The cast forces float division, so 3 of 4 fills 0.75.
		VELDEBEXSlider.SetFillAmount(model.schedule[0] / (float)model.total[0]);
		VELDEBEXSlider.SetProgressText(model.schedule[0] + "/" + model.total[0]);

        VELDEBEXSlider.gameObject.SetActiveEx(!model.finish);
        CompleteState.gameObject.SetActiveEx(model.finish);

        //计算是否需要显示暂未开放 领取+前往+暂未开放
	    string targetViewName = model.Config.Condition.GetViewName();
		// Button rules are the same as in MissionActivityCell: collect when finished, jump when a
		// target view exists, otherwise neither.
		if (model.finish)
		{
            JumpBtn.gameObject.SetActiveEx(false);
			GatherBtn.gameObject.SetActiveEx(true);
		}
        else if (string.IsNullOrEmpty(targetViewName))
		{
			GatherBtn.SetActiveEx(false);
			JumpBtn.SetActiveEx(false);
        }
		else
		{
			GatherBtn.SetActiveEx(false);
			JumpBtn.SetActiveEx(true);
		}
    }

	public void OnGatherClick()
	{
        if (_model == null)
        {
            return;
        }
	    if (_model.finish)
	    {
	        RewardModel.ResetData();
	        MissionRequest.CompletedTask(_model.id);
	    }
	    else
	    {
	        OnJumpClick();
	    }
	}

    public void OnJumpClick()
    {
        if (_model == null)
        {
            return;
        }
        // Town-level and building-level targets switch to the player's own town before the jump.
        if (_model.Config.Condition.Unit != null && (_model.Config.Condition.Unit.type == ConditionType.TownLv ||
                                                    _model.Config.Condition.Unit.type == ConditionType.BuildLv))
            TownModel.User.TownType = VELDEBEXTownType.Self;

        _model.Config.Jump.Unit.Enter();
    }
}
