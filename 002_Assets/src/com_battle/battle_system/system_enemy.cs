/*
 * Builds team-1 enemy entities from the battle JSON, one dictionary per entry of enemy_group,
 * appended to ECS.EntityManager.enemys in group order. Each non-null slot becomes an entity
 * positioned by its slot index, so skipped nulls leave position gaps. Create fills identity,
 * element, boss type, spine and attack range from the configs. InitWithData then widens the range
 * of enemies sharing an id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using LitJson;
using UnityEngine;

public class System_Enemy:System_Unit
{
	
	public override void InitWithData(JsonData json)
	{
		var groups = json ["enemy_group"].ToArray ();
		for (int i = 0; i < groups.Count; i++) {
			var enemys = groups [i].ToArray ();
            var config = BattleConfig.GetBattleConfig(ECS.BattleId,i);
            Dictionary<int,BattleEntity> data = new Dictionary<int,BattleEntity>();
            ECS.EntityManager.enemys.Add(data);
			for (int j = 0; j < enemys.Count; j++) {
				JsonData enemy_json = enemys [j];
				if (enemy_json == null) {
					continue;
				}
			    Utils.Log ("初始化怪物：（序号" + i + ":" + j + "）\n" + enemy_json.ToJson ());

				BattleEntity entity = Create (enemy_json, j);
                data[entity.Key.key] = entity;
			}

			//查找是否有相同id的敌人，按相同数量延长其攻击范围
			Dictionary<int,int> cou = new Dictionary<int,int> ();
			foreach (var item in data) {
				if (!cou.ContainsKey (item.Value.Info.id)) {
					cou [item.Value.Info.id] = 0;
				}
				cou [item.Value.Info.id]++;
				// The first enemy of an id keeps its range; each later one gets its running count
				// × 10 added, so three of one id get +0, +20 and +30 in enumeration order. This
				// runs after Create, so it adds to the range taken from the attack animation.
				if (cou [item.Value.Info.id] > 1) {
					item.Value.Unit.attackRange += cou [item.Value.Info.id] * 10;
				}
			}
		}
	}

	protected override BattleEntity Create(JsonData json, int posIdx)
	{
        BattleEntity entity = base.Create(json,posIdx);

		entity.Type.type = Com_TypeData.Com_EntityType.enemy;
		entity.Team.team = 1;
		entity.Position.position = GetPos (1, posIdx);

		var infoId = json["enemy_info_id"].ToInt();
		var info = ConfigModel<EnemyInfoConfig>.Get (infoId);
		entity.Info.config_id = json["enemy_id"].ToInt();
		entity.Info.id = info.enemy_info_id;
		entity.Info.name = LocalizationMgr.I.GetLanguage(info.enemy_name);
		entity.Info.rarity = 1;
		entity.Info.entry_delay = info.entry_delay_time/1000f;
		entity.Info.boss_entry = info.boss_entry/1000f;
		entity.Info.element = info.element;
        entity.Info.entry = info.entry_type > 0;
		// Any non-zero enemy_type makes a boss, or a multyboss when the quest reports several
		// bosses.
		if (info.enemy_type != 0) {
			entity.Type.type = Com_TypeData.Com_EntityType.boss;
            if(QuestRequest.HaveMultyBoss)
            {
                entity.Type.type = Com_TypeData.Com_EntityType.multyboss;
            }
		}

		var res = ConfigModel<ResourcesConfig>.Get(info.resource_id);
		entity.Spine.path = res.spine;
		entity.Spine.skin = res.spine_skin;
        entity.AttackAnim.Anim = ConfigModel<BattleAnimConfig>.Get(res.anim_id);
        entity.Unit.attackRange = entity.AttackAnim.Anim.attack_range;
        entity.Unit.boundsWidth = info.boss_bound_x;

        return entity;
	}
}
