/*
 * Fills a story list cell from either a town story config or a story model by switching its
 * reward, memory, role and lock visuals. The StoryTownConfig overload updates the lock only for
 * the cell at Index 0 and leaves it unchanged for other indices. The StoryModel overload locks a
 * story unless its config allows entry and any previous story is Done.
 */
using System;
using UnityEngine;

using Dateable_ExtendMethod;

public class MainStoryIcon : TableViewCell
{
    public static Vector2 CellSize = new Vector2(530, 196);
    public GameObject GroupTag;
    public GameObject NewTagGo;
    public GameObject RewardGo;
    public GameObject LockGo;
    public GameObject RoleGo;
    public UIImage MemoryIcon;
    public UIImage RewardIcon;
    public UIImage Icon;
    public UIImage Element;
    public UIText RewardCount;
    public UIText LockText;
    public UIText StoryName;

    public void SetModel(StoryTownConfig config)
    {
        if (config.Reward == null || config.Reward.Unit == null)
        {
            RewardGo.SetActiveEx(false);
        }
        else
        {
            RewardGo.SetActiveEx(true);
            CRUnit reward = config.Reward.Unit;
            RewardIcon.spriteInfo = reward.GetIcon();
            // A reward num of 3 shows as "x3".
            RewardCount.text = "x" + reward.num;
        }

        StoryName.text = config.name;

        if (Index == 0)
        {
            LockGo.SetActiveEx(!config.Condition.CanEnter());
        }
    }

    public void SetModel(StoryModel model)
    {
        // Only the first cell (Index 0) hides the group tag; every later cell shows it.
        GroupTag.SetActiveEx(Index != 0);

        if (model.Config.get_reward() == null || model.Config.get_reward().Unit == null)
        {
            RewardGo.SetActiveEx(false);
            // MemoryIcon is optional and is null-checked each time, unlike RewardIcon and
            // RewardCount.
            if (this.MemoryIcon != null)
                this.MemoryIcon.gameObject.SetActiveEx(false);
        }
        else
        {
            CRUnit reward = model.Config.get_reward().Unit;

            // A memory-type reward appears only through MemoryIcon, so a cell without MemoryIcon
            // shows no reward at all.
            if (reward.type == CRUnit.Type.memory)
            {
                RewardGo.SetActiveEx(false);
                if (this.MemoryIcon != null)
                {
                    this.MemoryIcon.gameObject.SetActiveEx(true);
                    this.MemoryIcon.spriteInfo = reward.GetIcon();
                }
            }
            else
            {
                RewardGo.SetActiveEx(true);
                if (this.MemoryIcon != null)
                    this.MemoryIcon.gameObject.SetActiveEx(false);
                RewardIcon.spriteInfo = reward.GetIcon();
                RewardCount.text = "x" + reward.num;
            }
        }

        StoryName.text = model.Config.get_name();

        // The role portrait and element are filled only when RoleGo is assigned, and the role is
        // looked up by role_id converted to a string.
        if (RoleGo != null)
        {
            RoleGo.SetActiveEx(true);
            var _model = UserModel<RoleModel, RoleConfig>.Get(model.Config.get_role_id().ToString());
            Icon.spriteInfo = _model.GetIcon();
            Element.spriteInfo = _model.Config.GetElementIcon();
        }

        StoryModel preModel = model.GetLastStory();
        if (preModel == null)
        {
            if (model.Config.CanEnter())
            {
                LockGo.SetActiveEx(false);
            }
            else
            {
                LockGo.SetActiveEx(true);
            }
        }
        else
        {
            // If CanEnter is true but the previous story is not Done, the cell stays locked.
            if (model.Config.CanEnter() && preModel.State == StoryState.Done)
            {
                LockGo.SetActiveEx(false);
            }
            else
            {
                LockGo.SetActiveEx(true);
            }
        }
    }
}
