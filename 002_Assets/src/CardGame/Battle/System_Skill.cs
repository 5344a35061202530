/*
 * Builds skill components from configuration and picks which entity casts next. Create turns a
 * SkillConfig into a Com_Skill, getting its targeters from the Target system, its trigger from the
 * SkillTrigger system, and its effect lists from config lookups. CheckSkill asks the trigger
 * system whether any of an entity's skills fires, and a firing trigger sets the skill's IsWaitDone
 * flag. GetSkill reads that flag to choose a caster in a fixed priority order, and ReadyBuffs then
 * fills a damage record with the buffs each affected entity will receive.
 */
using System.Collections.Generic;
using UnityEngine;



namespace CardGame.Battle
{
    using static Com_Skill;
    using static Com_SkillTrigger;
    public class System_Skill : BattleECSSystem
    {
        public Com_Skill Create(SkillConfig config)
        {
            Com_Skill skill = new Com_Skill();
            skill.config = config;
            // skill_rate is kept in thousandths, so a config value of 1500 becomes a rate of 1.5.
            skill.rate = config.skill_rate / 1000f;
            skill.targeter = ECS.Target.Create(config.target_range);
            // An actor targeter is only built when the config lists actor effects, so skills
            // without them get no actor range from here.
            if (config.ActorSkillEffect.Count > 0)
            {
                skill.actor = ECS.Target.Create(config.actor_effect_range);
            }
            // The activity string is parsed by System_SkillTrigger.Create, which throws for a name
            // that is not a SkillActivityType member.
            skill.trigger = ECS.SkillTrigger.Create(config.activity);
            skill.type = (SkillType)config.effect;
            foreach(var id in config.TargetSkillEffect)
            {
                skill.targetBuffs.Add(ConfigModel<SkillEffectConfig>.Get(id, true));
            }
            foreach (var id in config.ActorSkillEffect)
            {
                skill.actorBuffs.Add(ConfigModel<SkillEffectConfig>.Get(id, true));
            }
            skill.skillAnim = new Com_AnimData();
            skill.skillAnim.Anim = ConfigModel<BattleAnimConfig>.Get(config.anime_id, true);
            // When the configured animation id has no entry, a fixed fallback animation id is used
            // so skillAnim.Anim is not left null.
            if (skill.skillAnim.Anim==null)
            {
                skill.skillAnim.Anim = ConfigModel<BattleAnimConfig>.Get(4222001, true);
            }
            return skill;
        }
        /// <summary>
        /// Returns true at the first skill whose trigger fires, in the dictionary's enumeration
        /// order. The trigger check can set IsWaitDone and reset counters, and skills after the
        /// first firing one are not evaluated in this call.
        /// </summary>
        public bool CheckSkill(BattleEntity entity)
        {
            foreach (KeyValuePair<SkillActivityType, List<Com_Skill>> data in entity.Skills)
            {
                foreach (Com_Skill skill in data.Value)
                {
                    if (ECS.SkillTrigger.CheckSkill(entity, skill, data.Key))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// skill is cleared first, so a null result means no skill is ready, and entity is only
        /// overwritten when one is found. Priority runs: trump slots with activity none, then
        /// low-health, hit-count, attack-count and first-death skills across active entities.
        /// Within each stage the first ready skill wins.
        /// </summary>
        public void GetSkill(ref BattleEntity entity, ref Com_Skill skill)
        {
            skill = null;
            // Only trump slots 0 and 1 are checked, and only for skills whose activity type is
            // none.
            for (int i = 0; i < 2; i++)
            {
                if (ECS.EntityManager.trumps[i] != null)
                {
                    GetSkill(ECS.EntityManager.trumps[i], SkillActivityType.none, ref skill);
                    if (skill != null)
                    {
                        entity = ECS.EntityManager.trumps[i];
                        return;
                    }
                }
            }
            foreach (var u in ECS.EntityManager.activeEntitys)
            {
                GetSkill(u, SkillActivityType.hp_small_once_rate, ref skill);
                if (skill != null)
                {
                    entity = u;
                    return;
                }
            }
            foreach (var e in ECS.EntityManager.activeEntitys)
            {
                GetSkill(e, SkillActivityType.hit_times, ref skill);
                if (skill != null)
                {
                    entity = e;
                    return;
                }
            }
            foreach (var u in ECS.EntityManager.activeEntitys)
            {
                GetSkill(u, SkillActivityType.attack_times, ref skill);
                if (skill != null)
                {
                    entity = u;
                    return;
                }
            }
            //触发条件为第一个武将死亡
            foreach (var u in ECS.EntityManager.activeEntitys)
            {
                GetSkill(u, SkillActivityType.first_death, ref skill);
                if (skill != null)
                {
                    entity = u;
                    return;
                }
            }
        }
        /// <summary>
        /// Dead entities are skipped, and an entity with no Status is treated as alive. Returns the
        /// first skill of the given type that has IsWaitDone set; the flag is not cleared here.
        /// </summary>
        private void GetSkill(BattleEntity entity, SkillActivityType type, ref Com_Skill skill)
        {
            if (entity.Status != null && entity.Status.action == Com_Status.Action.Death)
            {
                return;
            }

            if (entity.Skills.ContainsKey(type))
            {
                foreach (Com_Skill temp in entity.Skills[type])
                {
                    if (temp.IsWaitDone)
                    {
                        skill = temp;
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// Self targets come from skill.actor on the actor's own team, and damage targets come from
        /// damage.targets. Buffs are appended without removing duplicates, so an entity that is
        /// both a self target and a damage target receives both lists.
        /// </summary>
        public void ReadyBuffs(BattleEntity actorEntity, Com_Skill skill, Com_DamageData damage)
        {           
            //自身buff目标
            List<BattleEntity> selfTargets = new List<BattleEntity>();
            // Passing smoke_skill makes the targeter skip any entity whose smoke_skill parameter
            // is above zero, except through the self filter, which never checks it.
            ECS.Target.Get(actorEntity, skill.actor, actorEntity.Team.team, selfTargets, BuffType.smoke_skill);

            foreach (BattleEntity e in selfTargets)
            {
                // Lists are created lazily, so buffs already placed in damage.buffs by earlier
                // calls are kept and added to.
                if (!damage.buffs.ContainsKey(e))
                {
                    damage.buffs[e] = new List<SkillEffectConfig>();
                }
                foreach (SkillEffectConfig buff in skill.actorBuffs)
                {
                    damage.buffs[e].Add(buff);
                }
            }
            
            //给目标施加buff
            foreach (KeyValuePair<BattleEntity, Com_DamageData.DamageUnit> unit in damage.targets)
            {
                // Every damage target receives the same targetBuffs list, in config order.
                if (!damage.buffs.ContainsKey(unit.Key))
                {
                    damage.buffs[unit.Key] = new List<SkillEffectConfig>();
                }
                foreach (SkillEffectConfig buff in skill.targetBuffs)
                {
                    damage.buffs[unit.Key].Add(buff);
                }
            }
        }
    }
}
