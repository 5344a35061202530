/*
 * Fills a reward cell from a RewardModel: icon, name label when present, and an "xN" count that is
 * hidden for counts below 1.
 */
using UnityEngine;

public class VELDEBEXRewardItem : TableViewCell
{
	public UIText RewardNameText;
	public UIText RewardCountText;
	public UIImage Icon;

	public void SetReward(RewardModel model)
	{
		Icon.spriteInfo = model.GetIcon();
		SetCount(model.num);
		if (RewardNameText != null)
		{
			RewardNameText.text = model.GetName();
		}
	}

	public void SetCount(long count)
	{
		if (count < 1)
		{
			RewardCountText.gameObject.SetActiveEx(false);
		}
		else
		{
			RewardCountText.gameObject.SetActiveEx(true);
			RewardCountText.text = "x" + count;
		}
	}
}
