/*
 * Parses skill trigger strings and decides, per entity and activity type, whether a skill fires.
 * Create turns "type:value" text into a Com_SkillTrigger. CheckSkill tests that trigger against
 * the entity's counters, health or the death of a user, and marks the skill with IsWaitDone when
 * it fires so that System_Skill.GetSkill can pick it up.
 */
using UnityEngine;


namespace CardGame.Battle
{
    using static Com_SkillTrigger;
    public class System_SkillTrigger : BattleECSSystem
    {
        /// <summary>
        /// An empty string yields type none with value 0. Otherwise "hit_times:3" gives type
        /// hit_times and value 3, and a name without ':' leaves value at its default.
        /// </summary>
        public Com_SkillTrigger Create(string cond)
        {
            Com_SkillTrigger trigger = new Com_SkillTrigger();
            if (cond == string.Empty)
            {
                trigger.type = SkillActivityType.none;
                trigger.value = 0;
                return trigger;
            }
            string[] conditions = cond.Split(':');
            trigger.type = (SkillActivityType)System.Enum.Parse(typeof(SkillActivityType), conditions[0].ToString());
            if (conditions.Length > 1)
            {

                trigger.value = conditions[1].ToInt();
            }
            return trigger;
        }


        /// <summary>
        /// Checks run in order: a type mismatch fails, an entity already in its skill action fails,
        /// and a skill already waiting succeeds without evaluating its condition again.
        /// </summary>
        public bool CheckSkill(BattleEntity entity,Com_Skill skill,SkillActivityType type)
        {
            if (skill.trigger.type!= type)
            {
                return false;
            }
            if (entity.Status!=null && entity.Status.action == Com_Status.Action.Skill)
            {
                return false;
            }
            if (skill.IsWaitDone)
            {
                return true;
            }

            switch (type)
            {
                case SkillActivityType.none:
                    return skill.IsWaitDone;
                case SkillActivityType.attack_times:
                    //攻击次数满足
                    if (entity.SkillTriggerValue.attackCount > 0
                        && entity.SkillTriggerValue.attackCount % skill.trigger.value == 0)
                    {
                        if (entity.AttackAnim.attackCD <= 0)
                        {
                            skill.IsWaitDone = true;
                        }
                        return true;
                    }
                    break;
                case SkillActivityType.hit_times:
                    // The hit counter is reset on firing, so another full set of hits is needed
                    // before it fires again.
                    if (entity.SkillTriggerValue.hitCount >= skill.trigger.value)
                    {
                        entity.SkillTriggerValue.hitCount = 0;
                        skill.IsWaitDone = true;
                        return true;
                    }
                    break;
                case SkillActivityType.hp_small_once_rate:
                    //没触发过  且  当前血量小于阈值
                    if (skill.playedCount < 1 && entity.Unit.values[BuffType.hp] <= entity.Unit.hp_max * skill.trigger.value / 1000f)
                    {
                        skill.IsWaitDone = true;
                        skill.playedCount++;
                        return true;
                    }
                    break;
                case SkillActivityType.first_death:
                    // IsDeathed is static, so once any first_death skill fires, no other one fires
                    // through this branch while the flag stays set. Only entities in
                    // EntityManager.users are checked for death.
                    if (!Com_Skill.IsDeathed)
                    {
                        var users = ECS.EntityManager.users;
                        foreach (var u in users)
                        {
                            if (u.Value.Status.action == Com_Status.Action.Death)
                            {
                                Com_Skill.IsDeathed = true;
                                skill.IsWaitDone = true;
                                return true;
                            }
                        }
                    }
                    break;
            }
            return false;
        }
    }
}
