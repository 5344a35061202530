/*
 * Shows a role's skins in a grid, with one header tab per star string, and lets the player pick a
 * skin and a star to preview and apply. SetRoleModel must run first, because every other handler
 * reads the role, skin list and star strings it stores. Tab changes and cell clicks update the
 * selected star or skin, then recompute which tabs are enabled and redraw the portrait.
 * OnSetRoleSkin sends the current selection.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SkinListView : ViewController , ITableViewDataSource
{
	public TabHeader		Header;
	public GridListController	Grid;
	public UIImage RoleImage;

	RoleModel	_role;
	List<SkinConfig> skins;
	SkinConfig skin;
	int skin_star;
	List<string> _starStrs;

	public override ViewQueue		MyViewQueue	{ get { return ViewQueue.NeedCommonView;  } }
	public override AidViewType		MyAidType	{ get { return AidViewType.All; } }
	public override string ViewNameStr { get { return "皮肤列表"; } }

	public override void RefreshUI()
	{
		base.RefreshUI();

	}

	public void SetRoleModel(RoleModel role)
	{
		_role = role;

		skins = _role.skins;
		skin = _role.skin;

		_starStrs = SkinModel.GetStarStrs();
		int strCount = _starStrs.Count;
		TabTarget[] targets = new TabTarget[strCount];
		for(int i=0;i< strCount; i++)
		{
			TabTarget target = new TabTarget();
			target.TabHeadString = _starStrs[i];
			targets[i] = target;
		}
		Header.TabTargets = targets;
	}

	public void OnTabChanged(int index,GameObject go)
	{
		skin_star = index;
		SetSkinStarState();
		SetSkinImage();
	}

	public void OnCellClick(TableViewController table , TableViewCell cell)
	{
		// cell.Index indexes skins directly, matching the count from OnCellCountGet.
		SkinConfig skin_ = skins[cell.Index];

		// A skin whose first EvoType entry exceeds the role's star shows a message and leaves the
		// current selection unchanged.
		if(skin_.EvoType[0] > _role.star)
		{
            TextChangedView.AddChangedAndShow(TextConfig.Tr(89));
			return;
		}

		skin = skin_;
		SetSkinStarState();
		SetSkinImage();
	}

	public int OnCellCountGet(TableViewController table)
	{
		return skins.Count;
	}

	public void OnCellLongTouch(TableViewController table , TableViewCell cell)
	{

	}

	public Vector2 OnCellSizeGet(TableViewController table , int index)
	{
		return SkinListIcon.CellSize;
	}

	public void OnCellUpdate(TableViewController table , TableViewCell cell)
	{
		SkinListIcon icon = cell as SkinListIcon;
		icon.SetConfig(skins[cell.Index]);
	}

	public void ShowFullPic()
	{
	}

	public void OnSetRoleSkin()
	{
		// skin_star may already have been reset by SetSkinStarState.
		RoleRequest.SetSkin(skin, skin_star, _role);
	}

	void __Role_SetSkin()
	{
		OnCloseClick();
	}

	public void SetSkinStarState()
	{
		int count = _starStrs.Count;
		 
		// Tab i is enabled only when i is at most the role's star and EvoType contains i. For
		// example, star 2 with EvoType {1,3} enables only tab 1.
		for (int i = 0; i < count; i++)
		{
			if (_role.star < i)
			{
				Header.SetBtnState(i, false);
			}
			else
			{
				if (!skin.EvoType.Contains(i))
				{
					Header.SetBtnState(i, false);
				}
				else
				{

					Header.SetBtnState(i, true);
				}
			}
		}

		// The star is corrected here, before SetSkinImage runs, so the portrait never uses a star
		// this skin lacks.
		if (!skin.EvoType.Contains(skin_star))
		{
			skin_star = skin.EvoType[0];
		}
	}

	public void SetSkinImage()
	{
        CharacterPostion.SetImagePos(RoleImage, _role, CharactorPosType.Detail, skin, skin_star);
	}

	
}
