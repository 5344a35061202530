/*
 * Shows the player's trump models in a grid, with a sort key and direction the player picks and
 * LocalData keeps between sessions. Batch sell and decompose modes are held in TrumpModel's static
 * state. Each RefreshUI reads that state to decide which buttons show and whether a cell tap
 * selects the model or opens its info view. RefreshUI is the central step: it rebuilds and sorts
 * _models, reloads the grid and updates the labels. The selection in ChooseModels survives
 * refreshes while a batch mode is on and is cleared once neither mode is active.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class WareHouseTrumpPage : ViewController, ITableViewDataSource
{
	public GridListController GridListView;

	public UIText SortText;

	public GameObject Sell;

	public GameObject Broken;

	public GameObject Ok;

	public GameObject Cancel;

	public GameObject BatchChooseBtn;

	public UIText SelectCount;

	public UIText LimitCount;

	private TrumpSortType _sortType;

	private List<TrumpModel> _models = new List<TrumpModel>();

	/// <summary>
	/// Sort direction sign: a value of 0 or less maps to UpDown index 1, a positive value to index
	/// 0.
	/// </summary>
	private int _increase = 1;

	private List<TrumpModel> ChooseModels = new List<TrumpModel>();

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

	protected override void Awake()
	{
		base.Awake();
		int @int = LocalData.GetInt(LocalDataType.WareHouseTrumpSortType, 0);
		this._sortType = (TrumpSortType)@int;
		// Defaults to -1, not the field's 1, when nothing is stored yet.
		this._increase = LocalData.GetInt(LocalDataType.WareHouseTrumpIncrease, -1);
		TrumpModel.ResetBatchProperty(); // 打开时不在批量状态, 筛选为全部
	}

	public void Sort()
	{
		// Converts the sign to the UpDown index SortView expects. For example, -1 gives 1, and
		// confirming with down=1 gives -1 again in SortConfirm, so the direction round-trips.
		int num = (this._increase <= 0) ? 1 : 0;
		ViewController.Navigation.OpenViewAsync<SortView>(false, delegate(object ret)
		{
			(ret as SortView).SetViewInfo(SortType.Trump, (int)this._sortType, num, new UnityAction<int, int>(this.SortConfirm), SortType.UpDown);
		});
	}

	public void SortConfirm(int sortType, int down)
	{
		this._sortType = (TrumpSortType)sortType;
		this._increase = ((down <= 0) ? 1 : -1);
		LocalData.SetInt(LocalDataType.WareHouseTrumpSortType, sortType);
		LocalData.SetInt(LocalDataType.WareHouseTrumpIncrease, this._increase);
		this.RefreshUI();
	}

	/// <summary>
	/// ResetData must run before Reload, because the cell count and cell updates index into
	/// _models. UpdateBtnVisible runs after it so the selected count uses the new list size.
	/// </summary>
	public override void RefreshUI()
	{
		base.RefreshUI();
		this.ResetData();
		this.GridListView.Reload();
		this.SortText.text = SortstringConfig.GetString(SortType.Trump, (int)this._sortType) + SortstringConfig.GetString(SortType.UpDown, (this._increase <= 0) ? 1 : 0);
		this.UpdateBtnVisible();
		// Shows the listed count against the player's maximum, for example 37/200.
		this.LimitCount.text = this._models.Count + "/" + PlayerModel.trump_max;
	}

	private void ResetData()
	{
		// Keeps the selection while a batch mode is active, so a re-sort does not lose chosen
		// cells.
		if (!TrumpModel.GetBatchSellState() && !TrumpModel.GetBatchDecomposeState())
		{
			this.ChooseModels.Clear();
		}
		this._models = TrumpModel.GetBatchModels();
		TrumpModel.SortWith(this._sortType, this._increase, this._models);
	}

	public void OnClickBatchSell()
	{
		TrumpModel.SetBatchSellState();
		this.RefreshUI();
	}

	public void OnClickBatchBroken()
	{
		TrumpModel.SetBatchDecomposeState();
		this.RefreshUI();
	}

	public void OnOkClick()
	{
		// Decompose is checked before sell, so it wins if both flags were ever set. An empty
		// selection shows a message instead of opening the batch view.
		if (TrumpModel.GetBatchDecomposeState())
		{
			if (this.ChooseModels.Count > 0)
			{
				// Passes the ChooseModels list itself, not a snapshot.
				ViewController.Navigation.OpenViewAsync<TrumpBatchView>(false, delegate(object ret)
				{
					(ret as TrumpBatchView).SetModelsForBatch(this.ChooseModels, TrumpBatchType.Broken);
				});
			}
			else
			{
				TextChangedView.AddChangedAndShow(TextConfig.Tr(10200006));
			}
		}
		else if (TrumpModel.GetBatchSellState())
		{
			if (this.ChooseModels.Count > 0)
			{
				ViewController.Navigation.OpenViewAsync<TrumpBatchView>(false, delegate(object ret)
				{
					TrumpBatchView trumpBatchView = ret as TrumpBatchView;
					trumpBatchView.SetModelsForBatch(this.ChooseModels, TrumpBatchType.Sell);
				});
			}
			else
			{
				TextChangedView.AddChangedAndShow(TextConfig.Tr(10200005));
			}
		}
		else
		{
			TextChangedView.AddChangedAndShow("#$1d19e464$#");
		}
	}

	public void OnCancelClick()
	{
		TrumpModel.ResetBatchProperty();
		this.RefreshUI();
	}

	private void UpdateBtnVisible()
	{
		if (TrumpModel.GetBatchSellState() || TrumpModel.GetBatchDecomposeState())
		{
			UnityEngineExtensions.SetActiveEx(this.Ok, true);
			UnityEngineExtensions.SetActiveEx(this.Cancel, true);
			UnityEngineExtensions.SetActiveEx(this.BatchChooseBtn, true);
			UnityEngineExtensions.SetActiveEx(this.Sell, false);
			UnityEngineExtensions.SetActiveEx(this.Broken, false);
			UnityEngineExtensions.SetActiveEx(this.SelectCount.gameObject, true);
			this.UpdateSelectCount();
		}
		else
		{
			UnityEngineExtensions.SetActiveEx(this.Ok, false);
			UnityEngineExtensions.SetActiveEx(this.Cancel, false);
			UnityEngineExtensions.SetActiveEx(this.BatchChooseBtn, false);
			UnityEngineExtensions.SetActiveEx(this.Sell, true);
			UnityEngineExtensions.SetActiveEx(this.Broken, true);
			UnityEngineExtensions.SetActiveEx(this.SelectCount.gameObject, false);
		}
	}

	/// <summary>
	/// cell.Index is a position in _models, so the grid must have been reloaded from the current
	/// list. In a batch mode, a tap toggles membership in ChooseModels. Models whose DeleteEnabled
	/// check fails (argument 0 for decompose, 1 for sell) ignore the tap.
	/// </summary>
	public void OnCellClick(TableViewController table, TableViewCell cell)
	{
		TrumpModel trumpModel = this._models[cell.Index];
		if (TrumpModel.GetBatchDecomposeState())
		{
			if (!trumpModel.DeleteEnabled(0))
			{
				return;
			}
			TrumpIconNew trumpIconNew = cell as TrumpIconNew;
			int num = this.ChooseModels.IndexOf(trumpModel);
			if (num < 0)
			{
				trumpIconNew.SetSelectState(true, true);
				this.ChooseModels.Add(trumpModel);
			}
			else
			{
				trumpIconNew.SetSelectState(false, true);
				this.ChooseModels.RemoveAt(num);
			}
			this.UpdateSelectCount();
		}
		else if (TrumpModel.GetBatchSellState())
		{
			if (!trumpModel.DeleteEnabled(1))
			{
				return;
			}
			TrumpIconNew trumpIconNew = cell as TrumpIconNew;
			int num = this.ChooseModels.IndexOf(trumpModel);
			if (num < 0)
			{
				trumpIconNew.SetSelectState(true, true);
				this.ChooseModels.Add(trumpModel);
			}
			else
			{
				trumpIconNew.SetSelectState(false, true);
				this.ChooseModels.RemoveAt(num);
			}
			this.UpdateSelectCount();
		}
		else
		{
			// Outside batch mode, the model id is read only when the info view is ready.
			ViewController.Navigation.OpenViewAsync<TrumpInfoView>(true, delegate(object ret)
			{
				TrumpInfoView trumpInfoView = ret as TrumpInfoView;
				trumpInfoView.SetModel(this._models[cell.Index].id, null);
			});
		}
	}

	/// <summary>
	/// Leaves batch mode and redraws. Because ResetData then sees no batch state, ChooseModels is
	/// also cleared.
	/// </summary>
	private void __Trump_Sell()
	{
		TrumpModel.ResetBatchProperty();
		this.RefreshUI();
	}

	private void __Trump_Decompose()
	{
		TrumpModel.ResetBatchProperty();
		this.RefreshUI();
	}

	public int OnCellCountGet(TableViewController table)
	{
		return this._models.Count;
	}

	public void OnCellLongTouch(TableViewController table, TableViewCell cell)
	{
		ViewController.Navigation.OpenViewAsync<TrumpInfoView>(true, delegate(object ret)
		{
			TrumpInfoView trumpInfoView = ret as TrumpInfoView;
			trumpInfoView.SetModel(this._models[cell.Index].id, null);
		});
	}

	public Vector2 OnCellSizeGet(TableViewController table, int index)
	{
		// Every cell has a fixed 148×148 size.
		return new Vector2(148f, 148f);
	}

	public void OnCellUpdate(TableViewController table, TableViewCell cell)
	{
		TrumpIconNew trumpIconNew = cell as TrumpIconNew;
		TrumpModel trumpModel = this._models[cell.Index];
		trumpIconNew.SetModelInStrengthen(trumpModel, this._sortType);
		// Redraws the selection mark from ChooseModels, so recycled cells show the right state.
		trumpIconNew.SetSelectState(this.ChooseModels.Contains(trumpModel), false);
	}

	private void UpdateSelectCount()
	{
		// Shows the number chosen over the number listed, for example 3/20.
		this.SelectCount.text = this.ChooseModels.Count + "/" + this._models.Count;
	}

	public void BatchChoose()
	{
		ViewController.Navigation.OpenViewAsync<MultiSortView>(false, delegate(object ret)
		{
			MultiSortView multiSortView = ret as MultiSortView;
			// Opens with the current element and rarity filters preselected and reports back
			// through OnConfirmType.
			multiSortView.SetViewInfo(SortType.MultiElement, TrumpModel.BatchElements, TrumpModel.BatchRarities, new MultiChooseConfirm(this.OnConfirmType), SortType.MailRarity);
		});
	}

	/// <summary>
	/// Stores the new filters and then selects every model they yield except locked ones, team
	/// members and the helper trump.
	/// </summary>
	public void OnConfirmType(List<int> type1, List<int> type2)
	{
		this.ChooseModels.Clear();
		TrumpModel.BatchElements = type1;
		TrumpModel.BatchRarities = type2;
		this.ChooseModels = TrumpModel.GetBatchModels();
		int num = this.ChooseModels.Count;
		// Walks backwards so RemoveAt does not shift entries not yet visited. For example, with
		// five models and index 3 locked, i=4 is kept and i=3 is removed, while indices 2 to 0 are
		// still in place.
		for (int i = num - 1; i >= 0; i--)
		{
			TrumpModel trumpModel = this.ChooseModels[i];
			if (trumpModel.is_lock)
			{
				this.ChooseModels.RemoveAt(i);
			}
			else if (TeamModel.TrumpInTeam(trumpModel))
			{
				this.ChooseModels.RemoveAt(i);
			}
			else if (PlayerModel.IsHelperTrump(trumpModel))
			{
				this.ChooseModels.RemoveAt(i);
			}
		}
		this.RefreshUI();
	}
}
