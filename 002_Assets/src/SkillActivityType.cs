/// <summary>
/// 技能开启条件类型（配置 "building:id"）
/// </summary>
public enum SkillActivityType
{
    None,
    building,
}
