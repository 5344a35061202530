/*
 * Turns one action of a battle entity into a Com_DamageData holding one DamageUnit per target:
 * damage, heal, or an empty buff marker. The entry points first pick targets, either the nearest
 * foe for a normal attack or the skill's targeter for a skill. One of the three Create methods
 * then rolls a single stop chance for the whole action and, if it passes, fills a unit per target.
 * Damage runs a fixed chain: base value, target damage rate, element restraint, element bonus and
 * resistance, buff tags, then defense, each multiplying the running value and adding to the unit's
 * log. Miss and crit rolls are separate public helpers that this chain does not call.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class System_Damage:BattleECSSystem
{
     //创建一个普通攻击伤害
    public Com_DamageData CreateAttackDamage(BattleEntity src)
    {
        //找一个攻击目标
        System.Collections.Generic.List<BattleEntity> units = new System.Collections.Generic.List<BattleEntity>();
        // Only one target is taken: the nearest one found for the attacker's team. The attack uses
        // multiplier 1.0, no flat base and the attacker's own element.
        BattleEntity t = ECS.Position.FindNear(src.Team.team);
        units.Add(t);

        return CreateDamage(src,units,1.0f,0,src.Info.element);
    }
    
    //创建一个技能伤害，会考虑多目技能需要多动画对应多目标的情况
    public Com_DamageData CreateSkillDamage(BattleEntity src,Com_Skill skill)
    {
        //先获取目标
        System.Collections.Generic.List<BattleEntity> units = new System.Collections.Generic.List<BattleEntity>();
        ECS.Target.Get(src,skill.targeter,src.Team.team,units,BuffType.smoke_skill);

        //如果没有目标，并且技能是切入特写，则不发动技能。防止切入特写中，敌方全部死亡
        if(units.Count==0 && skill.skillAnim.Anim.cut_in==1)
        {
            return null;
        }

        Utils.Log("技能"+skill.config.skill_id+"准备中……");
        //伤害计算
        if(skill.type == Com_Skill.SkillType.Damage)
        {
            return CreateDamage(src,units,skill.rate,skill.config.skill_base,skill.config.element);
        }
        else if(skill.type == Com_Skill.SkillType.Health)
        {
            return CreateHeath(src,units,skill.rate,skill.config.skill_base);
        }
        else
        {
            return CreateBuff(src,units);
        }
       
    }

    //创建一个伤害数据
    public Com_DamageData CreateDamage(BattleEntity src,List<BattleEntity> targets,float skill,int skill_base,int damageelement)
    {
        Com_DamageData data = new Com_DamageData();
        //计算是否打断行动
        CalculateStopChance(src,data);
        // One stop roll covers the whole action. A stopped action returns with is_stop set and no
        // targets filled.
        if(data.is_stop == true)
        {
            return data;
        }

        foreach (var item in targets) 
        {
            Com_DamageData.DamageUnit du = new Com_DamageData.DamageUnit();
    		CalculateDamage (src, item, du, skill, skill_base, damageelement);
            Utils.Log(du.log);
            data.targets[item] = du;
		}
		return data;
    }

    //创建一个治疗数据
    public Com_DamageData CreateHeath(BattleEntity src,List<BattleEntity> targets,float skill,int skill_base)
    {
        Com_DamageData data = new Com_DamageData();
        CalculateStopChance(src,data);
        if(data.is_stop == true)
        {
            return data;
        }

        foreach (var item in targets) 
        {
            Com_DamageData.DamageUnit du = new Com_DamageData.DamageUnit();
    		CalculateHealth (src, item, du, skill, skill_base);
            Utils.Log(du.log);
            du.type = Com_DamageData.DamageUnit.DamageType.Heal;

            data.targets[item] = du;
		}
		return data;
    }

    //创建一个状态数据
    public Com_DamageData CreateBuff(BattleEntity src,List<BattleEntity> targets)
    {
        Com_DamageData data = new Com_DamageData();
        CalculateStopChance(src,data);
        if(data.is_stop == true)
        {
            return data;
        }

        foreach (var item in targets) 
        {
            Com_DamageData.DamageUnit du = new Com_DamageData.DamageUnit();
            du.log = "上了一个buff/debuff";
            Utils.Log(du.log);

            //  未加任何数据就是什么都不会做。什么都不会做也可以作为一个数据参数让状态产生显示。
            du.type = Com_DamageData.DamageUnit.DamageType.None;
            data.targets[item] = du;
		}
		return data;
    }

    //计算某个单位受到的伤害
    private void CalculateDamage (BattleEntity src, BattleEntity target, Com_DamageData.DamageUnit damage, float skill, int skill_base, int damageelement)
    {

        // This is an enum comparison: only types ordered below boss get the attacker/target header
        // line in the log.
        if((int)src.Type.type < (int)Com_TypeData.Com_EntityType.boss)
        {
            damage.log += src.Team.team+"队位置" + src.Position.posIndex + "的" + src.Info.name + " 对 "+target.Team.team+"队位置" + target.Position.posIndex + "的" + target.Info.name + " 造成伤害\n";
        }

        damage.type = Com_DamageData.DamageUnit.DamageType.Damage;
        damage.restraint = Com_DamageData.DamageUnit.ElementRestraint.Normal;
		// Order matters only for the logged steps, because every later step multiplies value, and
		// the flat skill base added inside CalculateValue is scaled by each of them. Example: 1900
		// × 1.25 × 1.2 × 0.867 × 1.32 × 0.667 ≈ 2174.
		CalculateValue (src, target, damage, skill, skill_base);
        CalculateDamageRate(src, target, damage);
        damage.log += "进攻合算："+damage.value+ "\n";
		CalculateElement (src, target, damage, damageelement);
 
        damage.log += "元素相克合算：" + damage.value+ "\n";
		CalculateElementAdd (src, target, damage, damageelement);
        damage.log += "元素加成合算：" + damage.value+ "\n";

         CalculateTag(src, target, damage);
        damage.log += "tag加成合算：" + damage.value+ "\n";

		CalculateDefense (src, target, damage);
		damage.log += "减伤合算：" + damage.value;
    }

    //计算某个单位受到的治疗
    private void CalculateHealth (BattleEntity src, BattleEntity target, Com_DamageData.DamageUnit damage, float skill, int skill_base)
    {
        damage.log += src.Team.team+"队位置" + src.Position.posIndex + "的" + src.Info.name + " 对 "+target.Team.team+"队位置" + target.Position.posIndex 
                            + "的" + target.Info.name + " 进行治疗\n";

        damage.type = Com_DamageData.DamageUnit.DamageType.Heal;

        CalculateValue (src, target, damage, skill, skill_base);
        // Healing starts from the same base value as damage, then scales by the healer's heal_rate
        // and the target's recover_rate, both per mille on top of 1. For example, 200 and 100 give
        // 1.2 × 1.1 = 1.32. No element, tag or defense step applies.
        float healrate = ECS.GetParam (src, BuffType.heal_rate) / 1000f + 1;
        float recoverrate = ECS.GetParam (target, BuffType.recover_rate) / 1000f + 1;
        //治疗：卡牌恢复力%* 技能倍率% * 明细恢复力% * 治疗提升% * 技能效果提升% * 治疗减少%
        damage.value *= healrate * recoverrate;
        damage.log += "治疗合算："+damage.value+ "\n";
    }

	//计算技能效果 //Val(初始面数值)*技能倍率* 心情面数值比例 + 技能基础值
	
	private void CalculateValue(BattleEntity src, BattleEntity target, Com_DamageData.DamageUnit damage, float skill, int skill_base)
	{
		// The base value is attack × (1 + skill_rate/1000) × skill multiplier × mood factor + flat
		// base. Example: attack 1000, skill_rate 200, multiplier 1.5, mode 50 and base 100 give
		// 1000 × 1.2 × 1.5 × 1.0 + 100 = 1900.
		int val = ECS.GetParamRate (src, BuffType.attack);
        damage.log += "攻击力："+val+ "\n";

        float skillup = ECS.GetParam (src, BuffType.skill_rate) / 1000f + 1;
        damage.log += "技能倍率：" +skill+ "\n";
        damage.log += "技能效果提升：" +skillup+ "\n";

		// The mood factor is (mode × 0.2 + 90) / 100. Mode 0 gives 0.9, mode 50 gives 1.0 and mode
		// 100 gives 1.1; entities without a Mode use 1.0.
		float ment = src.Mode != null ? (src.Mode.mode*0.2f + 90.0f) / 100.0f : 1.0f;
        damage.log += "心情值影响比例：" +ment+ "\n";

		damage.value = val*skillup*skill*ment + skill_base;
	}

	public bool CalculateMiss(BattleEntity src, BattleEntity target, Com_DamageData.DamageUnit damage)
	{
		// Null attackers and boss-or-higher attackers never miss.
		if (src == null || src.Type.type >= Com_TypeData.Com_EntityType.boss) {
			return false;
		}

        // 骰子1：与命中率比较
        // 骰子2：与闪避率比较
        double dice1 = Utils.Rand.NextDouble();
        double dice2 = Utils.Rand.NextDouble();
        // Hit rate is 1 plus hit_down_rate per mille. At 0, dice1 (NextDouble, in [0,1)) never
        // reaches it, so only the dodge roll decides. At -200 it becomes 0.8, giving a 20% miss
        // from the first roll.
        float hitRate = src == null ? 1f : ECS.GetParam(src, BuffType.hit_down_rate) / 1000f + 1; // 命中率
        // Dodge is the target's miss value per mille: 150 gives 0.15, so any dice2 ≤ 0.15 misses.
        float avoidRate = ECS.GetParam(target, BuffType.miss) / 1000f; // 闪避率

        // 未命中条件：dice1 >= hitRate 或 dice2 <= avoidRate
        var isMiss = dice1 >= hitRate || dice2 <= avoidRate;
        Utils.Log($"目标闪避判定：骰子1={dice1}，命中={hitRate}；骰子2={dice2}，闪避={avoidRate}；结果={(isMiss ? "未命中" : "命中")} \n");
        return isMiss;
	}

    //判定目标是否行动完毕
    private void CalculateStopChance(BattleEntity src, Com_DamageData data)
    {
        if (src.Type.type>=Com_TypeData.Com_EntityType.boss)
        {
            return;
        }
        // stop_chance is per mille, and boss-or-higher entities return before this roll. For
        // example, 300 stops the action whenever the roll is below 0.3.
        float stopChance = ECS.GetParam(src, BuffType.stop_chance) / 1000f;
        double dice = Utils.Rand.NextDouble();
        if (dice < stopChance)
        {
            data.is_stop = true;
            Utils.Log(src.Team.team+"队位置" + src.Position.posIndex + "的行动，被昏迷停止了:"+dice+"<"+stopChance);
        }
        else
        {
            data.is_stop = false;
            Utils.Log(src.Team.team+"队位置" + src.Position.posIndex + "的行动:"+dice+">="+stopChance);
        }
    }




    //属性伤害计算。属性互克关系是写死的，互克时，攻击某个属性方会有加伤和减伤
    private void CalculateElement(BattleEntity src, BattleEntity target, Com_DamageData.DamageUnit damage, int damageelement)
    {
        // Restraint resets to Normal and the factor to 1.0, so pairs not listed below, including
        // same-element hits, stay neutral.
        damage.restraint = Com_DamageData.DamageUnit.ElementRestraint.Normal;
		float val = 1.0f;
		// Fire, water and grass form a triangle. Hitting the element you beat gives 1.2 and
		// ToRestraint; hitting the one that beats you gives 0.8 and BeRestraint.
		if (damageelement == (int)Com_TypeData.Com_ElementType.火) { //火克草，水克火
			if (target.Info.element == (int)Com_TypeData.Com_ElementType.草) {
                damage.restraint = Com_DamageData.DamageUnit.ElementRestraint.ToRestraint;
				val = 1.2f ;
			} else if (target.Info.element == (int)Com_TypeData.Com_ElementType.水) {
                damage.restraint = Com_DamageData.DamageUnit.ElementRestraint.BeRestraint;
				val = 0.8f ;
			}
		}
		if (damageelement == (int)Com_TypeData.Com_ElementType.水) { //水克火，草克水
			if (target.Info.element == (int)Com_TypeData.Com_ElementType.火) {
                damage.restraint = Com_DamageData.DamageUnit.ElementRestraint.ToRestraint;
				val =  1.2f;
			} else if (target.Info.element == (int)Com_TypeData.Com_ElementType.草) {
                damage.restraint = Com_DamageData.DamageUnit.ElementRestraint.BeRestraint;
				val =  0.8f;
			}
		}
		if (damageelement == (int)Com_TypeData.Com_ElementType.草) { //草克水，火克草
			if (target.Info.element == (int)Com_TypeData.Com_ElementType.水) {
                damage.restraint = Com_DamageData.DamageUnit.ElementRestraint.ToRestraint;
				val =  1.2f;
			} else if (target.Info.element == (int)Com_TypeData.Com_ElementType.火) {
                damage.restraint = Com_DamageData.DamageUnit.ElementRestraint.BeRestraint;
				val =  0.8f;
			}
		}
		// Light and dark depend on the target's team, not only on the pair. Hitting team 1, the
		// enemy side, gives 1.2 and ToRestraint; hitting any other team gives 0.8 and BeRestraint.
		if (damageelement == (int)Com_TypeData.Com_ElementType.光 ) { //光克暗影，暗影克暗影
			if (target.Info.element == (int)Com_TypeData.Com_ElementType.暗影) {				
                if(target.Team.team == 1)
                {
                    damage.restraint = Com_DamageData.DamageUnit.ElementRestraint.ToRestraint;
                    val =  1.2f;
                }
                else
                {

                    damage.restraint = Com_DamageData.DamageUnit.ElementRestraint.BeRestraint;
                    val =  0.8f;
                }
			}             
		} 
		if (damageelement == (int)Com_TypeData.Com_ElementType.暗影) { //光克暗影，暗影克暗影
			if (target.Info.element == (int)Com_TypeData.Com_ElementType.光) {
                if(target.Team.team == 1)
                {
                    damage.restraint = Com_DamageData.DamageUnit.ElementRestraint.ToRestraint;
                    val =  1.2f;
                }
                else
                {

                    damage.restraint = Com_DamageData.DamageUnit.ElementRestraint.BeRestraint;

                    val =  0.8f;
                }

            }             
		} 

        // The colour marker is chosen by the restraint outcome and only changes the log text.
        string colorstr = "#$d9e8ea33$#";
        if(damage.restraint == Com_DamageData.DamageUnit.ElementRestraint.ToRestraint)
        {
            colorstr = "#$2a62ed$#";
        }
        else if(damage.restraint == Com_DamageData.DamageUnit.ElementRestraint.BeRestraint)
        {
            colorstr = "#$15b127f2$#";
        }
        damage.log += "克制关系：" + damageelement + "=>" + target.Info.element + colorstr + "\n";
		damage.value *= val;
    }

	//计算属性伤害。 火与其他属性的属性伤害 = 火属性伤害面数值 * 对目标属性伤害比例  * 对目标属性抗性
	private void CalculateElementAdd(BattleEntity src, BattleEntity target, Com_DamageData.DamageUnit damage, int damageelement)
	{
		// Keys are built from the element number: element 2 reads element_2_attack from the
		// attacker and element_2_defense from the target.
		var key = "element_" + damageelement + "_attack";
		float val = ECS.GetParam(src, key)/1000f + 1f;
        damage.log += "元素"+damageelement+"加成："+val+ "\n";

		key = "element_" + damageelement + "_defense";
		float def = ECS.GetParam(target, key)/1000f;
        // Negative resistance is clamped to 0, so the divisor 1 + def never drops below 1.
        // Example: bonus 300 and resistance 500 give 1.3 × 1/1.5 ≈ 0.867.
        if(def < 0)
        {
            def = 0;
        }
        damage.log += "元素"+damageelement+"抗性："+def+"("+(1 / ( 1 + def ))+")\n";

        damage.value *= val * ( 1 / ( 1 + def ));
	}

	//计算我方tag与地方tag相关的伤害
	private void CalculateTag(BattleEntity src, BattleEntity target, Com_DamageData.DamageUnit damage)
	{
		//得到所有tag
        float tagup = 1;
		// A set is used so that a tag carried by several of the target's buffs counts once.
		System.Collections.Generic.HashSet<string> tags = new System.Collections.Generic.HashSet<string>();

		foreach (Com_BuffData buff in target.Buffs)
		{
			foreach (string tag in buff.tags)
			{
				tags.Add(tag);
			}
		}

		//计算 tag+ 增伤
		foreach (string tag in tags)
		{
			// Each distinct target tag adds the attacker's damage_tag_rate_<tag>, per mille, to a
			// factor starting at 1; for example, one tag at 200 gives 1.2.
			var tagKey = "damage_tag_rate_" + tag;
            float tv = ECS.GetParam(src, tagKey)/1000f;
            tagup += tv;
            damage.log += "目标处于"+tag+"时的伤害加成"+tv+"\n";
		}
        //损坏值不能为负
        if(tagup < 0)
        {
            tagup = 0;
        }

        //计算自己buff的tag增伤
        float tagdown = 1;

		//得到所有tag
		tags.Clear();

		// The second factor uses the attacker's own buff tags, read as src_tag_damage_rate_<tag>
		// from the attacker.
		foreach (Com_BuffData buff in src.Buffs)
		{
			foreach (string tag in buff.tags)
			{
				tags.Add(tag);
			}
		}

		//计算 tag+ 增伤
		foreach (string tag in tags)
		{
			var tagKey = "src_tag_damage_rate_" + tag;
            float tv = ECS.GetParam(src, tagKey)/1000f;
			tagdown += tv;
             damage.log += "攻击者处于"+tag+"时的伤害加成"+tv+"\n";
		}
        //损坏值不能为负
        if(tagdown < 0)
        {
            tagdown = 0;
        }

        // Both factors are clamped at 0 above, so this step can zero the value but never flip its
        // sign. Example: 1.2 × 1.1 = 1.32.
        damage.value *= tagup * tagdown;
	}

    public int CalculateCrit (BattleEntity src, BattleEntity target, int damage)
    {
        // Crit chance is crit per mille turned into a percentage (250 → 25.0) and compared with a
        // roll modulo 100. A crit multiplies by 2 + crit_damage/1000, so 500 gives 2.5 and 1000
        // damage becomes 2500, truncated to int.
        float crite = ECS.GetParam (src, BuffType.crit)/10f;
        int val = Utils.Rand.Next () % 100;
        if (val < crite) {
            float cv = ECS.GetParam (src, BuffType.crit_damage) / 1000f + 2f;
            return (int)(damage * cv);
        }

        return damage;
    }

	private void CalculateDefense(BattleEntity src, BattleEntity target, Com_DamageData.DamageUnit damage)
	{
		// Defense per mille becomes a divisor: 500 gives 1/1.5 ≈ 0.667, so extra defense has
		// diminishing effect. Because it is clamped at 0, it never raises damage.
		float def = ECS.GetParamRate (target, BuffType.defense)/1000f;
        if (def < 0) {
            def = 0;
        }
        damage.log += "目标减伤："+def+"("+(1 / ( 1 + def ))+")\n";
		damage.value *= 1 / ( 1 + def );// 减伤计算只算属性，不参与buff
	}

    //增伤比例都加在这个字段上，比较好计算
	private void CalculateDamageRate(BattleEntity src, BattleEntity target, Com_DamageData.DamageUnit damage)
	{
		// The target's damage_rate per mille raises damage taken: 250 gives ×1.25, and -1000 or
		// lower is clamped to ×0.
		float rate = ECS.GetParam(target, BuffType.damage_rate)/1000f + 1f;
        if(rate < 0)
        {
            rate = 0;
        }
        damage.log += "伤害加深："+rate +"(" +(1 / ( 1 + rate ))+")\n";
        damage.value *= rate;
	}
}
