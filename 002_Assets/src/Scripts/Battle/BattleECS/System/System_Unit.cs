/*
 * Creates battle unit entities and their on-screen views, and settles their starting hp. Create
 * fills a new entity's components from one unit JSON entry, with a fresh key and skills grouped by
 * trigger type. CreateUnit instantiates the unit prefab, loads its Spine animation and attaches
 * hit feedback actions. InitAfterData fixes current and maximum hp for users, enemies and trumps.
 */
using System.Collections.Generic;
using Anim;
using LitJson;
using Spine.Unity;
using UnityEngine;

public class System_Unit : BattleECSSystem
{

    #region Create相关

    protected virtual BattleEntity Create(JsonData json, int posIdx)
    {
        //赋值角色基本属性
        var entity = new BattleEntity();
        entity.Key = new Com_KeyData();
        entity.Type = new Com_TypeData();
        // Keys come from a shared static counter, so each created entity gets a new value.
        entity.Key.key = EntityManager.StaticKey++;

        entity.Team = new Com_TeamData();

        //状态数据
        entity.Status = new Com_Status();
        entity.Status.entity = entity;
        entity.Status.action = Com_Status.Action.Free;

        entity.Target = new Com_Target();
        entity.Position = new Com_Transform();
        entity.SkillTriggerValue = new Com_SkillTriggerValue();
        entity.Position.posIndex = posIdx;

        entity.Info = new Com_InfoData();
        //信息数据
        entity.Info.level = json["level"].ToInt();
        // star, broke and mode default to 0, and debuff_resist is set only when present. level,
        // attack, hp, speed and both id lists are read without a null check.
        entity.Info.star = json["star"] == null ? 0 : json["star"].ToInt();
        entity.Info.broke = json["broke"] == null ? 0 : json["broke"].ToInt();

        entity.Spine = new Com_SpineData();

        entity.AttackAnim = new Com_AnimData();
        entity.Mode = new Com_Mode();
        entity.Mode.mode = json["mode"] == null ? 0 : json["mode"].ToInt();
        entity.Add = new Com_AddData();
        entity.UI = new Com_UI();
        //角色属性数据
        entity.Unit = new Com_UnitData();
        entity.Unit.values[BuffType.attack] = json["attack"].ToInt();
        entity.Unit.values[BuffType.hp] = json["hp"].ToInt();
        entity.Unit.values[BuffType.speed] = json["speed"].ToInt();
        if (json["debuff_resist"] != null)
        {
            entity.Unit.values[BuffType.debuff_resist] = json["debuff_resist"].ToInt();
        }

        entity.Reward = new Com_RewardData();

        var skillJsonData = json["skill_ids"].ToArray();
        foreach (var skillJson in skillJsonData)
        {
            SkillConfig skillConfig = ConfigModel<SkillConfig>.Get(skillJson.ToInt());
            Com_Skill skill = ECS.Skill.Create(skillConfig);
            // Skills are grouped into one list per trigger type, and each list is created on first
            // use.
            if (!entity.Skills.ContainsKey(skill.trigger.type))
            {
                entity.Skills[skill.trigger.type] = new List<Com_Skill>();
            }
            entity.Skills[skill.trigger.type].Add(skill);
        }
        var subSkillJsonData = json["sub_skill_ids"].ToArray();
        foreach (var subSkillJson in subSkillJsonData)
        {
            SubSkillConfig subSkillConfig = ConfigModel<SubSkillConfig>.Get(subSkillJson.ToInt());
            entity.SubSkills.Add(subSkillConfig);
        }

        return entity;
    }
    protected Vector3 GetPos(int team, int posIdx)
    {
        return Vector3.zero;
    }
    

        public BattleUnit CreateUnit(BattleEntity entity, BattleSpineAnimName animName = BattleSpineAnimName.idle2,
            bool loop = true)
        {
            GameObject testObj =
                Loader.GetViewPrefab("Prefabs/Battle/Unit/BattleUnit", ECS.Screen.transform);
            var ui = entity.Spine.Unit = testObj.GetComponent<BattleUnit>();
            ui.Entity = entity;
            // The Spine animation is loaded under the unit's SpineNode with the given start
            // animation, the entity's skin and the loop flag.
            ui.Spine = SpineManager.GetSpineAnimation(entity.Spine.path, ui.SpineNode,
                animName.ToString(), entity.Spine.skin,loop);
            ui.Spine.transform.Init();
        
            // The prefab's ColorTo settings on SpineNode are copied to a new ColorTo on the loaded
            // Spine object, and the original is destroyed. The tint thus runs on the object where
            // ColorTo's OnStart looks for a Graphic or SkeletonAnimation.
            var spine_colortor = ui.SpineNode.GetOrAddComponent<ColorTo>();
            var color_to = ui.Spine.gameObject.AddComponent<ColorTo>();
            color_to.enabled = spine_colortor.enabled;
            color_to.Duration = spine_colortor.Duration;
            color_to.Ease = spine_colortor.Ease;
            color_to.EndColor = spine_colortor.EndColor;
            GameObject.Destroy(spine_colortor);
            var shake = ui.Spine.gameObject.AddComponent<Shake>();
            // The shake jitters up to 10 units on each axis for 0.1 s. It stays disabled until
            // something enables it, and Action.Start only runs once it is enabled.
            shake.enabled = false;
            shake.Duration = 0.1f;
            shake.Wave.Set(10, 10);
            ui.HitColorTo = color_to;
            ui.HitShake = shake;
            ui.ShowIdle();
            
            EnemyInfoConfig info_config = ConfigModel<EnemyInfoConfig>.Get(entity.Info.id);
            // The configured scale is applied at 60 percent: scale 2 gives 1.2 on x and y.
            ui.Spine.transform.localScale = new Vector3(info_config.scale * 0.6f, info_config.scale * 0.6f, 1);
            return ui;
        }

    #endregion

    public override void InitAfterData()
    {

        foreach (var item in ECS.EntityManager.users)
        {
            // Current hp is recomputed through GetParamRate, the hp and hp_rate additions are
            // zeroed afterward, and the result becomes hp_max.
            item.Value.Unit.values[BuffType.hp] = ECS.GetParamRate(item.Value, BuffType.hp);
            item.Value.Add.values[BuffType.hp] = 0;
            item.Value.Add.values[BuffType.hp_rate] = 0;
            item.Value.Unit.hp_max = item.Value.Unit.values[BuffType.hp];
        }

        foreach (var toggle in ECS.EntityManager.enemys)
        {
            foreach (var item in toggle)
            {
                item.Value.Unit.values[BuffType.hp] = ECS.GetParamRate(item.Value, BuffType.hp);
                item.Value.Add.values[BuffType.hp] = 0;
                item.Value.Add.values[BuffType.hp_rate] = 0;
                item.Value.Unit.hp_max = item.Value.Unit.values[BuffType.hp];
                //活动boss的血量不受战斗影响
                if (BattleHelper.Type == BattleHelper.BattleType.MultyBossBattle
                    || BattleHelper.Type == BattleHelper.BattleType.BossActivityBattle)
                {
                    // In these boss modes, hp_max and current hp come from the current boss's max
                    // and remaining blood, and entry_hp records the starting value; in other
                    // battles units enter at full hp_max.
                    item.Value.Unit.hp_max = BattleHelper.CurrentBoss.maxBlood;
                    item.Value.Unit.values[BuffType.hp] = item.Value.Unit.entry_hp = BattleHelper.CurrentBoss.leftBlood;
                }
                else
                {
                    item.Value.Unit.entry_hp = item.Value.Unit.hp_max;
                }
            }
        }
        foreach (var item in ECS.EntityManager.trumps)
        {
            // Slots 0 and 1 can still hold System_Trump's null placeholders. Trumps start full at
            // the hp_max taken from their skill power.
            if (item != null)
            {
                item.Unit.values[BuffType.hp] = item.Unit.hp_max;
            }
        }
    }
}
