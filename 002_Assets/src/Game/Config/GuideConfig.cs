/*
 * Describes one tutorial guide step and moves between steps. Steps are grouped by guide_type and
 * numbered by stage, and pre_id links lead back toward the first step of a stage. NextStage scans
 * Datas for a step of the next stage and follows pre_id back to the step whose pre_id is 0.
 * LastGuide picks the highest guide_id in the current stage, and JumpTo either opens a scene view
 * or plays a story.
 */
using System.Collections.Generic;

public class GuideConfig : ConfigModel<GuideConfig>
{
    public int guide_id;                    // 引导ID
    public int pre_id;                      // 前置ID
    public int stage;                       // 阶段
    public int guide_type;                  // 引导类型
    public Condition Condition;             // 阶段完成条件
    public string scene_name;               // 场景标签
    public string view_name;                // 界面标签
    public string story;                    // 剧情
    public string label;                    // 教程界面标签
    public int finish;                      // 结束类型
    public int stage_finish;                // 阶段结束类型
    public Reward Reward;                   // 完成奖励

    public GuideConfig NextStage()
    {
        // The first next-stage row found in Datas is the start; pre_id links are then followed
        // until one is 0, and that row is returned. With no next-stage row the result is null.
        foreach (KeyValuePair<int, GuideConfig> pair in Datas)
        {
            if (pair.Value.stage == stage + 1 && pair.Value.guide_type == guide_type)
            {
                GuideConfig find = pair.Value;
                while (find.pre_id != 0)
                {
                    find = GuideConfig.Get(find.pre_id);
                }
                return find;
            }
        }
        return null;
    }

    /// <summary>
    /// 进入下一个引导条目
    /// </summary>
    public GuideConfig NextGuide()
    {
        return NextStage();
    }

    /// <summary>
    /// 当前引导奖励以上一个为判断
    /// </summary>
    public GuideConfig LastGuide()
    {
        // Keeps the largest guide_id among rows with the same stage and type; e.g. stage rows with
        // ids 101, 102 and 103 give 103.
        int guideId = 0;
        foreach (KeyValuePair<int, GuideConfig> pair in Datas)
        {
            if (pair.Value.stage == stage && 
                pair.Value.guide_type == guide_type && 
                guideId <= pair.Value.guide_id)
            {
                guideId = pair.Value.guide_id;
            }
        }

        return GuideConfig.Get(guideId);
    }

    /// <summary>
    /// 跳转
    /// </summary>
    public void JumpTo()
    {
        // A non-empty label opens the scene and view with this guide attached; an empty label
        // plays the story script instead. A null label is not equal to string.Empty, so it takes
        // the jump branch.
        if (label != string.Empty)
        {
            Utils.Log("准备跳转：" + scene_name + "/" + view_name);

            JumpUnit jump = new JumpUnit();
            jump.scenename = this.scene_name;
            jump.viewname = this.view_name;
            jump.guide = this;
            jump.Enter();
        }
        else
        {
            Utils.Log("准备跳转剧本：" + story);
            YLAVGView.SwitchToAVG(story);
        }
    }
}
