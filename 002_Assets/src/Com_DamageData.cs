/*
 * Result of one attack or skill: a DamageUnit per hit entity, holding its outcome type, element
 * relation, value, real damage and log text, plus the buff effects waiting to be applied to each
 * entity.
 */
using System.Collections.Generic;

/// <summary>
/// 一次攻击/技能的伤害数据
/// </summary>
public class Com_DamageData
{
    public class DamageUnit
    {
        public enum DamageType
        {
            None,
            Damage,
            Crit,
            Dot,
            Miss,
            Immunity,
            Heal,
            Sum,
            Absorbed,
            Reflect,
            Shield,
        }

        public enum ElementRestraint
        {
            Normal,
            ToRestraint,
            BeRestraint,
        }

        public DamageType type = DamageType.None;
        public ElementRestraint restraint = ElementRestraint.Normal;
        public float value;
        public int realDamage;
        public bool damageFinished;
        public string log = string.Empty;
    }

    public bool is_stop;
    /// <summary>
    /// Keyed by entity, so one action holds at most one DamageUnit per target.
    /// </summary>
    public Dictionary<BattleEntity, DamageUnit> targets = new Dictionary<BattleEntity, DamageUnit>();
    // 待施加的buff，在动作结束或buff动画时生效
    public Dictionary<BattleEntity, List<SkillEffectConfig>> buffs = new Dictionary<BattleEntity, List<SkillEffectConfig>>();
}
