/*
 * Fills a story entry cell from a StoryTownConfig: the group and new tags, a lock overlay with its
 * reason text, an optional reward icon with its amount, and the story name. Unopened stories also
 * check the story's saved state, so the lock depends on both the config condition and StoryModel.
 */
using UnityEngine;

using Dateable_ExtendMethod;

public class VELDEBEXStoryIcon : TableViewCell
{
    public static Vector2 CellSize = new Vector2(530, 158);
    public GameObject GroupTag;
    public GameObject NewTagGo;
    public GameObject RewardGo;
    public GameObject LockGo;
    public UIImage RewardIcon;
    public UIText RewardCount;
    public UIText LockText;
    public UIText StoryName;

    public void SetModel(StoryTownConfig config, bool isEnd = false)
    {
        // The group tag needs an opened config that is not the end entry; the new tag needs only
        // an opened config.
        GroupTag.SetActiveEx(config.isOpened && !isEnd);
        NewTagGo.SetActiveEx(config.isOpened);

        if (config.isOpened)
        {
            if (!config.Condition.CanEnter())
            {
                LockGo.SetActiveEx(true);
                LockText.text = TextConfig.Tr(10900001);
            }
            else
            {
                LockGo.SetActiveEx(false);
            }
        }
        else
        {
            // Looked up only on this branch. An entry condition that passes but leaves the state
            // anything other than Opend still locks the cell, with the second lock text.
            StoryModel model = StoryModel.Get(config.id);
            if (!config.Condition.CanEnter())
            {
                LockGo.SetActiveEx(true);
                LockText.text = TextConfig.Tr(10900001);
            }
            else if (model.State == StoryState.Opend)
            {
                LockGo.SetActiveEx(false);
            }
            else
            {
                LockGo.SetActiveEx(true);
                LockText.text = TextConfig.Tr(10900002);
            }
        }

        if (config.Reward == null || config.Reward.Unit == null)
        {
            RewardGo.SetActiveEx(false);
        }
        else
        {
            RewardGo.SetActiveEx(true);
            CRUnit reward = config.Reward.Unit;
            RewardIcon.spriteInfo = reward.GetIcon();
            // Shows the amount with an "x" prefix, so a reward of 5 reads "x5".
            RewardCount.text = "x" + reward.num;
        }

        StoryName.text = config.name;
    }
}
