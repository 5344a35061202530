/*
 * Builds team-0 player role entities from the user_roles array, using each entry's index as its
 * position. Create fills identity, element, spine skin, attack animation and range from the role,
 * skin and resource configs. It also records the role's old level, exp and love and registers the
 * entity in ECS.EntityManager.users. Each role then gets the summed attack, hp and speed of every
 * trump entity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class System_Role : System_Unit
{
    public System_Role()
    {
        
    }
    
	public override void InitWithData(JsonData json)
	{
		IList<JsonData> rolesJson = json["user_roles"].ToArray();
		for(int i=0;i<rolesJson.Count;i++)
		{
			JsonData roleJson = rolesJson[i];
            // Null entries are skipped but still use up an index, so later roles keep their slot
            // positions.
            if (roleJson == null)
            {
                continue;
            }
            BattleEntity entity = Create(roleJson,i);    
            //角色需要计算宠物数值
            CalculateTrumps(entity);
		}
	}

    protected override BattleEntity Create(JsonData json, int posIdx)
    {
        BattleEntity entity = base.Create(json,posIdx);

        
        Utils.Log ("初始化角色：（序号" + posIdx + "）\n" + json.ToJson ());

        entity.Type.type = Com_TypeData.Com_EntityType.user_role;
        entity.Team.team = 0;
        entity.Position.position = GetPos(0,posIdx);

        var uid = json["role_id"].ToInt();
		var config = ConfigModel<RoleConfig>.Get(uid);
        entity.Info.config_id = config.role_id;
        entity.Info.id = config.role_id;
        entity.Info.name = LocalizationMgr.I.GetLanguage(config.role_name);
        entity.Info.rarity = config.rarity;
        entity.Info.element = config.element;
        // Entry delay and bounds width come from EnemyInfoConfig looked up with the same role_id,
        // so every role needs a matching entry there as well.
        var first_info = ConfigModel<EnemyInfoConfig>.Get(json["role_id"].ToInt());
        entity.Info.entry_delay = first_info.entry_delay_time/1000f;
		var skin = ConfigModel<SkinConfig>.Get(json["skin_id"].ToInt());
        var res = ConfigModel<ResourcesConfig>.Get(skin.resource_id);
        entity.Spine.path = res.spine;
        entity.Spine.skin = res.spine_skin;
        entity.AttackAnim.Anim = ConfigModel<BattleAnimConfig>.Get(res.anim_id);
        entity.Unit.attackRange = entity.AttackAnim.Anim.attack_range;
        entity.Unit.boundsWidth = first_info.boss_bound_x;

        entity.Reward.oldlevel = json["level"].ToInt();
        entity.Reward.oldexp = json["exp"].ToInt();
        entity.Reward.oldlove = json["love"].ToInt();

        // Roles register themselves here, unlike enemies, which InitWithData adds to their group.
        ECS.EntityManager.users[entity.Key.key] = entity;
        return entity;
    }
	
    //计算宠物给自身带来的属性加成
    private void CalculateTrumps(BattleEntity entity)
    {
        // Reads whatever ECS.EntityManager.trumps holds at this moment, and every role receives
        // the full sum of all non-null trumps. For example, trumps with attack 100 and 50 add 150
        // to each role.
        foreach (BattleEntity item in ECS.EntityManager.trumps)
        {
            if(item == null)
            {
                continue;
            }
            entity.Unit.values[BuffType.attack] += item.Unit.values[BuffType.attack];
            entity.Unit.values[BuffType.hp] +=item.Unit.values[BuffType.hp];
            entity.Unit.values[BuffType.speed] +=item.Unit.values[BuffType.speed];
            
        }
    }
}
