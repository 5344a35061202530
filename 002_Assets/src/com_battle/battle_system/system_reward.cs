/*
 * Reads the battle reward from the JSON into ECS.Reward and spreads its entries across the enemy
 * entities, so they can drop them when knocked away. It keeps a running total across repeated
 * battles in BattleHelper.RepeatBattleReward. Gold and soul are added as entries too, so they are
 * distributed like items. DropItems spawns icon sprites at a defeated entity. PlayDropItem makes
 * each icon bounce, then move to a fixed point, where it is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Random = UnityEngine.Random;

public class System_Reward : BattleECSSystem
{
	public override void InitWithData(JsonData json)
	{
        // Old player exp and level are recorded before the JSON check, so they are set even when
        // no reward object is present.
        ECS.Reward.oldexp = PlayerModel.exp;
        ECS.Reward.oldlevel = PlayerModel.level;
        if (json==null || !json.IsObject)
        {
            return;            
        }
        JsonData reward = json["reward"];
        if(reward["gold"] != null)
        {
            ECS.Reward.gold = reward["gold"].ToInt();
            ECS.Reward.items.Add(CRUnit.Gold(ECS.Reward.gold));
        }
        if(reward["soul"] != null)
        {
            ECS.Reward.soul = reward["soul"].ToInt();
            ECS.Reward.items.Add(CRUnit.Soul(ECS.Reward.soul));
        }

        if(reward["item"] != null)
        {
            foreach (KeyValuePair<string, JsonData> item in reward["item"].ToObject())
            {
                CRUnit data = new CRUnit();
                data.id = item.Key.ToInt();
                data.num = item.Value.ToInt();
                data.type = CRUnit.Type.item;
                ECS.Reward.items.Add(data);
            }
        }
        
        if(reward["trump"] != null)
        {
            foreach (KeyValuePair<string, JsonData> item in reward["trump"].ToObject())
            {
                CRUnit data = new CRUnit();
                data.id = item.Key.ToInt();
                data.num = item.Value.ToInt();
                data.type = CRUnit.Type.trump;
                ECS.Reward.items.Add(data);
            }
        }

		//把奖励物品分配到每只怪身上
		//先分配给BOSS
		var num = ECS.Reward.items.Count;//通过尾部添加一些物品的方式
		int index = 0;
		bool done = false;
		// Entries are handed out from the end of the list. In the first pass, each boss or
		// multyboss, in group order, takes one entry until none remain; index counts every entity
		// visited. Example: 3 entries and 5 enemies with one boss give the boss the last entry,
		// leaving num 2 and index 5.
		if (num > 0) {
			foreach (var item1 in ECS.EntityManager.enemys) {
				foreach (var item in item1) {			
					index++;
					if (item.Value.Type.type == Com_TypeData.Com_EntityType.boss || item.Value.Type.type == Com_TypeData.Com_EntityType.multyboss) {
	                    done = true;
						item.Value.Reward.items.Add (ECS.Reward.items [num - 1]);
						num--;
						if (num <= 0) {
							break;
						}
					}
				}
				if (num <= 0) {
					break;
				}
			}
		}

		var count = index;

		//给战斗者发放goole
		while (num > 0) {
			index = count;
			foreach (var item1 in ECS.EntityManager.enemys) {
				foreach (var item in item1) {				
					if (ECS.Reward.gold > 0) {
						item.Value.Reward.gold = 1;
					}
					if (ECS.Reward.soul > 0) {
						item.Value.Reward.soul = 1;
					}

					int x = Utils.Rand.Next () % index;

					if (x < num) {
						item.Value.Reward.items.Add (ECS.Reward.items [num - 1]);
						num--;
						index--;
						if (index == 0 || num == 0) {
							break;
						}
					} else {
						index--;
						if (index == 0) {
							break;
						}
					}
				}
				if (index == 0 || num == 0) {
					break;
				}
			}
		}

		//保存数据
		if (BattleHelper.RepeatBattleReward != null) {
			MergeReward (BattleHelper.RepeatBattleReward, ECS.Reward);
            ECS.Reward = BattleHelper.RepeatBattleReward;
		} else {
			BattleHelper.RepeatBattleReward = ECS.Reward;
		}
	}

	/// <summary>
	/// Gold and soul add up. Items match by id only, regardless of type: num is added to the first
	/// match, or else the entry is appended.
	/// </summary>
	public void MergeReward(Com_RewardData oldData, Com_RewardData newData){
		oldData.gold += newData.gold;
		oldData.soul += newData.soul;
		foreach(var newItem in newData.items){
			var isNew = true;
			foreach(var oldItem in oldData.items){
				if(newItem.id == oldItem.id){
					oldItem.num += newItem.num;
					isNew = false;
					break;
				}
			}
			if(isNew){
				oldData.items.Add (newItem);
			}
		}
	}

	//击飞奖励
	public void DropItems(BattleEntity entity){

        List<UISpriteRenderer> list = new List<UISpriteRenderer>();
        for (var i = 0; i < entity.Reward.items.Count; i++) {
            CRUnit item = entity.Reward.items[i];
            // Gold and soul entries get no icon of their own; a random batch of gold and soul
            // icons is drawn below instead.
            if(item.type == CRUnit.Type.soul || item.type == CRUnit.Type.gold )
            {
                continue;
            }
            GameObject obj = new GameObject();
            UISpriteRenderer sh = obj.AddComponent<UISpriteRenderer>();
            sh.spriteInfo = item.GetIcon();
            sh.transform.localScale = new  Vector3(50,50,1);
            obj.transform.SetParent(ECS.Screen.transform);
            list.Add(sh);
        }

        //随机添加一些灵魂和金币
        for (int i = Utils.Rand.Next() % 3 + 5 ; i >= 0; i--)
        {
            CRUnit data;
            if (Utils.Rand.Next() % 2 == 0)
            {
                data = CRUnit.Soul(0);
            }
            else
            {
                data = CRUnit.Gold(0);
            }
            GameObject obj = new GameObject();
            UISpriteRenderer sh = obj.AddComponent<UISpriteRenderer>();
            sh.spriteInfo = data.GetIcon();
            sh.transform.localScale = new Vector3(38, 38, 1);
            obj.transform.SetParent(ECS.Screen.transform);
            list.Add(sh);
        }

        foreach (UISpriteRenderer sh in list)
        {
            // All icons start 50 units above the entity and animate from its position
            // independently.
            sh.transform.localPosition = entity.Spine.Unit.transform.localPosition + new Vector3(0,50,0);

            ECS.StartCoroutine(PlayDropItem(entity.Spine.Unit.transform.localPosition,sh));
            
        }
	}

    private IEnumerator PlayDropItem( Vector3 pos,UISpriteRenderer img)
    {
        float targetY = pos.y;
        // Each hop rises handY (120 to 170) above the entity's y and shifts by the same handX (−50
        // to 50), taking 0.3 s. handY shrinks by 0.6 per hop, for example 150, 90, 54.
        float handY = 120.0f+(float)Utils.Rand.NextDouble() * 50.0f;
        float handX = (float)Utils.Rand.NextDouble() * 100.0f - 50.0f;
        float time  = 0.3f;
        //弹跳起来
        for(int i=0;i<3;i++)
        {
            var startX = img.transform.localPosition.x;
            AVG.ActBezierTo act = new AVG.ActBezierTo();
            act.pushHandler(new Vector3(startX,handY+targetY));
            act.pushHandler(new Vector3(startX+handX,handY+targetY));
            act.end = new Vector3(startX+handX,targetY,pos.z);
            act.time = time;
            handY *= 0.6f;
            act.run(img.gameObject);
            yield return new WaitForSeconds(time);
        }
        // After a 0.3 to 0.6 s pause, the icon moves to (-480, 340) in 0.5 s and is destroyed when
        // the move ends.
        yield return new WaitForSeconds(time+(float)Utils.Rand.NextDouble()*0.3f);
        AVG.ActMoveTo mov = new AVG.ActMoveTo();
        mov.end = new Vector3(-480,340);
        mov.time = 0.5;
        mov.easeAccel = 1.2f;
        mov.onEnd = delegate{
            UnityEngine.Object.Destroy(img.gameObject);
        };
        mov.run(img.gameObject);
    }
}
