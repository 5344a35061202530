/*
 * Holds one skill's settings and per-use state: who it targets, its animation, its trigger
 * condition and the buffs it carries. Com_SkillTrigger pairs a trigger kind with a number, such as
 * a count or a rate, that the kind reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class Com_Skill
{
    public enum SkillType
    {
        Damage = 1,
        Health = 2,
        BuffOnly = 3,
    }

    public Com_TargetRange targeter = new Com_TargetRange();
    public Com_TargetRange actor = new Com_TargetRange();
    public SkillConfig config;
    public float rate;
    public bool isTrumpSkill;
    public Com_Skill.SkillType type;
    public Com_AnimData skillAnim;
    public int playedCount;
    public Com_SkillTrigger trigger = new Com_SkillTrigger();
    public List<SkillEffectConfig> targetBuffs = new List<SkillEffectConfig>();
    public List<SkillEffectConfig> actorBuffs = new List<SkillEffectConfig>();

    public bool IsWaitDone = false;
    /// <summary>
    /// Static, so one flag is shared by every skill instead of being kept per skill.
    /// </summary>
    public static bool IsDeathed = false;
}

public class Com_SkillTrigger
{
    public enum SkillActivityType
    {
        none = 0,
        attack_times = 1,
        hit_times = 2,
        hp_small_once_rate = 3,
        first_death = 4,
    }

    public SkillActivityType type;
    public int value;
}
