using System;
/// <summary>
///	 闲聊配置  ClassName: TownTalkConfig
/// </summary>
public partial class TownTalkConfig : ConfigModel<TownTalkConfig>
{   
	/// <summary>
    /// id
    /// </summary>
	public int id;
	/// <summary>
    /// 类型
    /// </summary>
	public int type;
	/// <summary>
    /// 角色ID
    /// </summary>
	public int role_id;
	/// <summary>
    /// 条件
    /// </summary>
	public Condition Condition;
	/// <summary>
    /// 详细描述
    /// </summary>
	public string des;
	/// <summary>
    /// 角色闲聊TxtID
    /// </summary>
	public string role_talk_id;
	/// <summary>
    /// 奖励
    /// </summary>
	public Reward Reward;
	/// <summary>
    /// 属性
    /// </summary>
	public CommonAttribute Attribute;
    /// <summary>
    /// 语音ID
    /// </summary>
    public string voice;
}
public partial class TownTalkConfig : ConfigModel<TownTalkConfig>
{
}
