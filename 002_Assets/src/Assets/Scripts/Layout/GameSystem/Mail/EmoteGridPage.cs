/*
 * Grid of emotes from the currently selected emote group, serving as the GridListController's data
 * source. RefreshUI scrolls back to the start, reloads the list from EmoteGroupModel.selectGroup
 * and rebuilds the grid. A cell click records the picked emote and sends ShowChooseEmote up the
 * hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmoteGridPage : ViewController , ITableViewDataSource
{
	public GridListController	Grid;

	List<EmoteConfig>	_configs;

	public EmoteIcon	currentIcon;

	public override ViewQueue		MyViewQueue	{ get { return ViewQueue.ViewPage;  } }
	public override AidViewType		MyAidType	{ get { return AidViewType.None; } }

	public void OnCellClick(TableViewController table , TableViewCell cell)
	{
		EmoteConfig config = _configs[cell.Index];

		// Clicking the emote that is already selected does nothing, so ShowChooseEmote is not sent
		// a second time.
		if(config.id == EmoteGroupModel.SelectEmote.id)
			return;

		EmoteGroupModel.SetSelectEmote(config);
		(cell as EmoteIcon).SetSelected(true);

		SendMessageUpwards("ShowChooseEmote");
	}

	public int OnCellCountGet(TableViewController table)
	{
		// The count can be asked for before RefreshUI has filled the list, so the list is loaded
		// here on first use.
		if (_configs == null)
			ResetData();

		return _configs.Count;
	}

	public void OnCellLongTouch(TableViewController table , TableViewCell cell)
	{

	}

	public Vector2 OnCellSizeGet(TableViewController table , int index)
	{
		return EmoteIcon.CellSize;
	}

	public void OnCellUpdate(TableViewController table , TableViewCell cell)
	{
		(cell as EmoteIcon).SetConfigInGroup(_configs[cell.Index]);
	}

	


	public override void RefreshUI()
	{
		base.RefreshUI();
		Grid.GetScrollRect().content.anchoredPosition = Vector2.zero;
		ResetData();
		Grid.Reload();
	}

	public void ResetData()
	{
		_configs = EmoteGroupModel.selectGroup.emoteList;
	}
	
}
