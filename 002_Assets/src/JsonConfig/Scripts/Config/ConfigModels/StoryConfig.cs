using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoryConfig : ConfigModel<StoryConfig> ,IStoryConfig
{
	/// <summary>
	/// 编号
	/// </summary>
	public int id;
	/// <summary>
	/// 分页类型
	/// </summary>
	public int type;
	/// <summary>
	/// 分页标签
	/// </summary>
	public int step;
	/// <summary>
	/// 角色编号
	/// </summary>
	public int role_id;
	/// <summary>
	/// 文件名
	/// </summary>
	public string file_name;
	/// <summary>
	/// 名称
	/// </summary>
	public string name;
	/// <summary>
	/// 简介
	/// </summary>
	public string remark;
	/// <summary>
	/// 阴阳交界点
	/// </summary>
	public JsonData yinyang;
	/// <summary>
	/// 阴阳巡回范围
	/// </summary>
	public JsonData yinyang_range;
	/// <summary>
	/// 进入条件
	/// </summary>
	public Condition Condition;
	/// <summary>
	/// 阅读消耗
	/// </summary>
	public Cost Cost;
	/// <summary>
	/// 好感度
	/// </summary>
	public List<string> Favor;
	/// <summary>
	/// 属性加成
	/// </summary>
	public CommonAttribute Attribute;
	/// <summary>
	/// 完成奖励
	/// </summary>
	public Reward Reward;
	/// <summary>
	/// 资源编号
	/// </summary>
	public int resource_id;
	
	public RangeInt YinYangRange = new RangeInt();

    public override void OnCheckLoadEnded()
    {
        base.OnCheckLoadEnded();
        // live2d加载用的属性
        if (yinyang_range.Count == 0)
        {
            YinYangRange.start = 0;
            YinYangRange.length = 0;
        }
        else
        {
            YinYangRange.start = yinyang_range[0].ToInt();
            YinYangRange.length = yinyang_range[1].ToInt() - yinyang_range[0].ToInt();
        }
    }
	
    public int get_id()
	{
		return id;
	}

	public int get_role_id()
	{
		return role_id;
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
		return Cost;
	}

	public CommonAttribute get_attribute()
	{
		return Attribute;
	}

	public int get_step()
	{
		return step;
	}
}
