/*
 * Shows one of three friend lists in a table and rebuilds it from FriendDataModel when the page
 * changes, when RefreshUI runs, or when any of the methods named after a friend route is called.
 * SetFriendInfos copies the chosen dictionary's values into mFriendModels, sorts them and reloads
 * the table. The ITableViewDataSource methods then read that list by cell index, so it must be
 * rebuilt before Reload. Clicking a row requests that user's info.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 好友界面：关注、粉丝、黑名单三页
/// </summary>
public class FriendView : ViewController, ITableViewDataSource
{
	public VListController Table;
	public UIText EmptyText;

	protected FriendDataModel mFriendDataModel;

	private FriendViewPage mPage = FriendViewPage.Concerned;
	private List<FriendModel> mFriendModels = new List<FriendModel>();

	protected override void Awake()
	{
		base.Awake();
		mFriendDataModel = ModelMgr.GetInstance().GetModel<FriendDataModel>();
	}

	public override void RefreshUI()
	{
		SetFriendInfos();
	}

	public void __Friend_FollowList()
	{
		SetFriendInfos();
	}

	public void __Friend_FansList()
	{
		SetFriendInfos();
	}

	public void __Friend_BlackList()
	{
		SetFriendInfos();
	}

	public void __Friend_Follow()
	{
		SetFriendInfos();
	}

	public void __Friend_ForceFollow()
	{
		SetFriendInfos();
	}

	public void __Friend_UnFollow()
	{
		SetFriendInfos();
	}

	public void __Friend_Black()
	{
		SetFriendInfos();
	}

	public void __Friend_UnBlack()
	{
		SetFriendInfos();
	}

	public void OnClickConcerned()
	{
		SwitchPage(FriendViewPage.Concerned);
	}

	public void OnClickFans()
	{
		SwitchPage(FriendViewPage.Fans);
	}

	public void OnClickBlack()
	{
		SwitchPage(FriendViewPage.Black);
	}

	public void OnClickSearch()
	{
		Navigation.OpenViewAsync<FriendFindView>(false);
	}

	private void SwitchPage(FriendViewPage page)
	{
		mPage = page;
		SetFriendInfos();
	}

	protected void SetFriendInfos()
	{
		mFriendModels.Clear();
		// Fans and Black each pick their own dictionary; Concerned and any other page, LookFor
		// included, show Follows.
		Dictionary<long, FriendModel> models = mPage == FriendViewPage.Fans ? mFriendDataModel.Fans :
			mPage == FriendViewPage.Black ? mFriendDataModel.Blacks : mFriendDataModel.Follows;
		mFriendModels.AddRange(models.Values);
		mFriendModels.Sort(FriendModel.Sort);

		EmptyText.gameObject.SetActiveEx(mFriendModels.Count == 0);
		Table.Reload();
	}

	#region ITableViewDataSource
	public Vector2 OnCellSizeGet(TableViewController table, int index)
	{
		return FriendListCell.CellSize;
	}

	public int OnCellCountGet(TableViewController table)
	{
		return mFriendModels.Count;
	}

	public void OnCellUpdate(TableViewController table, TableViewCell cell)
	{
		(cell as FriendListCell).SetModel(mFriendModels[cell.Index], mPage, false);
	}

	public void OnCellClick(TableViewController table, TableViewCell cell)
	{
		// No callback is passed, so GetFriendInfo opens FriendInfoView once the info arrives.
		FriendRequest.GetFriendInfo(mFriendModels[cell.Index].user_id);
	}

	public void OnCellLongTouch(TableViewController table, TableViewCell cell)
	{
	}
	#endregion
}
