/*
 * Holds event rule text rows, looked up by event type and shown with an image from the boss image
 * folder.
 */
using LitJson;
using System;
using System.Collections.Generic;

public class RuleConfig : ConfigModel<RuleConfig>
{
	/// <summary>
	/// 编号
	/// </summary>
	public int id;
	/// <summary>
	/// 活动类型
	/// </summary>
	public int event_type;
	/// <summary>
	/// 介绍文本
	/// </summary>
	public string rule_description;
	/// <summary>
	/// 资源名称
	/// </summary>
	public string pic;

	/// <summary>
	/// npc角色编号
	/// </summary>
	public int npc_id;

	public static List<RuleConfig> GetByActType(int type)
	{
		List<RuleConfig>  openList = new List<RuleConfig>();
		// Collects every row whose event_type equals type, then sorts them by id in ascending
		// order. Returns an empty list when nothing matches.
		foreach (RuleConfig config in ConfigModel<RuleConfig>.Datas.Values)
		{
			if (config.event_type.Equals(type))
				openList.Add(config);
		}
		openList.Sort(delegate (RuleConfig c1, RuleConfig c2)
		{
			return c1.id.CompareTo(c2.id);
		});
		return openList;
	}

	public SpriteInfo GetIcon()
	{
		return Loader.GetSpriteInfo(PathInfo.ImageBossPath + this.pic);
	}
}
