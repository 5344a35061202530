/*
 * A plain holder of battle component objects that other battle code fills in and reads; it has no
 * behaviour of its own.
 */
using System.Collections.Generic;

/// <summary>
/// 战斗实体，由各组件组成
/// </summary>
public class BattleEntity
{
    public Com_KeyData Key;
    public Com_TypeData Type;
    public Com_TeamData Team;
    public Com_Status Status;
    public Com_Target Target;
    public Com_Transform Position;
    public Com_InfoData Info;
    public Com_SpineData Spine;
    public Com_AnimData AttackAnim;
    public Com_Mode Mode;
    public Com_AddData Add;
    public Com_UI UI;
    public Com_UnitData Unit;
    public Com_RewardData Reward;
    public Com_SkillTriggerValue SkillTriggerValue;
    public Com_StatisticsData Statistics = new Com_StatisticsData();
    /// <summary>
    /// Skills are grouped by activity type. A type with no skills has no key, so reading it through
    /// the indexer throws KeyNotFoundException. Statistics and the lists start empty, while the
    /// single components stay null until assigned.
    /// </summary>
    public Dictionary<Com_SkillTrigger.SkillActivityType, List<Com_Skill>> Skills = new Dictionary<Com_SkillTrigger.SkillActivityType, List<Com_Skill>>();
    public List<SubSkillConfig> SubSkills = new List<SubSkillConfig>();
    public List<Com_BuffData> Buffs = new List<Com_BuffData>();
    public List<EffectTimeline> Timelines = new List<EffectTimeline>();
}
