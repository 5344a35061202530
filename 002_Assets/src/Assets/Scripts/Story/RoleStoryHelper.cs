/*
 * Static helpers over StoryModel's role-story data. They look up stories and step groups, advance
 * a role's story line when a line story finishes, pick a yin-yang sprite from a story's config
 * range and state, and read the role's completion flag. LineDone moves Current forward on the
 * role's RoleStoryModel. Once the last step completes, it sets the role's story_line, which
 * IsRoleStoryFinished then reports.
 */
using System;
using System.Collections.Generic;
using LitJson;
public class RoleStoryHelper
{
	public RoleStoryHelper()
	{
	}

	public static StoryModel GetRoleStory(int story_id)
	{
		return StoryModel.Datas[story_id];
	}

	public static Dictionary<int, List<StoryModel>> GetStorysByStep(int role_id)
	{
		return StoryModel.GetRoleStory(role_id).StoryByStep;
	}

	/// <summary>
	/// A missing next story, or one with id 0, ends the line.
	/// </summary>
	public static void LineDone(StoryModel model, JsonData nextStory, int role_id)
	{
		RoleStoryModel roleStorys = StoryModel.GetRoleStory(role_id);
        if (nextStory == null || nextStory["id"].ToInt() == 0)
        {
            //没有下一步了
            roleStorys.Current.RoleState = RoleStoryType.Line;
            roleStorys.Current.Done();
            roleStorys.Current = null;
            roleStorys.StoryLines.Add(model);
            // One finished story per step is expected, so the line counts as complete once
            // StoryLines holds as many entries as there are step groups. With 3 steps, the third
            // completion sets the flag.
            if (roleStorys.StoryLines.Count >= roleStorys.StoryByStep.Count)
            {
                //全完成了
                UserModel<RoleModel, RoleConfig>.Get(role_id).story_line = true;
            }
        }
        else 
        {
            // Throws KeyNotFoundException if the next id is not one of this role's stories.
            roleStorys.Current = roleStorys.RoleStorys[nextStory["id"].ToInt()];
            roleStorys.StoryLines.Add(model);
            roleStorys.Current.RoleState = RoleStoryType.Line;
            roleStorys.Current.Open();
            model.RoleState = RoleStoryType.Line;
            model.Done();
        }
	}

	//阴阳图标
	public static void SetYinYangIcon(UIImage img, StoryModel model)
	{
        // The sign of start plus end picks the family. For example, a range of -2 to 2 sums to 0
        // and gives a zhongyong icon.
        int yinYang = (model.Config as StoryConfig).YinYangRange.start + (model.Config as StoryConfig).YinYangRange.end;
		
        var icon = RoleStoryPropertyIcon.yangda;
		
		// Relies on enum order: Opend and later states use the da variants, earlier ones the xiao
		// variants.
		if (model.State >= StoryState.Opend)
		{
			if (yinYang == 0)
			{
                icon = RoleStoryPropertyIcon.zhongyongda;
			}
            else if (yinYang > 0)
			{
                icon = RoleStoryPropertyIcon.yangda;
			}else{
                icon = RoleStoryPropertyIcon.yinda;
			}
		}else{
			if (yinYang == 0)
			{
                icon = RoleStoryPropertyIcon.zhongyongxiao;
			}
            else if (yinYang > 0)
            {
                icon = RoleStoryPropertyIcon.yangxiao;
            }else
            {
                icon = RoleStoryPropertyIcon.yinxiao;
            }
		}
		
		// The second path is the fallback sprite handed to the loader.
		Loader.SetSpriteAsync(img, PathInfo.ImageOtherPath + "juqing_" + icon.ToString(),
		                      PathInfo.ImageOtherPath + "juqing_zhongyongda", true);
	}

    /// <summary>
    /// Takes a string id, unlike the int ids used elsewhere here.
    /// </summary>
    public static bool IsRoleStoryFinished(string role_id)
    {
        RoleModel role = UserModel<RoleModel, RoleConfig>.Get(role_id);
        return role.story_line;
    }
}
