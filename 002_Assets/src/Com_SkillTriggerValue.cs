/// <summary>
/// 技能触发计数
/// </summary>
public class Com_SkillTriggerValue
{
    public int attackCount;
    public int hitCount;
}
