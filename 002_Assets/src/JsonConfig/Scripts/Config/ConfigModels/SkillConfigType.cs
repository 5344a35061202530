/// <summary>
/// 技能种类，值为技能表的 skill_type
/// </summary>
public enum SkillConfigType
{
    RoleSkill = 1,
    RoleSubSkill,
    TrumpSkill,
    TrumpSubSkill,
    MasterSubSkill,
    QuestSkill,
    ProductSkill,
}
