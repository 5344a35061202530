/*
 * Builds buff records from skill configs, applies them to battle entities and ticks their timers
 * each frame. Lasting buffs sit in each entity's Buffs list and add their property values into
 * entity.Add, which RemoveBuff takes back out. Type-3 buffs are never stored: ActiveBuff applies a
 * single instant effect for them. Shield-like properties (absorbed, reflect, shield, suck) never
 * go into entity.Add; CalculateDamage uses them when damage arrives. Buffs given during a cut-in
 * skill are held in waitCutinBuffs until Update runs in the Wait state.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

// Buff系统
public class System_Buff : BattleECSSystem
{
    /// <summary>
    /// Buffs held back because the receiving entity was playing a cut-in skill; each has waitCutin
    /// set to that entity. Update applies them later, and both clear methods drop any still
    /// waiting.
    /// </summary>
    private List<Com_BuffData> waitCutinBuffs = new List<Com_BuffData>();
    /// <summary>
    /// Turns a passive sub-skill into a buff that never expires (infiniteTime), has type 2, is
    /// hidden (isshow false), cannot be dispelled and is kept by ClearBuffsAtBattleEnd.
    /// PropertyRate.Calculate then fills the buff's property values.
    /// </summary>
    public Com_BuffData Create(SubSkillConfig cfg)
    {
        var data = new Com_BuffData();
        data.buff_id = cfg.sub_skill_id;
        data.issubskill = true;
        data.cond = cfg.Condition;
        data.infiniteTime = true;// 持续时间无限
        data.duration = 0;
        data.isclear = false;
        data.isshow = false;
        data.relieve_enabled = false;
        data.type = 2;
        data.is_boss_resist = false;
        data.info = cfg.description;
        data.name = cfg.name;
        data.resConfig = ConfigModel<ResourcesConfig>.Get(cfg.resource_id);
        cfg.PropertyRate.Calculate(data);
        return data;
    }

    /// <summary>
    /// 技能配置转为buff数据
    /// </summary>
    /// <param name="cfg"></param>
    /// <returns></returns>
    public Com_BuffData Create(SkillEffectConfig cfg)
    {
        var data = new Com_BuffData();
        data.buff_id = cfg.buff_id;
		data.cond = cfg.AfterEffectCondition;
        data.infiniteTime = false;
        data.duration = cfg.duration/1000f;
        data.interval = cfg.interval/1000f;
        data.isclear = true;
        data.isshow = cfg.type < 3;
        data.relieve_enabled = cfg.relieve_enabled == 1;
        data.anime_player = cfg.anime_player;
        data.anime_target = cfg.anime_target;
        data.buffeffect_add = cfg.buffeffect_add;
        data.buffeffect_running = cfg.buffeffect_running;
        data.buff_effect_remove = cfg.buff_effect_remove;
        data.buffeffect_trigger = cfg.buffeffect_trigger;
        data.buff_anime = cfg.buff_anim;
        data.type = cfg.type;
        data.is_boss_resist = cfg.is_boss_resist == 0 ? false : true;
        data.info = cfg.description;
        data.name = cfg.buff_name;
        data.resConfig = ConfigModel<ResourcesConfig>.Get(cfg.resource_id);
        cfg.PropertyRate.Calculate(data);
        return data;
    }

    /// <summary>
    /// 波次结束
    /// </summary>
    public void ClearBuffsAtWaveEnd()
    {
        foreach (var p in ECS.EntityManager.users)
        {
            foreach (var d in p.Value.Buffs)
            {
                // 非无尽的 且非永久状态
                if (!d.infiniteTime && d.type < 2)
                {                    
                    d.time = d.duration;
                }
            }
        }        
        this.waitCutinBuffs.Clear();
    }

    /// <summary>
    /// 战斗结束
    /// </summary>
    public void ClearBuffsAtBattleEnd()
    {
        foreach (var p in ECS.EntityManager.activeEntitys)
        {
            for (var i = p.Buffs.Count - 1; i >= 0; i--) 
            {
                var d = p.Buffs[i];
                if (!d.infiniteTime)
                {
                    RemoveBuff(p, i);
                }
            }
        }        
        this.waitCutinBuffs.Clear();
    }

    public void ClearBuffAtDeath()
    {
    }

    /// <summary>
    /// damage.buffs maps each target to the effect configs waiting for it. filter -1 applies all of
    /// them, 0 skips types 0 and 1, and 1 skips type 2. Applied configs are removed from the list;
    /// configs that were skipped stay, so a later call with another filter can still apply them.
    /// Nothing happens if the source is dead.
    /// </summary>
    public void AddBuff(BattleEntity src, Com_DamageData damage, int filter = -1)
    {
        if (src.Status != null && src.Status.action == Com_Status.Action.Death)
        {
            return;
        }
        
        foreach (var p in damage.buffs)
        {	
            var list = p.Value;
            // The loop runs backwards because list.RemoveAt(i) takes each config out once it has
            // been applied.
            for (var i = list.Count-1; i >= 0; i--)
            {
                var cfg = list[i];
                if (p.Key.Status.action == Com_Status.Action.Death)
                {
                    continue;
                }

                if (filter == 0)
                {
                    if (cfg.type == 0 || cfg.type == 1)
                    {
                        continue;
                    }
                }
                else if (filter == 1 && cfg.type == 2)
                {
                    continue;
                }
                
                Com_BuffData buff = null;
                // When is_overlying is 0, a buff already held with the same id is removed first,
                // so the new one replaces it and its timer starts again. Otherwise the new buff is
                // added beside any copies already there.
                if (cfg.is_overlying == 0)
                {
                    int j = -1;
                    buff = this.FindBuff(p.Key, cfg.buff_id, ref j);//寻找是不是已拥有相同ID
                    if (buff != null)
                    {
                        Utils.Log("Buff叠加" + cfg.buff_id);
                        RemoveBuff(p.Key, j); // 移除已有的
                    }
                    buff = null;
                }

                if (buff == null)
                {
                    buff = Create(cfg);
                }

                // Every new buff starts with elapsed time zero. ActiveBuff relies on this: flat
                // properties are added only while time < interval.
                buff.time = 0;
                buff.src = src;
                Utils.Log("准备添加buff:" + cfg.buff_id);
                AddBuff(p.Key, buff);
                list.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Adds one ready buff to an entity. A type-0 buff that arrives while the entity is casting a
    /// skill with a cut-in timeline is queued, unless a different queued buff with the same id
    /// exists whose config does not stack. In that case the new buff is dropped.
    /// </summary>
    public void AddBuff(BattleEntity entity, Com_BuffData buff)
    {
        if (buff.type == 0 && entity.Status.action == Com_Status.Action.Skill)
        {
            foreach (var d in this.waitCutinBuffs)
            {
                if (d != buff && d.buff_id == buff.buff_id)
                {
                    var cfg = ConfigModel<SkillEffectConfig>.Get(buff.buff_id);
                    if (cfg.is_overlying == 0)
                    {
                        return;
                    }
                }
            }

            foreach (var t in entity.Timelines)
            {
                if (t.BattleAnim.cut_in > 0)
                {
                    buff.waitCutin = entity;
                    this.waitCutinBuffs.Add(buff);
                    return;
                }
            }
        }

        #region 免疫

        // The resist chance is the per-mille parameter, so boss_resist 250 gives a 25% chance that
        // the buff is refused.
        if (buff.is_boss_resist)
        {
            var rate = ECS.GetParam(entity, BuffType.boss_resist) / 1000f;
            if (Utils.Rand.NextDouble() < rate)
            {
                Utils.Log(entity.Info.name + "添加debuff:" + buff.buff_id + "时被目标抵抗了");
                return;
            }
        }

        // Each tag on the buff gets its own immunity roll from the parameter "immunity_tag_" plus
        // the tag. The first roll that succeeds refuses the buff.
        foreach (var tag in buff.tags)
        {
            var name = "immunity_tag_" + tag;
            if (Utils.Rand.NextDouble() < ECS.GetParam(entity, name) / 1000f)
            {
                Utils.Log(entity.Info.name + "添加debuff:" + buff.buff_id + "时被目标抵抗了");
                return;
            }
        }
        
        #endregion

        Utils.Log(entity.Info.name + "添加buff:" + buff.buff_id);
        // Type-3 buffs are applied once and never stored, so Update never ticks them and
        // RemoveBuff never sees them.
        if (buff.type != 3)
        {
            // 添加buff区
            entity.Buffs.Add(buff);
        } 
        // 激活buff
        this.ActiveBuff(entity, buff);

        // 主动技BUFF
        if (!buff.issubskill)
        {   
            {
                // The add and running effects play here only when anime_player is 0. The running
                // effect is saved on the buff so that RemoveBuff can destroy it.
                if (buff.anime_player == 0)
                {
                    this.PlayBuffEffect(entity, buff, buff.buffeffect_add, false);
                    this.PlayBuffEffect(entity, buff, buff.buffeffect_running, true);
                }
            }
            // 播放人物动作
            {
                if (buff.buff_anime != string.Empty)
                {
                    entity.Spine.Unit.PlayAnimation(buff.buff_anime, true, false);
                }                
            }
        }
    }

    /// <summary>
    /// 激活buff
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="buff"></param> 
    private void ActiveBuff(BattleEntity entity, Com_BuffData buff)
    {
        // Shield-like buffs change no stats here. CalculateDamage reads their values directly when
        // damage arrives, and RemoveBuff skips undoing them for the same reason.
        if (buff.property[BuffType.absorbed] > 0 || buff.property[BuffType.reflect] > 0 || buff.property[BuffType.shield] > 0 || buff.property[BuffType.suck] > 0)
        {
            return;
        }

        if (buff.property[BuffType.knockback] != 0)
        {
            entity.Spine.Unit.Knockback(buff.src, (int) buff.property[BuffType.knockback]);
        }
        else if (buff.type == 3)
        {
            if (buff.property[BuffType.relieve_debuff] > 0)
            {
                // Each count removes the first dispellable buff of type 0 or 1 found in list
                // order. A value of 2 removes up to two.
                for (var i = 0; i < buff.property[BuffType.relieve_debuff]; i++)
                {
                    for (var j = 0; j < entity.Buffs.Count; j++)
                    {
                        var cfg = entity.Buffs[j];
                        if (cfg.type < 2 && cfg.relieve_enabled)
                        {
                            RemoveBuff(entity, j);
                            break;
                        }
                    }
                }
                // 驱散后立刻刷新它
                this.UpdateBuffIcons();
            }
            else if (buff.property[BuffType.relieve_buff] > 0)
            {
                for (var i = 0; i < buff.property[BuffType.relieve_buff]; i++)
                {
                    for (var j = 0; j < entity.Buffs.Count; j++)
                    {
                        var cfg = entity.Buffs[j];
                        if (cfg.type == 2 && cfg.relieve_enabled)
                        {
                            RemoveBuff(entity, j);
                            break;
                        }
                    }
                }
                // 驱散后立刻刷新它
                this.UpdateBuffIcons();
            }
            else if (buff.property[BuffType.trump_power] > 0)
            {
                ECS.Trump.AddPower(entity, (int) buff.property[BuffType.trump_power]);
            }
            else if (buff.property[BuffType.trump_power_rate] > 0)
            {
                ECS.Trump.AddPowerRate(entity, (int) buff.property[BuffType.trump_power_rate]);
            }
            else if (buff.property[BuffType.heal] > 0)
            {
                Utils.Log("BUFF" + buff.buff_id + "对" + entity.Info.name + "造成瞬间" + buff.property[BuffType.heal] + "‰治疗");
                // Heal = source attack × heal‰ × (1 + target recover_rate‰). For example, attack
                // 1000, heal 300 and recover_rate 200 give 1000 × 0.3 × 1.2 = 360.
                this.PlayHot(buff.src, entity, (int) (ECS.GetParamRate(buff.src, BuffType.attack) * buff.property[BuffType.heal] / 1000f * (ECS.GetParam(entity, BuffType.recover_rate) / 1000f + 1f)));
            }
            else if (buff.property[BuffType.damage] > 0)
            {
                Utils.Log("BUFF" + buff.buff_id + "对" + entity.Info.name + "造成瞬间" + buff.property[BuffType.damage] + "‰伤害");
                this.PlayDot(buff.src, entity, (int)(ECS.GetParamRate(buff.src, BuffType.attack) * buff.property[BuffType.damage] / 1000f * (ECS.GetParam(entity, BuffType.damage_rate) / 1000f + 1f)));
            }
            
            return;
        }

        // This runs both when the buff is added and on every interval tick from Update.
        foreach (var p in buff.property.values)
        {
            // The hot/dot total is split across the ticks. With attack 2000, value 500, duration 5
            // and interval 1, there are 5 ticks of 2000 × 500 / 1000 / 5 = 200 each. Each tick
            // adds to entity.Add, and Update pays out that amount and sets it back to zero.
            if (p.Key == BuffType.hot.ToString() || p.Key == BuffType.dot.ToString())
            {
                var attack = ECS.GetParamRate(buff.src, BuffType.attack);
                int iTimes = (int) (buff.duration / buff.interval);
                entity.Add.values[p.Key] += (int)(attack*p.Value / 1000f / iTimes);
            }
            else if (buff.interval <= 0 || buff.time < buff.interval)
            {
                entity.Add.values[p.Key] += p.Value;
            }
        }
    }

    /// <summary>
    /// 扣血
    /// </summary>
    /// <param name="src"></param>
    /// <param name="target"></param>
    /// <param name="input"></param>
    /// <returns></returns>
    public int CalculateDamage(BattleEntity src, BattleEntity target, int input)
    {
        var absorb = 0;
        var suck = 0;
        var reflect = 0;
        // Sorts by elapsed time, oldest buffs last. The backward loop therefore uses up the oldest
        // layers first.
        target.Buffs.Sort((x, y) => { return x.time - y.time > 0 ? 1 : -1; });
        for (var i = target.Buffs.Count - 1; i >= 0; i--)
        {
            var cfg = target.Buffs[i];
            if (cfg.property[BuffType.absorbed] > 0)
            {
                if (input > cfg.property[BuffType.absorbed])
                {
                    input -= (int)cfg.property[BuffType.absorbed];
                    absorb += (int)cfg.property[BuffType.absorbed];
                    ECS.Buff.RemoveBuff(target, i);
                }
                else
                {
                    cfg.property[BuffType.absorbed] -= input;
                    absorb += input;
                    input = 0;
                }
            }
            if (cfg.property[BuffType.reflect] > 0)
            {
                if (input > cfg.property[BuffType.reflect])
                {
                    input -= (int)cfg.property[BuffType.reflect];
                    reflect += (int)cfg.property[BuffType.reflect];
                    ECS.Buff.RemoveBuff(target, i);
                }
                else
                {
                    cfg.property[BuffType.reflect] -= input;
                    reflect += input;
                    input = 0;
                }
            }

            if (cfg.property[BuffType.shield] > 0)
            {
                if (input > cfg.property[BuffType.shield])
                {
                    input -= (int)cfg.property[BuffType.shield];
                    ECS.Buff.RemoveBuff(target, i);
                }
                else
                {
                    cfg.property[BuffType.shield] -= input;
                    input = 0;
                }
            }
        }

        if (src != null)
        {
            // Suck on the attacker's buffs is a per-mille share of the damage that got past the
            // target's layers. Suck 100 with 200 damage left shows a heal of 20 on the attacker.
            foreach (var p in src.Buffs)
            {
                if (p.property[BuffType.suck] > 0)
                {
                    suck += (int)(p.property[BuffType.suck] * input/1000f);
                }
            }
        }
        
        if (suck > 0)
        {
            var cb = src.Spine.Unit.CreateDamageText(TargetConfig.HitConfig, Com_DamageData.DamageUnit.DamageType.Heal);
            cb.Value = suck;
            cb.PlayDamage(src.Spine.Unit);
        }

        if (absorb > 0)
        {
            var cb = target.Spine.Unit.CreateDamageText(TargetConfig.HitConfig, Com_DamageData.DamageUnit.DamageType.Heal);
            cb.Value = absorb;
            cb.PlayDamage(target.Spine.Unit);
        }

        if (reflect > 0 && src != null && src.Spine != null && src.Spine.Unit != null && src.Spine.Unit.Spine != null)
        {
            var cb = src.Spine.Unit.CreateDamageText(TargetConfig.HitConfig, Com_DamageData.DamageUnit.DamageType.Damage);
            cb.Value = reflect;
            cb.PlayDamage(src.Spine.Unit);
        }
        return input;
    }

    /// <summary>
    /// Returns the first buff in list order whose given property is positive, or null.
    /// CalculateDamage sorts this list, so the order can change.
    /// </summary>
    public Com_BuffData GetBuff(BattleEntity entity, BuffType buff)
    {
        for (var i = 0; i < entity.Buffs.Count; ++i)
        {
            if (entity.Buffs[i].property[buff] > 0)
            {
                return entity.Buffs[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Undoes a buff's stat contribution, ends its animation and effects, and then removes it. For
    /// hot and dot the whole pending total on the entity is set to zero rather than reduced. The
    /// shield-like guard covers the whole foreach, matching ActiveBuff, which never added those
    /// values.
    /// </summary>
    private void RemoveBuff(BattleEntity entity, int idx)
    {
        Com_BuffData buff = entity.Buffs[idx];
        if (!(buff.property[BuffType.absorbed] > 0 || buff.property[BuffType.reflect] > 0 || buff.property[BuffType.shield] > 0 || buff.property[BuffType.suck] > 0))
        foreach (var p in buff.property.values)
        {
            if (p.Key == BuffType.dot.ToString() || p.Key == BuffType.hot.ToString())
            {
                entity.Add.values[p.Key] = 0;
            }
            else
            {
                entity.Add.values[p.Key] -= p.Value;
            }
        }

        // A buff with a body animation set the entity's Spine animation when it was added, so the
        // unit goes back to idle here.
        if (!buff.issubskill)
        {   
            if (entity.Buffs[idx].buff_anime != string.Empty)
            {
                entity.Spine.Unit.ShowIdle();
            }
        } 
        
        if (buff.buffeffect_running_object != null)
        {
            GameObject.Destroy(entity.Buffs[idx].buffeffect_running_object);//删光特效
            entity.Buffs[idx].buffeffect_running_object = null;
        }
        if (!string.IsNullOrEmpty(buff.buff_effect_remove))
        {
            this.PlayBuffEffect(entity, buff, buff.buff_effect_remove, false);
        }
        Utils.Log(entity.Info.name + "移除buff:" + entity.Buffs[idx].buff_id);
        // RemoveAt must come last because every step above still reads entity.Buffs[idx].
        entity.Buffs.RemoveAt(idx);        
    }

    /// <summary>
    /// Runs only while the public status is Wait. It applies queued cut-in buffs, ticks timers,
    /// fires interval effects, removes expired buffs and buffs on dead entities, pays out the
    /// pending hot and dot, and refreshes the icons.
    /// </summary>
    public override void Update()
    {
        if(ECS.PublicStatus.status != Com_PublicStatus.Type.Wait)
        {
            return;
        }

        /////////处理加血/加伤害的持续性buff
        for (var i = waitCutinBuffs.Count - 1; i >= 0; i--) 
        {
            // Update has already returned for any status other than Wait, so every queued buff is
            // applied here and taken off the queue.
            if (ECS.PublicStatus.status != Com_PublicStatus.Type.Cutin)
            {
                this.AddBuff(this.waitCutinBuffs[i].waitCutin, this.waitCutinBuffs[i]);
                this.waitCutinBuffs.RemoveAt(i);
            }
        }

        foreach (var p in ECS.EntityManager.activeEntitys)
        {
            for (var i = p.Buffs.Count - 1; i >= 0; i--)
            {
                var buff = p.Buffs[i];
                if (p.Status.action == Com_Status.Action.Death)
                {
                    this.RemoveBuff(p, i);
                    continue;
                }
                if (!buff.infiniteTime)
                {				
                    if (buff.interval > 0)
                    {
                        // An interval tick fires when elapsed time passes a multiple of the
                        // interval. With interval 1, time 0.98 and deltaTime 0.05, the
                        // whole-interval count goes from 0 to 1 at time 1.03, so ActiveBuff runs
                        // once.
                        var times = (int) (buff.time / buff.interval);
                        buff.time += Time.deltaTime;
                        var times2 = (int) (buff.time / buff.interval);
                        if (times2 > times)
                        { 
                            // 每到一个间隙就执行一次硬性buff
                            this.ActiveBuff(p, buff);             
                        }
                    }
                    else
                    {
                        buff.time += Time.deltaTime;
                    }

                    if (buff.time >= buff.duration)
                    {
                        this.RemoveBuff(p, i);
                    }
                }
            }

            // Hot and dot are added up from every active buff during this frame and paid out as
            // one number, with no source, so these ticks count toward no attacker's statistics.
            if (p.Add.values[BuffType.hot] > 0)
            {
                this.PlayHot(null, p, p.Add.values[BuffType.hot]);
                p.Add.values[BuffType.hot] = 0;
            }

            if (p.Add.values[BuffType.dot] > 0)
            {
                this.PlayDot(null, p, p.Add.values[BuffType.dot]);
                p.Add.values[BuffType.dot] = 0;
            }
        }

        this.UpdateBuffIcons();
    }

    /// <summary>
    /// Shows a heal number at the target's hit bone and credits the source's heal statistic when
    /// there is a source.
    /// </summary>
    private void PlayHot(BattleEntity src, BattleEntity target, int value)
    {
        Utils.Log(target.Info.name + " 受到HOT治疗" + value);
        var ta = new TargetConfig();
        ta.坐标类型 = TargetConfig.TargetType.目标方hit骨骼;
        var cb = target.Spine.Unit.CreateDamageText(ta, Com_DamageData.DamageUnit.DamageType.Heal);
        cb.Value = value;
        if (src != null)
        {
            src.Statistics.heal += value;
        }

        cb.PlayDamage(target.Spine.Unit);
    }

    /// <summary>
    /// The number shown is the damage after the target's absorb, reflect and shield layers. The
    /// source and target statistics record the raw value before those layers.
    /// </summary>
    private void PlayDot(BattleEntity src, BattleEntity target, int value)
    {
        Utils.Log(target.Info.name + " 受到DOT伤害" + value);
        var ta = new TargetConfig();
        ta.坐标类型 = TargetConfig.TargetType.目标方hit骨骼;
        var cb = target.Spine.Unit.CreateDamageText(ta, Com_DamageData.DamageUnit.DamageType.Dot);
        cb.Value = this.CalculateDamage(src, target, value);
        if (src != null)
        {
            src.Statistics.attack += value;
            target.Statistics.hurt += value;
        }

        cb.PlayDamage(target.Spine.Unit);
    }

    /// <summary>
    /// Refreshes the buff icons on every player head and enemy panel. ActiveBuff also calls it at
    /// once after a dispel.
    /// </summary>
    private void UpdateBuffIcons()
    {
        foreach (var p in ECS.View.UIView.Heads)
        {
            p.UpdateBuffs();
        }

        foreach (var p in ECS.View.UIView.Enemys)
        {
            p.UpdateBuffs();
        }
    }

    /// <summary>
    /// Returns the first buff with a matching id and sets index to its position. On a miss, index
    /// is -1 and the result is null.
    /// </summary>
    private Com_BuffData FindBuff(BattleEntity entity, int id, ref int index)
    {
        for (var i = 0; i < entity.Buffs.Count; i++)
        {
            var buff = entity.Buffs[i];
            if (buff.buff_id == id)
            {
                index = i;
                return buff;
            }
        }

        index = -1;
        return null;
    }

    /// <summary>
    /// Plays the trigger effect on the target for buffs with anime_player 2 and anime_target 1.
    /// </summary>
    public void OnBuffTargetPlayEffect(BattleEntity target)
    {
        foreach (var buff in target.Buffs)
        {
            if(buff.anime_player == 2 && buff.anime_target == 1)
            {
                PlayBuffEffect(target, buff, buff.buffeffect_trigger, false);
            }
        }
    }

    /// <summary>
    /// Plays the trigger effect on the entity passed in for buffs with anime_player 1 and
    /// anime_target 0.
    /// </summary>
    public void OnBuffSrcPlayEffect(BattleEntity target)
    {
        foreach (var buff in target.Buffs)
        {
            if(buff.anime_player == 1 && buff.anime_target == 0)
            {
                PlayBuffEffect(target, buff, buff.buffeffect_trigger, false);
            }
        }
    }

    /// <summary>
    /// Loads the prefab from "Effects/" plus path under the battle screen and places it at the
    /// unit, one unit in front along z. It then binds the bone followers to the unit's Spine
    /// transform. An empty or null path does nothing.
    /// </summary>
    public void PlayBuffEffect(BattleEntity entity, Com_BuffData buff, string path, bool saved = false)
    {
        if(!string.IsNullOrEmpty(path))
        {
            var effect = path;
            GameObject BuffEffect = Loader.GetViewPrefab("Effects/" + effect, ECS.Screen.transform);
            BuffEffect.transform.position = entity.Spine.Unit.transform.position + new Vector3(0, 0, -1);

            var bones = BuffEffect.GetComponentsInChildren<SpineBoneEffect>();
            foreach (var b in bones)
            {
                b.SpineTransforn = entity.Spine.Unit.Spine.transform;
            }

            var anim = BuffEffect.GetComponent<Anim.SpineAnim>();
            if(anim != null)
            {
                anim.Entity = entity;
            }

            // Team 1 effects are turned 180° about Y so they face the same way as that team's
            // units.
            if(entity.Team.team == 1)
            {
                BuffEffect.transform.localEulerAngles = new Vector3(0, 180, 0);
            }

            // Only saved effects are kept on the buff. RemoveBuff destroys them when the buff
            // ends.
            if(saved == true)
            {
                buff.buffeffect_running_object = BuffEffect;
            }
        }
    }
}
