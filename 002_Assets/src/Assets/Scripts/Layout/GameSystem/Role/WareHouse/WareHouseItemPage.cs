/*
 * Warehouse page that lists the player's items of one category in a table. A tab click sets
 * CurrentType from the tab index and calls RefreshUI. RefreshUI filters ItemModel by item_type,
 * sorts the result and reloads the table, and Count caches the list size for the table.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class WareHouseItemPage : ViewController, ITableViewDataSource
{
	public TableViewController  Table;
	int Count = 0;

	ItemModelType CurrentType;

	List<ItemModel> _currentItems;
	
	public override ViewQueue		MyViewQueue	{ get { return ViewQueue.ViewPage;  } }
	public override AidViewType		MyAidType	{ get { return AidViewType.None; } }

	public override void RefreshUI()
	{
		base.RefreshUI();
		ResetData();
		Table.Reload();
	}

	public void ResetData()
	{
		// Each category matches one item_type. Others, and any type with no case, takes every item
		// except types 1 and 15.
		_currentItems = ItemModel.ListWith(o=> {
			switch (CurrentType)
			{
				case ItemModelType.Cost:
					return o.Config.item_type == 2;
				case ItemModelType.Evo:
					return o.Config.item_type == 3;
				case ItemModelType.Weapon:
					return o.Config.item_type == 8;
                case ItemModelType.Food:
                    return o.Config.item_type == 7;
                case ItemModelType.Others:
                default:
                    return o.Config.item_type != 1 && o.Config.item_type != 15;
			}
		});

		_currentItems.Sort(SortItemModel);

		if (_currentItems == null)
			Count = 0;
		else
			Count = _currentItems.Count;
	}

	public int SortItemModel(ItemModel a , ItemModel b)
	{
		// Items are ordered by higher rarity first, then by higher config_id; for example, rarity
		// 4 comes before rarity 3.
		if (a.Config.rarity != b.Config.rarity)
			return b.Config.rarity - a.Config.rarity;

		return b.config_id - a.config_id;
	}

	public void OnClickTypeTag(int index, GameObject go)
	{
		// The tab index is shifted by one, so tab 0 selects the enum value 1.
		CurrentType = (ItemModelType)(index + 1);
		RefreshUI();
	}

	public void OnClickItem(GameObject go, int index)
	{
		_currentItems[index].OpenInfoView();
	}

	#region ITableViewDataSource implementation

	public Vector2 OnCellSizeGet(TableViewController table, int index)
	{
		return new Vector2(145f , 148f);
	}

	public int OnCellCountGet(TableViewController table)
	{
		return Count;
	}

	public void OnCellUpdate(TableViewController table, TableViewCell cell)
	{
		ItemModel model = _currentItems[cell.Index];
		ItemIcon icon = cell as ItemIcon;
		icon.SetHouseModel(model);
	}

	public void OnCellClick(TableViewController table, TableViewCell cell)
	{
		OpenItemInfoView(_currentItems[cell.Index]);
	}

	/// <summary>
	/// A long touch does the same as a click and opens the item's info view.
	/// </summary>
	public void OnCellLongTouch(TableViewController table, TableViewCell cell)
	{
		OpenItemInfoView(_currentItems[cell.Index]);
	}
    
	void OpenItemInfoView(ItemModel model)
	{
		model.OpenInfoView();
	}
	#endregion
}
