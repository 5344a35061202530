/// <summary>
/// 技能作用类型（配置 "类型:值:值"）
/// </summary>
public enum SkillEffectType
{
    /// <summary>
    /// Only None is defined. Configured effects use the form type:value:value.
    /// </summary>
    None,
}
