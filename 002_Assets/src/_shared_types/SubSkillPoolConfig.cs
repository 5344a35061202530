/// <summary>
///	 副技能池配置 ClassName: SubSkillPoolConfig
/// </summary>
public partial class SubSkillPoolConfig : ConfigModel<SubSkillPoolConfig>
{   
	/// <summary>
    /// 编号
    /// </summary>
	public int id;
	/// <summary>
    /// 副技能id
    /// </summary>
	public LitJson.JsonData sub_skill_ids;
	/// <summary>
    /// 备注
    /// </summary>
	public string remark;
}
public partial class SubSkillPoolConfig : ConfigModel<SubSkillPoolConfig>
{
}
