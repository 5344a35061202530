/*
 * Town story rows grouped by type_son and index, plus static state for the story flow. As each row
 * finishes loading, it sets isOpened only when its index is 1 and adds itself to Groups. Reset
 * clears Groups and MarkingConfig and must come before a reload, since a repeated index within a
 * group makes Dictionary.Add throw. CheckRedTip counts enterable stories into two red-dot totals.
 * The static MarkingConfig and m_Tag hold the marked story and the current tag.
 */
using LitJson;
using System.Collections.Generic;
using AVG;

public class StoryTownConfig : ConfigModel<StoryTownConfig>, IStoryConfig
{
	/// <summary>
	/// 编号
	/// </summary>
	public int id;
	/// <summary>
	/// 类型
	/// </summary>
	public int type;
	/// <summary>
	/// 子类型
	/// </summary>
	public int type_son;
	/// <summary>
	/// 分页
	/// </summary>
	public int index;
	/// <summary>
	/// 画廊 类型2剧情活动
	/// </summary>
	public int gallery_story;
	/// <summary>
	/// 文件名
	/// </summary>
	public string file_name;

	public string garlley_series_name;

	/// <summary>
	/// 名称
	/// </summary>
	public string name;
	/// <summary>
	/// 简介
	/// </summary>
	public string remark;
	/// <summary>
	/// 条件说明
	/// </summary>
	public string condition_remark;
	/// <summary>
	/// 条件
	/// </summary>
	public Condition Condition;
	/// <summary>
	/// 完成奖励
	/// </summary>
	public Reward Reward;
	/// <summary>
	/// 阅读剧情玩家是否能摸奖
	/// </summary>
	public int time;

	public bool isOpened;

	public static Dictionary<int, Dictionary<int, StoryTownConfig>> Groups = new Dictionary<int, Dictionary<int, StoryTownConfig> >();
    public static void Reset()
    {
		Groups.Clear();
		MarkingConfig = null;
	}
	public override void OnCheckLoadEnded()
    {
        base.OnCheckLoadEnded();
		// Only index 1 in each group starts opened; every other page starts closed.
		isOpened = this.index == 1 ? true : false;
		if (!Groups.ContainsKey (this.type_son))
			Groups.Add (type_son, new Dictionary<int, StoryTownConfig>());
		Groups [this.type_son].Add (this.index, this);
	}
    static void CheckRedTip()
    {
        // Groups keyed by MainStory add to the TownMainStory count, and all other groups add to
        // the TownStory count. Both counts are pushed even when they are 0.
        int main = 0;
        int our = 0;
        foreach (var group in Groups)
        {
            if (group.Key == (int)StoryTag.MainStory)
            {
                CheckRedTipCount(group.Value, ref main);
            }
            else
            {
                CheckRedTipCount(group.Value, ref our);
            }
        }
        ModelMgr.GetInstance().GetModel<RedDotDataModel>().SetStory(RedDotMold.TownStory, our);
        ModelMgr.GetInstance().GetModel<RedDotDataModel>().SetStory(RedDotMold.TownMainStory, main);
    }
    static void CheckRedTipCount(Dictionary<int, StoryTownConfig> list, ref int count)
    {
        // A story counts when it is not an activity gallery story, is opened, has time of 0 or
        // less, and its Condition allows entry.
        foreach (var item in list.Values)
        {
            if (item.gallery_story == (int)StoryGallery.Activity)
                continue;
            if(item.isOpened && item.time <= 0 && item.Condition.CanEnter())
            {
                count++;
            }
        }
    }

    /// <summary>
    /// 用于标记下个AVG所使用的config, 因为AVG允许重载，比如玩家正在看剧情此时推送的是重连3s后下个关
    /// </summary>
    public static StoryTownConfig MarkingConfig;

    /// <summary>
    /// 记录此条剧情
    /// </summary>
    /// <param name="config"></param>
    public static void SetConfigToAVG(StoryTownConfig config)
    {
        // Overwrites any earlier mark; GetCurAVGConfig returns this same reference until the next
        // set or a Reset.
        MarkingConfig = config;
    }

    /// <summary>
    /// 用于在AVG剧情运行时标记正在进行的此条剧情
    /// </summary>
    /// <returns></returns>
    public static StoryTownConfig GetCurAVGConfig()
    {
        return MarkingConfig;
    }

    /// <summary>
    /// Starts as MainStory and is not cleared by Reset.
    /// </summary>
    static StoryTag m_Tag = StoryTag.MainStory;
    public static StoryTag GetTag()
    {
        return m_Tag;
    }

    public static void SetTag(StoryTag tag)
    {
        m_Tag = tag;
    }
    
    public int get_id()
	{
		return id;
	}

	public int get_role_id()
	{
		// Town stories report role id 0. In the same way, cost and attribute return null and step
		// returns 0.
		return 0;
	}

	public string GetConditionTip()
    {
		return Condition.GetConditionDes(",");
	}

	public string get_file_name()
	{
		return file_name;
	}

	public bool CanEnter()
	{
		return Condition.CanEnter();
	}

	public string get_name()
	{
		return name;
	}

	public string get_remark()
	{
		return remark;
	}

	public Reward get_reward()
	{
		return Reward;
	}

	public Cost get_cost()
	{
		return null;
	}

	public CommonAttribute get_attribute()
	{
		return null;
	}

	public int get_step()
	{
		return 0;
	}

}
