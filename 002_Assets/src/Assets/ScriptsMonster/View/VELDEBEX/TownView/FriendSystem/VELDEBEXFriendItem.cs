/*
 * Table cell showing one friend's helper icon, name, level and town level. It has a selection
 * highlight that SetModel always clears first. Two static sizes let the list pick a large or a
 * small layout.
 */
using UnityEngine;

public class VELDEBEXFriendItem : TableViewCell
{
	public UIImage RoleIcon;
	public UIImage SelectedImage;
	public UIText NameText;
	public UIText LvText;
	public UIText VELDEBEXLvText;

	public static Vector2 BigCellSize
	{
		get { return new Vector2(500f, 100f); }
	}

	public static Vector2 SmallCellSize
	{
		get { return new Vector2(300f, 80f); }
	}

	public void SetModel(FriendModel model)
	{
		SetSelected(false);
		SetHelper(model.Helper);
		this.NameText.text = model.nickname;
		this.LvText.text = string.Format("Lv{0}", model.level);
		this.VELDEBEXLvText.text = string.Format("Lv{0}", model.town_lv);
	}

	public virtual void SetSelected(bool selected)
	{
		(SelectedImage as Component).SetActiveEx(selected);
	}

	public void SetHelper(UserStruct user)
	{
		// A null user returns early and leaves the icon in its current state.
		if (user == null) return;

		var cfg = SkinConfig.Get(user.helper_id, true);
		// A skin id with no config hides the icon. Otherwise the icon is chosen by the helper's
		// star level.
		if (cfg == null)
		{
			RoleIcon.enabled = false;
		}
		else
		{
			RoleIcon.enabled = true;
			RoleIcon.spriteInfo = cfg.GetIcon(user.star);
		}
	}
}
