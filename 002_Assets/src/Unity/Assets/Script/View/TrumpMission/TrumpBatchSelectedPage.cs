/*
 * Grid page listing the trumps chosen for a batch action as scaled TrumpIconNew cells. The owning
 * view passes the list in through SetModelsForSelected, and clicking a cell only logs a warning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrumpBatchSelectedPage : ViewController, ITableViewDataSource
{
	public GridListController Grid;

	/// <summary>
	/// Starts null, so SetModelsForSelected must run before the grid reloads and asks for the cell
	/// count.
	/// </summary>
	private List<TrumpModel> _models;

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
		this.Grid.Reload();
	}

	public void SetModelsForSelected(List<TrumpModel> models)
	{
		this._models = models;
	}

	public void OnCellClick(TableViewController table, TableViewCell cell)
	{
		Utils.LogWarning("功能已删除");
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
		return new Vector2(117f, 112f);
	}

	public void OnCellUpdate(TableViewController table, TableViewCell cell)
	{
		// Icons are shrunk to three quarters size inside the 117 by 112 cells.
		cell.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		(cell as TrumpIconNew).SetModel(this._models[cell.Index], TrumpSortType.Evo, TrumpChooseFrom.None);
	}
}
