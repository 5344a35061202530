/// <summary>
/// 技能配置（主动技能 SkillConfig、被动技能 SubSkillConfig）的共同读取方式
/// </summary>
public interface ISkillConfig
{
    bool OpenState { get; }
    /// <summary>
    /// Which kind of skill this is. The SkillConfigType values are the skill table's skill_type
    /// codes.
    /// </summary>
    SkillConfigType ConfigType { get; }
    int GetID();
    string GetSkillTypeText();
    string GetDescription();
    string GetSkillName();
    SpriteInfo GetCornerSprite();
    SpriteInfo GetSkillSprite();
    SpriteInfo GetTypeSprite();
    /// <summary>
    /// The role argument defaults to null, so callers may leave it out.
    /// </summary>
    string GetConditionText(RoleModel role = null);
}
