/*
 * Horizontal list of emote groups from which the player picks the group the emote grid shows. Each
 * RefreshUI reads the list again from EmoteGroupModel.GetGroupList. Clicking an open group stores
 * it in the static EmoteGroupModel.selectGroup and sends ChooseGroup upwards; clicking a closed
 * group only shows a text built from its item name.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmoteGroupPage : ViewController , ITableViewDataSource
{
	public HListController	Group;

	List<EmoteGroupModel>	_configs;

	public override ViewQueue		MyViewQueue	{ get { return ViewQueue.ViewPage;  } }
	public override AidViewType		MyAidType	{ get { return AidViewType.None; } }

	public void OnCellClick(TableViewController table , TableViewCell cell)
	{
		EmoteGroupModel model = _configs[cell.Index];
		if(!model.isOpen)
		{
			TextChangedView.AddChangedAndShow(TextConfig.Tr(88, model.config.item_name));
		}
		else
		{
			(cell as EmoteGroupIcon).SetSelectState(true);
			EmoteGroupModel.selectGroup = model;
			SendMessageUpwards("ChooseGroup");
		}
	}

	public int OnCellCountGet(TableViewController table)
	{
		// The list is only filled by ResetDate, so RefreshUI must have run before the table asks
		// for a count.
		return _configs.Count;
	}

	public void OnCellLongTouch(TableViewController table , TableViewCell cell)
	{

	}

	public Vector2 OnCellSizeGet(TableViewController table , int index)
	{
		return EmoteGroupIcon.CellSize;
	}

	public void OnCellUpdate(TableViewController table , TableViewCell cell)
	{
		(cell as EmoteGroupIcon).SetConfig(_configs[cell.Index]);
	}

	


	public override void RefreshUI()
	{
		base.RefreshUI();
		Group.GetScrollRect().content.anchoredPosition = Vector2.zero;

		ResetDate();
		
		Group.Reload();
	}

	public void ResetDate()
	{
		_configs = EmoteGroupModel.GetGroupList();
	}
	
}
