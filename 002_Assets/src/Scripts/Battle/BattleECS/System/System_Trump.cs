/*
 * Builds trump entities from the battle JSON and adjusts their power. Each entry becomes a team-0
 * entity with ids, stats, skills flagged as trump skills, and sub-skills. Its type decides whether
 * it fills reserved slot 0, slot 1, or is appended after them. AddPower and AddPowerRate lower the
 * stored hp value, floor it at zero and refresh the UI.
 */
using System;
using System.Collections.Generic;
using LitJson;

public  class System_Trump : BattleECSSystem
{
    public override void InitWithData(JsonData json)
    {
        var entity_manger = ECS.EntityManager;
        // Two null placeholders reserve indexes 0 and 1, so the two main trump types land in fixed
        // slots whatever the JSON order; a slot with no matching trump stays null.
        entity_manger.trumps.Add(null);
        entity_manger.trumps.Add(null);
        var trump_array = json["trumps"].ToArray();

        for (int i = 0; i < trump_array.Count; i++)
        {
            var item = trump_array[i];
            Utils.Log("初始化法器：（序号" + i + "）\n" + item.ToJson());
            BattleEntity entity = new BattleEntity();
            entity.Team = new Com_TeamData();
            entity.Team.team = 0;


            entity.Info = new Com_InfoData();
            entity.Info.id = item["trump_id"].ToInt();
            entity.Info.broke = item["broke"].ToInt();
            entity.Info.element = ConfigModel<TrumpConfig>.Get(entity.Info.id).element;

            entity.UI = new Com_UI();

            entity.Unit = new Com_UnitData();
            entity.Unit.values[BuffType.hp] = item["hp"].ToInt();
            entity.Unit.values[BuffType.attack] = item["attack"].ToInt();
            entity.Unit.values[BuffType.speed] = item["speed"].ToInt();

            entity.Add = new Com_AddData();

            if (i < 2)
            {
                entity.UI = new Com_UI();
            }

            var skillJsonData = item["skill_ids"].ToArray();
            foreach (var skillJson in skillJsonData)
            {
                SkillConfig skillConfig = ConfigModel<SkillConfig>.Get(skillJson.ToInt());
                Com_Skill skill = ECS.Skill.Create(skillConfig);
                if (!entity.Skills.ContainsKey(skill.trigger.type))
                {
                    entity.Skills[skill.trigger.type] = new List<Com_Skill>();
                }
                skill.isTrumpSkill = true;
                entity.Skills[skill.trigger.type].Add(skill);

                // hp_max is overwritten for each skill, so the power of the last listed skill
                // wins; System_Unit later sets hp to this value.
                entity.Unit.hp_max = skillConfig.power;

            }
            var subSkillJsonData = item["sub_skill_ids"].ToArray();
            foreach (var subSkillJson in subSkillJsonData)
            {
                SubSkillConfig subSkillConfig = ConfigModel<SubSkillConfig>.Get(subSkillJson.ToInt());
                entity.SubSkills.Add(subSkillConfig);
            }
            entity.Type = new Com_TypeData();
            // The JSON type is an offset from the trump enum value. Types matching trump or trump2
            // fill the reserved slots, and any other type is appended after them.
            entity.Type.type = Com_TypeData.Com_EntityType.trump + item["type"].ToInt();
            if (entity.Type.type == Com_TypeData.Com_EntityType.trump)
            {
                entity_manger.trumps[0] = entity;
            }
            else if (entity.Type.type == Com_TypeData.Com_EntityType.trump2)
            {
                entity_manger.trumps[1] = entity;
            }
            else
            {
                entity_manger.trumps.Add(entity);
            }

        }


    }
    public override void Clear()
    {
    }


    public void AddPower(BattleEntity entity, int value)
    {
        if (entity == null) return;

        entity.Unit.values[BuffType.hp] -= value;
        if (entity.Unit.values[BuffType.hp] < 0) entity.Unit.values[BuffType.hp] = 0;
        ECS.UISystem.ChangePower(entity);
    }

    public void AddPowerRate(BattleEntity entity, int rate)
    {
        // rate is in thousandths of hp_max, truncated to an int: rate 250 with hp_max 800 removes
        // 200.
        entity.Unit.values[BuffType.hp] -= (int) (rate * entity.Unit.hp_max / 1000f);
        if (entity.Unit.values[BuffType.hp] < 0) entity.Unit.values[BuffType.hp] = 0;
        ECS.UISystem.ChangePower(entity);
        
    }
}
