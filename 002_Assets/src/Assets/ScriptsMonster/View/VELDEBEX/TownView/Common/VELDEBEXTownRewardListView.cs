/*
 * Dialog that lists rewards in a table. The SetModel overloads load one reward or a whole list
 * into a private list and reload the grid. The ITableViewDataSource callbacks read that list by
 * cell index to size, count, fill and click cells. Clicking a cell opens the asset info view for
 * that reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VELDEBEXTownRewardListView : ViewController, ITableViewDataSource
{
	public TableViewController Grid;
	public RectTransform AniTrans;
	public UIText Title;
	public UIText DesText;
	private List<RewardModel> _models = new List<RewardModel>();
	public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }// 界面类型排队
	public override AidViewType MyAidType { get { return AidViewType.None; } }// 增益主界面类型

	public void SetModel(List<RewardModel> rewards)
	{
		// Copies the items into the view's own list, so later changes to the caller's list don't
		// appear until SetModel runs again.
		_models.Clear();
		_models.AddRange(rewards);
		Grid.Reload();
	}

	public void SetModel(RewardModel reward)
	{
		_models.Clear();
		_models.Add(reward);
		Grid.Reload();
	}

	public Vector2 OnCellSizeGet(TableViewController table, int index)
	{
		// Every cell has the same fixed size of 290 by 128.
		return new Vector2(290f, 128f);
	}

	public int OnCellCountGet(TableViewController table)
	{
		return _models.Count;
	}

	/// <summary>
	/// Cells are filled by index, so every change to _models is followed by Grid.Reload to keep the
	/// count in step.
	/// </summary>
	public void OnCellUpdate(TableViewController table, TableViewCell cell)
	{
		(cell as VELDEBEXRewardItem).SetReward(_models[cell.Index]);
	}

	public void OnCellClick(TableViewController table, TableViewCell cell)
	{
		CommonInfoViewHelper.OpenAssetInfoView(_models[cell.Index]);
	}

	public void OnCellLongTouch(TableViewController table, TableViewCell cell)
	{

	}

	public void SetTitle(string title)
	{
		Title.text = title;
	}

	public void SetDes(string title)
	{
		DesText.text = title;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
