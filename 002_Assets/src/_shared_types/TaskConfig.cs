using System.Collections.Generic;
/// <summary>
///	 任务配置  ClassName: TaskConfig
/// </summary>
public partial class TaskConfig : ConfigModel<TaskConfig>
{   
	/// <summary>
    /// 任务ID
    /// </summary>
	public int task_id;
	/// <summary>
    /// 前置任务ID
    /// </summary>
	public List<int> PreTaskId;
	/// <summary>
    /// 支线ID
    /// </summary>
	public int branch_id;
	/// <summary>
    /// 排序
    /// </summary>
	public int sort;
	/// <summary>
    /// 任务菜单ID
    /// </summary>
	public int tab_type;
	/// <summary>
    /// 任务条件
    /// </summary>
	public Condition Condition;
	/// <summary>
    /// 跳转列表
    /// </summary>
	public JumpList Jump;
	/// <summary>
    /// 奖励
    /// </summary>
	public Reward Reward;
	/// <summary>
    /// 标题
    /// </summary>
	public string title;
	/// <summary>
    /// 功能描述
    /// </summary>
	public string des;
}
public partial class TaskConfig : ConfigModel<TaskConfig>
{
	public int activity_son_id;     //所属活动子项
}
