/// <summary>
/// 副技能类型，与SubSkillConfig.skill_type相同
/// </summary>
public enum SubSkillType
{
    Main = 3,       //师匠技
    Assistant = 4,  //助战技
}
