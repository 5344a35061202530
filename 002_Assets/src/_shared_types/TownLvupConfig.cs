/// <summary>
///	 街景扩建配置 ClassName: TownLvupConfig
/// </summary>
public partial class TownLvupConfig : ConfigModel<TownLvupConfig>
{   
	/// <summary>
    /// 街景ID
    /// </summary>
	public int town_id;
	/// <summary>
    /// 升级消耗
    /// </summary>
	public Cost Cost;
	/// <summary>
    /// 倍速cd
    /// </summary>
	public int cd;
	/// <summary>
    /// 是否待机
    /// </summary>
	public int role_stay;
	/// <summary>
    /// 开放条件
    /// </summary>
	public Condition Condition;
	/// <summary>
    /// 街景等级
    /// </summary>
	public int town_grade;
}
public partial class TownLvupConfig : ConfigModel<TownLvupConfig>
{
}
