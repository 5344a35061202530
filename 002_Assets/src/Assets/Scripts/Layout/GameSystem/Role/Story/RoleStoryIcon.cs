/*
 * Table cell for one role story, showing its name, its reward attribute text, the role's icon and
 * a lock tip while the story is not open. Tapping the role opens RoleInfoView for that role.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoleStoryIcon : TableViewCell {
	public VELDEBEXText	Title;
	public VELDEBEXText	RewardText;
	public UIImage	RoleIcon;
	public GameObject LockTip;

	StoryModel		_model;

	public void OnClickRole()
	{
		RoleModel role = RoleModel.Get(_model.Config.get_role_id().ToString());
		ViewController.Navigation.OpenView<RoleInfoView>(true).SetModelID(role, null);
	}

	public void SetModel(StoryModel model)
	{
		_model = model;
		Title.text = model.Config.get_name();
		RewardText.text = "奖励：" + model.Config.get_attribute().GetAttribute();
		RoleIcon.spriteInfo = RoleModel.Get(model.Config.get_role_id().ToString()).GetIcon();
		LockTip.SetActiveEx(!_model.isOpen);
	}
}
