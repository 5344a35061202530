/*
 * Grid page listing the reward units a batch action would yield. The owning view hands it the list
 * through SetModels and reloads it through RefreshUI, and each cell is a fixed 400 by 30 GetIcon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrumpBatchGetPage : ViewController, ITableViewDataSource
{
	public GridListController Gird;

	/// <summary>
	/// Starts empty, so the grid counts zero cells before SetModels runs.
	/// </summary>
	private List<CRUnit> _models = new List<CRUnit>();

	public override ViewQueue MyViewQueue
	{
		get
		{
			return ViewQueue.ViewPage;
		}
	}

	public override AidViewType MyAidType
	{
		get
		{
			return AidViewType.None;
		}
	}

	public override void RefreshUI()
	{
		base.RefreshUI();
		this.Gird.Reload();
	}

	public void SetModels(List<CRUnit> models)
	{
		this._models = models;
	}

	public void OnCellClick(TableViewController table, TableViewCell cell)
	{
	}

	public int OnCellCountGet(TableViewController table)
	{
		return this._models.Count;
	}

	public void OnCellLongTouch(TableViewController table, TableViewCell cell)
	{
	}

	public Vector2 OnCellSizeGet(TableViewController table, int index)
	{
		return new Vector2(400f, 30f);
	}

	public void OnCellUpdate(TableViewController table, TableViewCell cell)
	{
		(cell as GetIcon).SetModel(this._models[cell.Index]);
	}
}
