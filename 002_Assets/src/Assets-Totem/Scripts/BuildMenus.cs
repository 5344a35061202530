/*
 * Shows the action menu for a selected town building and forwards each button to the matching
 * request or view. OnEnterSelect fills the level and name labels, stores the building in
 * SelectBuilding, and then calls UpdateMenus, which shows one of the Roots panels based on town
 * ownership, move mode, upgrade timer and building type. The button handlers read SelectBuilding,
 * so they depend on OnEnterSelect having run first. Most handlers end with Finished, which puts
 * the building back in place and tells TilemapInterface to drop the selection.
 */
using UnityEngine;

using DG.Tweening;

public class BuildMenus : ViewController 
{
	[HideInInspector]
	public BuildingUnit SelectBuilding;
	public GameObject[] Roots;
	public UIText Level;
	public UIText Name;

	void Start()
	{
	}

	public void OnEnterSelect(BuildingUnit building)
	{
		// Pending messages inherited from ViewController are cleared before the panel is shown for
		// a new building.
		_waitSendMsg.Clear ();
		gameObject.SetActiveEx(true);
		// A building with no Model has not been placed yet, so the label shows level 1.
		if (building.Model == null)
		{
			Level.text = TextConfig.Tr(10000005) + "1";
		}
		else
		{
			Level.text = TextConfig.Tr(10000005) + building.Model.level;
		}
		// The level label is shown only when the config's upgrade_build is 0.
		Level.gameObject.SetActiveEx(building.Config.upgrade_build == 0);
		// When LvupDes has entries, the first one is added in parentheses, e.g. "Name(First)".
		if (building.Config.LvupDes.Count > 0) //显示子类型
		{
            Name.text = building.Config.build_name + "(" + building.Config.LvupDes[0] + ")";
		}
		else
		{
			Name.text = building.Config.build_name;
		}
		// SelectBuilding must be set before UpdateMenus, because UpdateMenus reads it.
		SelectBuilding = building;
		UpdateMenus ();

	}

    public void OnCancelSelect()
    {
        // Both the panel and the stored selection are cleared, and the bottom town menu is shown
        // again unless this is a friend's town.
        gameObject.SetActiveEx(false);
        SelectBuilding = null;
        //恢复底部菜单
        TilemapInterface.I.TownView.TownMenus.SetActiveEx(!TownModel.User.IsFriendTown);
    }

	//开关a小菜单啥的
	public void UpdateMenus()
	{
		// Every root is hidden first, so at most one is shown when the method ends.
		for (int i = 0, imax = Roots.Length; i < imax; ++i)
		{
			Roots[i].SetActiveEx(false);
		}
		if (TownModel.User.IsFriendTown)
		{
			// In a friend's town only Roots[8] can appear, and only for a building that has a
			// Model.
			Roots[8].SetActiveEx(SelectBuilding.Model != null);
		}
		else if (TilemapInterface.I.BuildingMoving)
		{
			// Move mode takes priority over upgrade state and building type.
			Roots[6].SetActiveEx(true);
		}
		else if(SelectBuilding.Model != null && SelectBuilding.Model.next_level_time > 0)
		{
			// If the upgrade timer is still running, the in-progress panel Roots[0] is shown. Once
			// server time has passed it, the upgrade is confirmed and the method returns with no
			// panel shown.
			if(SelectBuilding.Model.next_level_time > GameTimeTool.ServerTime())
			{
				Roots[0].SetActiveEx(true);
			}
			else
			{
                TownRequest.ConfirmUpgradeBuilding(SelectBuilding.Model);
				return;
			}
		}
		else if(SelectBuilding.Model != null && SelectBuilding.Model.next_level_time == -1)
		{
			// A next_level_time of -1 also shows Roots[0].
			Roots[0].SetActiveEx(true);
		}
		else if (SelectBuilding.Model.Config.BuildType == BuildingType.Function)
		{
			// The remaining branches pick a panel by BuildType. Decoration uses Roots[5] and
			// MergeMat uses Roots[7].
			Roots[1].SetActiveEx(true);
		}
		else if (SelectBuilding.Model.Config.BuildType == BuildingType.Resource)
		{
			Roots[2].SetActiveEx(true);
		}
		else if (SelectBuilding.Model.Config.BuildType == BuildingType.WareHouse)
		{
			Roots[3].SetActiveEx(true);
		}
		else if (SelectBuilding.Model.Config.BuildType == BuildingType.Addition)
		{
			Roots[4].SetActiveEx(true);
		}
        else if (SelectBuilding.Model.Config.BuildType == BuildingType.Decoration)
        {
            Roots[5].SetActiveEx(true);
        }
        else if (SelectBuilding.Model.Config.BuildType == BuildingType.MergeMat)
        {
            Roots[7].SetActiveEx(true);
        }
	}

	public void __Town_AffirmLvBuild()
	{
		// The building model is refreshed before the selection is released.
		SelectBuilding.UpdateModel ();
		Finished ();
	}

	public void __Town_LvBuild()
	{
		Finished ();
	}

	public void __Town_Design()
	{
		// Every role is sent to move freely before the selection ends.
		foreach (var role in TilemapInterface.I.AllRoles)
		{
			role.MoveToFree();
		}
		Finished ();
	}

	public void __Town_Cancel()
	{
		Finished ();
	}

	public void __Town_QuickLvBuild()
	{
		Finished ();
	}

	public void __Town_Destroy()
	{
		Finished ();
	}

	public void OnSkipLvupClick()
	{
		// Cost is the remaining seconds divided by time_cost_rate. For example, 250 s left at a
		// rate of 100 gives 2.5.
		float stime = (SelectBuilding.Model.next_level_time - GameTimeTool.ServerTime()) * (1f / ConfigModel<GameConfigConfig>.User.time_cost_rate);
		// Paid and free faith together must cover the cost. If they don't, a message is shown and
		// no dialog opens.
		if (PlayerModel.faith + PlayerModel.faith_free < stime)
		{
			TextChangedView.AddChangedAndShow(TextConfig.Tr(10200047));
			return;
		}
		int faithAccelerate =  (int)stime;
		// The cost is rounded up, so 2.5 becomes 3. A negative result is set to 1 below.
		if (faithAccelerate < stime)
		{
			faithAccelerate ++;
		}
		if (faithAccelerate < 0)
		{
			faithAccelerate = 1;
		}
		//跳过建造时一刻是否需要花费faith
		if(SelectBuilding.Model.level < 1)//新建造
		{
			AlertHelper.OpenUsedFaith(TextConfig.Tr(10300003), TextConfig.Tr(10200066,faithAccelerate), faithAccelerate, OnConfirmSkipLvup, null);
		}
		else	//升级时建造
		{
			AlertHelper.OpenUsedFaith(TextConfig.Tr(10300001), TextConfig.Tr(10102009, faithAccelerate), faithAccelerate, OnConfirmSkipLvup, null);
		}
	}

	void OnConfirmSkipLvup()
	{
		TownRequest.BuildingQuickLevelUp (SelectBuilding.Model);
	}
	
	public void OnCancelLvupClick()
	{
		TownRequest.BuildingCancelLevelUp (SelectBuilding.Model);
	}

	public void OnMoveClick()
	{
		TilemapInterface.I.OnMoveBuildingStart(SelectBuilding);
	}

	public void OnGotoClick()
	{
        // A non-empty guide tip blocks the jump and is shown instead.
        if(UserModel<GuideModel,GuideConfig>.User.Tips != string.Empty)
        {
            AlertHelper.Open(UserModel<GuideModel,GuideConfig>.User.Tips);
            return;
        }
		JumpUnit jump = SelectBuilding.Model.Config.Jump.Unit;
		if (jump != null)
		{
			// The jump goes back to town afterwards unless the target view is TownLoginRewardView.
			bool backtotown = jump.viewname != "TownLoginRewardView";
			NavigateController.JumpTo(SelectBuilding.Model.Config.Jump.Unit, backtotown);
		}
		else
		{
			TextChangedView.AddChangedAndShow(TextConfig.Tr(10000004));
		}
	}

	public void OnInfoClick()
	{
		OpenBuildingInfoView(SelectBuilding.Model);
	}

	public void OpenBuildingInfoView(BuildingModel model)
	{
		// Nothing opens when there is no model. The view is filled in the async callback after it
		// loads.
		if (model == null)
		{
			return;
		}

		ViewController.Navigation.OpenViewAsync<BuildingInfoView>(false, (ret)=>{
			var Info = ret as BuildingInfoView;
			Info.SetModel(model);
		});
	}

	public void OnLevelUpClick()
	{
		OpenBuildingStrengthenView (SelectBuilding.Model);
	}

	public void OpenBuildingStrengthenView(BuildingModel model)
	{
        if (UserModel<GuideModel, GuideConfig>.User.Tips != string.Empty)
		{
			AlertHelper.Open(UserModel<GuideModel,GuideConfig>.User.Tips);
			return;
		}
		// The strengthen view opens only when CanUpgrade is true. Otherwise a message is shown.
		if(model.CanUpgrade())
		{
			Navigation.OpenViewAsync<BuildingStrengthenView>(false, (obj)=>
			{
				BuildingStrengthenView view = obj as BuildingStrengthenView;
				view.SetModel(model);
			});
		}
		else
		{
			TextChangedView.AddChangedAndShow(TextConfig.Tr(10200051));
		}
	}

	public void OnDeleteClick()
	{
		// The guide tip blocks deletion only while the player is at level 1.
		if (UserModel<GuideModel,GuideConfig>.User.Tips != string.Empty && PlayerModel.level == 1)
		{
			AlertHelper.Open(UserModel<GuideModel,GuideConfig>.User.Tips);
			return;
		}

        // Decorations use a different confirmation text. Both dialogs call OnConfirmDeleteBuilding
        // on OK.
        if (SelectBuilding.Config.BuildType == BuildingType.Decoration)
        {
            AlertHelper.Open(AlertBtnType.OkAndCancel,
                new string[2] { TextConfig.Tr(10101007), TextConfig.Tr(10102049) }, TextAnchor.MiddleCenter, OnConfirmDeleteBuilding);
        }
        else
        {
            AlertHelper.Open(AlertBtnType.OkAndCancel,
                new string[2] { TextConfig.Tr(10101007), TextConfig.Tr(10102011) }, TextAnchor.MiddleCenter, OnConfirmDeleteBuilding);

        }
	}

	public void OnOkClick()
	{
		if (TilemapInterface.I.SelectBuilding != null)
		{
			// If the spot is valid, a building that already has a Model is moved and one without a
			// Model is created. If not, a BuildingBlock error is shown.
			if (TilemapInterface.I.SelectBuilding.BuildEnabled())
			{
				if (TilemapInterface.I.SelectBuilding.Model != null)
				{
					TownRequest.MoveBuilding();
				}
				else
				{
					TownRequest.NewBuild(TilemapInterface.I.SelectBuilding);
				}
			}
			else
			{
				TilemapInterface.I.TileManager.Error = TilemapBrushError.BuildingBlock;
				TilemapInterface.I.ShowError ();
			}
		}

	}

	public void OnFlipClick()
	{
		if (TilemapInterface.I.SelectBuilding != null)
		{
			TilemapInterface.I.SelectBuilding.FlipX ();
		}

	}

	public void OnEnterFunctView()
	{
		OnGotoClick();
	}
	
	public void OnNoClick()
	{
		// Move mode is ended before the selection is released.
		if (TilemapInterface.I.BuildingMoving)
		{
			TilemapInterface.I.OnMoveBuildingEnded ();
		}
		Finished ();
	}

	void OnConfirmDeleteBuilding()
	{
		TownRequest.DeleteBuilding (SelectBuilding.Model);
	}

	void Finished()
	{
		// The position is reset only when both the tilemap and this menu still hold a selection.
		if (TilemapInterface.I.SelectBuilding != null && SelectBuilding != null)
		{
            SelectBuilding.OnMoveEnded ();
			SelectBuilding.ResetPos ();
		}
		TilemapInterface.I.OnCancelSelectBuilding ();
	}
}
