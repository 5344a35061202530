/*
 * Table cell for one mail, showing the reward icon and frame, the title, the body, the creation
 * time and the reward count. It also has a claim button and a second time line whose look depends
 * on the mail tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailIcon : TableViewCell {
	public UIImage Icon;
	public UIImage FrameBG;
	public VELDEBEXText Title;
	public VELDEBEXText Info;
	public VELDEBEXText CreateTime;
	public VELDEBEXText GetTime;
	public VELDEBEXText Count;
	public GameObject GetBtn;

	MailModel _model;

	public void SetEmail(MailModel model , MailTagType type)
	{
		_model = model;

		Icon.spriteInfo = _model.reward.GetIcon();
		Icon.SetNativeSize();

		FrameBG.spriteInfo = _model.reward.GetFrameBG();

		Title.text = _model.title;
		Info.text = _model.content;
		CreateTime.text = "获得时间：" + GameTimeTool.GetMailTime(_model.create_time);
		Count.text = "x" + _model.reward.num;
		// Common mail shows the claim button and hides the second time. Time-limited mail adds a
		// red expiry time. Record mail hides the button and shows expire_time in gray as the claim
		// time. In both of the last two tabs the time line appears only when expire_time is above
		// zero.
		switch (type)
		{
			case MailTagType.Common:
				GetBtn.SetActiveEx(true);
				GetTime.enabled = false;
				break;
			case MailTagType.LimitTime:
				GetBtn.SetActiveEx(true);
				GetTime.enabled = _model.expire_time > 0;
				GetTime.color = Color.red;
				GetTime.text = "过期时间：" + GameTimeTool.GetMailTime(_model.expire_time);
				break;
			case MailTagType.Record:
				GetTime.enabled = _model.expire_time > 0;
				GetTime.color = Color.gray;
				GetTime.text = "领取时间：" + GameTimeTool.GetMailTime(_model.expire_time);
				GetBtn.SetActiveEx(false);
				break;
		}
	}

	public void GetReward()
	{
		// Uses the mail_id stored by SetEmail, so the cell must be filled before its claim button
		// is used.
		MailRequest.GetAward(_model.mail_id);
	}

	public void OnClickRewardIcon()
	{
		Utils.Log("点击奖励图标！");
	}
}
