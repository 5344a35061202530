/*
 * Vertical list of special stories from StoryModel.SpecialModels. Clicking a story that cannot be
 * entered shows its condition tip. Otherwise the click records the story as the current AVG, sets
 * the return state to the story list and switches to the story's AVG file.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class SpecialStoryPage : ViewController, ITableViewDataSource
{
	public VListController	Gird;

	List<StoryModel> _models;
	public override ViewQueue		MyViewQueue	{ get { return ViewQueue.ViewPage;  } }
	public override AidViewType		MyAidType	{ get { return AidViewType.None; } }

	public override void RefreshUI()
	{
		base.RefreshUI();
		// The list is read again on each RefreshUI, so a reload shows StoryModel's list as it is
		// at that moment.
		_models = StoryModel.SpecialModels;
		Gird.Reload();
	}

	public void OnCellClick(TableViewController table , TableViewCell cell)
	{
		StoryModel model = _models[cell.Index];

		if(!model.Config.CanEnter())
		{
            string tip = model.Config.GetConditionTip();
            AlertHelper.Open(tip);
		}
		else
		{
			//开始读avg
			StoryRequest.CurrentAVG = model;
			NavigateController.SwitchState = SceneSwitchState.StoryListToAvg;
			YLAVGView.SwitchToAVG(model.Config.get_file_name());
		}
	}

	public int OnCellCountGet(TableViewController table)
	{
		return _models.Count;
	}

	public void OnCellLongTouch(TableViewController table , TableViewCell cell)
	{

	}

	public Vector2 OnCellSizeGet(TableViewController table , int index)
	{
		return new Vector2(950, 156);
	}

	public void OnCellUpdate(TableViewController table , TableViewCell cell)
	{
		(cell as SpecialStoryIcon).SetModel(_models[cell.Index]);
	}

	

	
}
