/*
 * Applies passive sub-skills as buffs once battle data is loaded. InitAfterData walks the trump
 * slots, then users, then every enemy group. For each sub-skill, CalculateSubSkill resolves the
 * config's target range relative to the owner and adds a new buff, sourced from that owner, to
 * each target.
 */
using System.Collections.Generic;

namespace CardGame.Battle
{
    public class System_SubSkill : BattleECSSystem
    {
        /// <summary>
        /// Null trump slots are skipped. Trumps are processed before users and enemies, so their
        /// buffs are already present when later owners' target ranges are resolved.
        /// </summary>
        public override void InitAfterData()
        {
            foreach (BattleEntity trump in ECS.EntityManager.trumps)
            {
                if (trump != null)
                {
                    foreach (SubSkillConfig skill in trump.SubSkills)
                    {
                        CalculateSubSkill(trump, skill);
                    }
                }
            }
            foreach (KeyValuePair<int, BattleEntity> user in ECS.EntityManager.users)
            {
                foreach (SubSkillConfig skill in user.Value.SubSkills)
                {
                    CalculateSubSkill(user.Value, skill);
                }
            }

            for (int i=0;i< ECS.EntityManager.enemys.Count;i++)
            {
                foreach (KeyValuePair<int, BattleEntity> enemy in ECS.EntityManager.enemys[i])
                {
                    foreach (SubSkillConfig skill in enemy.Value.SubSkills)
                    {
                        CalculateSubSkill(enemy.Value, skill);
                    }
                }
            }
        }


        private void CalculateSubSkill(BattleEntity entity, SubSkillConfig cfg)
        {
            // A MainTrump condition limits the sub-skill to entities of type trump or trump2; any
            // other owner applies nothing.
            if (cfg.Condition!=null && cfg.Condition.Unit != null
                && cfg.Condition.Unit.type == ConditionType.MainTrump
                &&(entity.Type.type!= Com_TypeData.Com_EntityType.trump && entity.Type.type != Com_TypeData.Com_EntityType.trump2))
            {
                //只有在主角才生效
                return;
            }
            Com_TargetRange range = ECS.Target.Create(cfg.target_range);

            //目标
            List<BattleEntity> targets = new List<BattleEntity>();
            // BuffType.none turns off the buff-based exclusion, so only death and the range rules
            // decide the targets.
            ECS.Target.Get(entity, range, entity.Team.team, targets, BuffType.none);
            foreach (BattleEntity target in targets)
            {
                // Each target gets its own buff instance, with src pointing at the owner.
                Com_BuffData buff = ECS.Buff.Create(cfg);
                buff.src = entity;
                ECS.Buff.AddBuff(target, buff);
            }
        }
    }
}
