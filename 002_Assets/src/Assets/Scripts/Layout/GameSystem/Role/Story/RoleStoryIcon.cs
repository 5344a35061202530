using UnityEngine;
using UnityEngine.UI;

public class RoleStoryIcon : TableViewCell {
	public VELDEBEXText	Title;
	public VELDEBEXText	RewardText;
	public Image	RoleIcon;
	public GameObject LockTip;

	StoryModel		_model;

	public void OnClickRole()
	{
		RoleModel role = RoleModel.Get(_model.Config.role_id.ToString());
		ViewController.Navigation.OpenView<RoleInfoView>(true).SetModelID(role, null);
	}

	public void SetModel(StoryModel model)
	{
		_model = model;
		Title.text = model.Config.name;
		RewardText.text = "奖励：" + model.GetAttributeDes();
		RoleIcon.sprite = RoleModel.Get(model.Config.role_id.ToString()).GetIcon();
		LockTip.SetActiveEx(!_model.isOpen);
	}
}
