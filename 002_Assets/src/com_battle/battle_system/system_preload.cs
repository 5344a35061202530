/*
 * Warms up battle assets so that effects are not loaded at once during an animation.
 * Preload(entity) loads the damage number prefab, the normal attack effect for non-boss types and
 * every skill effect, plus each EffectActionTarget child effect of those skills. All of them are
 * parented under ECS.PreloadTrans and deactivated. Update drains the static RealPreloads queue,
 * playing each queued effect under the preload transform and preloading its timeline.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;


public class System_Preload:BattleECSSystem
{
    public static LinkedList<string> RealPreloads = new LinkedList<string>();

    private static Callback_Object cbq;

    private static Callback_Object cbr;

    public System_Preload()
    {
        
    }

    public void Preload(BattleEntity entity)
	{
        if (entity == null)
        {
            return;
        }

		// EffectAction.Preloading is set while the load requests and the buff atlas preload are
		// issued, and reset at the end.
		EffectAction.Preloading = true;

        EffectTimeline tt = null;
       
        Loader.LoadPrefab ("Prefabs/Battle/Unit/DamageNormalAnim", ECS.PreloadTrans, ( ret ) => {
            (ret as GameObject).SetActiveEx (false);
        });

		// This is an enum comparison: boss-or-higher types get no normal attack effect preloaded
		// here.
		if ((int)entity.Type.type < (int)Com_TypeData.Com_EntityType.boss)
		{
			Loader.LoadPrefab ("Effects/" + entity.AttackAnim.Anim.src_path, ECS.PreloadTrans, ( ret ) => {
                (ret as GameObject).SetActiveEx (false);
            });
		}

		//预加载动画
		//技能效果动画预加载
		foreach (KeyValuePair<Com_SkillTrigger.SkillActivityType,List<Com_Skill>> item in entity.Skills)
		{
			foreach (Com_Skill skill in item.Value)
			{
        
                Loader.LoadPrefab ("Effects/" + skill.skillAnim.Anim.src_path, ECS.PreloadTrans, ( ret ) => {
                    GameObject sk = ret as GameObject;
                    sk.SetActiveEx (false);
                    //预加载子目标
                    EffectActionTarget [] list = sk.GetComponentsInChildren<EffectActionTarget> ();
                    foreach (EffectActionTarget item2 in list) {
                        GameObject obj = GameObject.Instantiate (item2.特效,ECS.PreloadTrans);
                        obj.SetActiveEx (false);
                    }
                });
            }
        }

        //加载普攻的buff
        AssetsLoadMgr.I.PreLoad("Atlas/Buff");

		EffectAction.Preloading = false;
    }

    public override void Update ()
    {
        //进行一个及时的预加载，防止有比较大的资源一次性加载，在动画播放的时候出现同步加载的情况
         if(RealPreloads.Count>0)
         {
                EffectAction.Preloading = true;

                string prefab_path = RealPreloads.First.Value;
                RealPreloads.RemoveFirst();

                EffectAction.Preloading = true;
    			EffectTimeline tt = ECS.PlayEffect(prefab_path,ECS.PreloadTrans.GetComponent<ActionEventSendObject>(),null);
    			tt.Preload();
                EffectAction.Preloading = false;
         }
    }

}
