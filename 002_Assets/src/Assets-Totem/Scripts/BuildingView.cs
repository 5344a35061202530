/*
 * Tabbed dialog that lists buildings by type group in a table view. Each tab change rebuilds
 * mDatas through BuildingModel.UpdateList and sorts it. JumpTab records which tab a building id
 * belongs to, and the next RefreshUI clicks that tab header once.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingView : ViewController , ITableViewDataSource
{

	public UIText TipText;
	public TabHeader Tab;
	public TableViewController Grid;

	protected int mTabIndex;
	/// <summary>
	/// A value of -1 means there is no pending jump.
	/// </summary>
	protected int mJumpTabIndex = -1;

	private bool mIsInit = false;

	protected List<BuildingCellData> mDatas = new List<BuildingCellData>();

	public override AidViewType MyAidType
	{
		get { return AidViewType.None; }
	}

	public override ViewQueue MyViewQueue
	{
		get { return ViewQueue.DialogView; }
	}

	void Start()
	{
		mIsInit = false;
	}

	public override void RefreshUI()
	{
		base.RefreshUI();

		if(!mIsInit)
		{
			// With no pending jump, RefreshUI returns and leaves mIsInit false, so a later JumpTab
			// can still apply.
			if(mJumpTabIndex < 0)
			{
				return;
			}
			Tab.OnHeadClick(mJumpTabIndex);
			mJumpTabIndex = -1;
			mIsInit = true;
		}

	}

	public void SetBuildingDatas()
	{
		ResetData ();
		// The empty-list tip is shown only when no building matched the tab.
		TipText.SetActiveEx(mDatas.Count <= 0);
		TipText.SetText(TextConfig.Tr(10300026));
		Grid.Reload();
	}

	void ResetData()
	{
		mDatas.Clear ();
		BuildingModel.RefreshLvDatas ();

		// Tab 0 merges Function, WareHouse and MergeMat. Tabs 1 and 2 hold Resource and Addition,
		// and any other index shows Decoration.
		if (mTabIndex == 0) 
		{
			BuildingModel.UpdateList(mDatas, BuildingType.Function);
			BuildingModel.UpdateList(mDatas, BuildingType.WareHouse);
            BuildingModel.UpdateList(mDatas, BuildingType.MergeMat);
		}
		else if (mTabIndex == 1)
		{
			BuildingModel.UpdateList(mDatas, BuildingType.Resource);
		}
		else if (mTabIndex == 2) 
		{
			BuildingModel.UpdateList(mDatas, BuildingType.Addition);
		}
		else  
		{
			BuildingModel.UpdateList(mDatas, BuildingType.Decoration);
		}

		//按条件排序
		mDatas.Sort (SortComparer);
	}

	public void OnTabChanged (int idx, GameObject obj)
	{
		mIsInit = true;
		mTabIndex = idx;
		Grid.MoveToTop();
		SetBuildingDatas ();
	}

	public void JumpTab (int buildid)
	{
		var config = ConfigModel<BuildingConfig>.Get (buildid);
		if (config == null)
		{
			return;
		}

		// An unknown id keeps the old pending tab. Decoration or any unlisted type clears it to
		// -1, so no tab is clicked.
		mJumpTabIndex = -1;

		switch (config.BuildType)
		{
			case BuildingType.Function:
			case BuildingType.WareHouse:
            case BuildingType.MergeMat:
				mJumpTabIndex = 0;
				break;
			case BuildingType.Resource:
				mJumpTabIndex = 1;
				break;
			case BuildingType.Addition:
				mJumpTabIndex = 2;
				break;
		}
	}


	/// <summary>
	/// Entries with buildState true come first, then higher build_id within each group. For
	/// example, ids 105 and 102 give 102-105 = -3, so 105 comes first.
	/// </summary>
	int SortComparer (BuildingCellData a, BuildingCellData b)
	{
        if (a.buildState == b.buildState)
        {
            return b.Config.build_id - a.Config.build_id;
        }
        return a.buildState ? -1 : 1;
    }

	public Vector2 OnCellSizeGet (TableViewController table, int index)
	{
		return new Vector2(770f, 190f);
	}

	public int OnCellCountGet (TableViewController table)
	{
		return mDatas.Count;
	}

	public void OnCellUpdate (TableViewController table, TableViewCell cell)
	{
		var bcell = cell as BuildingListCell;
		bcell.SetData (mDatas[bcell.Index]);
	}

	public void OnCellClick (TableViewController table, TableViewCell cell)
	{

	}

	public void OnCellLongTouch (TableViewController table, TableViewCell cell)
	{

	}

}
