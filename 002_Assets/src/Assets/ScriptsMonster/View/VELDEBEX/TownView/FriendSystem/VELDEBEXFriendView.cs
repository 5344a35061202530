/*
 * Side panel listing the friends the player follows. Start requests the friend list. RefreshUI and
 * the double-underscore handlers rebuild a sorted list from FriendDataModel.Follows and scroll to
 * the town being visited when it isn't the player's own. They then show the empty-state text when
 * the list is empty and reload the table. Clicking a cell jumps to that friend's town through
 * VELDEBEXTownHelper. The more button slides the panel between x 0 and x -300.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class VELDEBEXFriendView : ViewController, ITableViewDataSource
{
	public VListController Table;
	public VELDEBEXButton VELDEBEXMoreButton;
	public UIText VELDEBEXText;

	protected FriendDataModel mFriendDataModel;

	private List<FriendModel> mFriendModels = new List<FriendModel>();
	private FriendModel mFriendModel;
	/// <summary>
	/// When true, the next click moves the panel to -300; when false, it moves back to 0. The flag
	/// flips at the click, not when the tween ends.
	/// </summary>
	private bool isextended = true;

	public override AidViewType MyAidType { get { return AidViewType.None; } }// 增益主界面类型
	public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }

	protected override void Awake()
	{
		base.Awake();
		mFriendDataModel = ModelMgr.GetInstance().GetModel<FriendDataModel>();
	}

	void Start()
	{
		FriendRequest.GetVELDEBEXFriendList();
	}

	public override void RefreshUI()
	{
		SetFriendInfos();
	}

	void __Friend_Follow()
	{
		SetFriendInfos();
	}

	public void __Friend_FollowList()
	{
		SetFriendInfos();
	}
	protected void SetFriendInfos()
	{
		SetModels();
		// Only runs while visiting another player's town whose uid is set. FindIndex gives -1 when
		// that player isn't followed, and the value goes to MoveToIndex unchanged.
		if (PlayerModel.user_id != TownModel.User.uid && TownModel.User.uid != 0)
		{
			int index = mFriendModels.FindIndex(p => { return p.user_id == TownModel.User.uid; });
			Table.MoveToIndex(index);
		}

		(VELDEBEXText as Component).SetActiveEx(mFriendModels.Count == 0);
		Table.Reload();
	}
	private void SetModels()
	{
		mFriendModels.Clear();
		foreach (var kv in mFriendDataModel.Follows)
		{
			mFriendModels.Add(kv.Value);
		}
		// Sorting with FriendModel.Sort makes the order independent of how the Follows dictionary
		// enumerates.
		mFriendModels.Sort(FriendModel.Sort);
	}

	public void OnClickSearch()
	{
		Navigation.OpenViewAsync<FriendFindView>(false);
	}
	public void OnClickMoreInfo()
	{
		float xValue = 0;
		if (isextended)
		{
			xValue = -300;
		}
		// Each slide that completes rotates the more button by 180 degrees, so the button turns
		// over with the panel.
		this.transform.DOLocalMoveX(xValue, 0.2f).onComplete += MoveOver;
		isextended = !isextended;
    }
	public void MoveOver()
	{
		VELDEBEXMoreButton.transform.Rotate(Vector3.back * 180);
	}
	#region ITableViewDataSource
	// 获取每个 cell 的大小
	public Vector2 OnCellSizeGet(TableViewController table, int index)
	{
		// Inside a friend's town the cells use the small size; otherwise they use the big one.
		return TownModel.User.IsFriendTown ? VELDEBEXFriendItem.SmallCellSize : VELDEBEXFriendItem.BigCellSize;
	}

	public int OnCellCountGet(TableViewController table)
	{
		return mFriendModels.Count;
	}

	public void OnCellUpdate(TableViewController table, TableViewCell cell)
	{
		this.mFriendModel = mFriendModels[cell.Index];
		(cell as VELDEBEXFriendItem).SetModel(this.mFriendModel);

		// SetModel clears the selection first, so even with reused cells only the cell for the
		// visited town stays highlighted.
		if (TownModel.User.uid == this.mFriendModel.user_id)
		{
			(cell as VELDEBEXFriendItem).SetSelected(true);
		}
	}

	public void OnCellClick(TableViewController table, TableViewCell cell)
	{
		this.mFriendModel = mFriendModels[cell.Index];
		if (this.mFriendModel == null) return;

		TownNavigationState state = TownNavigationState.None;
		// From the player's own town the state is TownToFriendTown. From a friend's town the
		// current navigation state is reused, so JumpToTown sees no state change and does not
		// cache the buildings again.
		if (!TownModel.User.IsFriendTown)
		{
			state = TownNavigationState.TownToFriendTown;
		}
		else
		{
			state = VELDEBEXTownHelper.NavigationState;
		}
		VELDEBEXTownHelper.JumpToTown(this.mFriendModel.user_id, this.mFriendModel.nickname, this.mFriendModel.Relation, state);
	}

	public void OnCellLongTouch(TableViewController table, TableViewCell cell)
	{

	}

	#endregion
}
