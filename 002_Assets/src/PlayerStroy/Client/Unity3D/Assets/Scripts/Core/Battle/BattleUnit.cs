/*
 * Drives the on-screen side of one battle entity: it plays its Spine animations, moves and flips
 * it, and turns effect-timeline callbacks into damage, heal and buff results. Animation requests
 * go through RunAnim, which stops any running coroutine before starting a new one, so only one
 * OnPlayAnim sequence is active at a time. CurAnimName is the shared record of which animation the
 * unit counts as playing; Hit, Death, CheckDeath and OnPlayAnim all read it to decide what to do.
 * For damage, each OnEffectPlayDamage hit adds its final amount into the target's
 * DamageUnit.realDamage and spawns a floating number through CreateDamageText.
 * OnEffectPlaySumDamage later shows that running total and resets it.
 */
using Anim;
using static BattleECS;
using static Com_PublicStatus;
using DG.Tweening;
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class BattleUnit : ActionEventSendObject
{
    /// <summary>
    /// Almost every method reads this entity's Team, Status, Unit values or Info, so it must be
    /// assigned before Start runs.
    /// </summary>
    public BattleEntity Entity;
    public Transform SpineNode;
    public SkeletonAnimation Spine;
    public BattleUnitHp HpBar;
    public UISpriteRenderer SkillNameTips;
    public ColorTo HitColorTo;
    public Shake HitShake;
    float animTime;
    float _timedown = 0;
    public GameObject EntryEffect;

    /// <summary>
    /// The animation that one-shot clips return to, and the value CurAnimName is reset to after
    /// errors or finished clips; nothing in this class changes it from idle2.
    /// </summary>
    private BattleSpineAnimName _def = BattleSpineAnimName.idle2;
    /// <summary>
    /// Set before a clip starts playing, including before any delay, so other methods see the
    /// requested animation rather than what Spine is showing at that moment.
    /// </summary>
    public BattleSpineAnimName CurAnimName = BattleSpineAnimName.idle2;

    /// <summary>
    /// Counts as stunned while either the stop_chance or the shield parameter is above zero; Hit
    /// and PlayAnimation skip animation changes in that state.
    /// </summary>
    public bool IsVertigo()
    {
        return ECS.GetParam(Entity, BuffType.stop_chance) > 0 || ECS.GetParam(Entity, BuffType.shield) > 0;
    }

    void Start()
    {
        // Only team 0 units are bound to a head UI slot, chosen by their position index.
        if (Entity.Team.team == 0)
        {
            ECS.UISystem.SetUnitUI(Entity, ECS.UI.Heads[Entity.Position.posIndex]);
        }
        // Boss and multi-boss units hide their own bar and clear the reference, so any later use
        // of HpBar has to allow for null; every other unit registers its bar with the UI system.
        if (Entity.Type.type == Com_TypeData.Com_EntityType.boss || Entity.Type.type == Com_TypeData.Com_EntityType.multyboss)
        {
            HpBar.gameObject.SetActiveEx(false);
            HpBar = null;
        }
        else
        {
            ECS.UISystem.SetHpBar(Entity, HpBar);
        }
    }

    /// <summary>
    /// Localizes the key, writes it to the TextMesh on the first child, plays the tip animation and
    /// schedules DelayHide two seconds later.
    /// </summary>
    public void SetSkillName(string name)
    {
        name = LocalizationMgr.I.GetLanguage(name);
        SkillNameTips.transform.GetChild(0).GetComponent<TextMesh>().text = name;
        SkillNameTips.SetActiveEx(true);
        SkillNameTips.GetComponent<Animator>().Play("SkillNameTipsSmall");
        Invoke("DelayHide", 2.0f);
    }

    void DelayHide()
    {
        SkillNameTips.SetActiveEx(false);
    }

    // 默认动作
    public BattleSpineAnimName DefAnimName
    {
        get { return _def; }
    }



    // 奔跑
    public void Run()
    {
        // 判断指令
        if (CurAnimName == BattleSpineAnimName.run) return;
        // Looping and without a queued idle, so the run continues until another request replaces
        // it.
        RunAnim(OnPlayAnim(BattleSpineAnimName.run, true, false));
    }

    // 待机
    public void Idle(bool check = false)
    {
        // Without check, only a running unit is switched back to idle; attacks, hurts and other
        // one-shots are left to return on their own.
        if (check || CurAnimName == BattleSpineAnimName.run)
        {
            RunAnim(OnPlayAnim(BattleSpineAnimName.idle2, true, false));
        }
    }

    void RunAnim(IEnumerator e)
    {
        // Stopping the previous coroutine cancels its wait, so its reset of CurAnimName and its
        // death deactivation never happen; it also stops any other coroutine started on this
        // component.
        StopAllCoroutines();
        StartCoroutine(e);
    }

    //【奔跑动作 被击退】 一个退后的操作
    public void Knockback(BattleEntity src, float v)
    {
        // Pushes the unit v units along x, away from src. During Cutin it edits the entity's
        // logical position directly; otherwise it tweens the transform. For example, with src at
        // x=100, the unit at 200 and v=50, it ends at 250; with equal x it moves toward negative
        // x.
        if (ECS.PublicStatus.status == Type.Cutin)
        {
            var pos = Entity.Position.position;
            if (src.Position.position.x < pos.x)
                pos.x += v;
            else pos.x -= v;
            Entity.Position.position = pos;
        }
        else
        {
            var pos = transform.localPosition;
            if (src.Spine.Unit.transform.localPosition.x < pos.x)
                pos.x += v;
            else pos.x -= v;
            // Keeps the target within half the design width on either side of zero.
            if (pos.x > Utils.DesignWidth / 2) pos.x = Utils.DesignWidth / 2;
            if (pos.x < -Utils.DesignWidth / 2) pos.x = -Utils.DesignWidth / 2;
            var move = gameObject.AddComponent<MoveTo>();
            move.EndPos = pos;
            // The push is a 0.1 second move, not an instant jump.
            move.Duration = 0.1f;
            move.ReleaseType = ReleaseType.ReleaseAction;
        }
    }

    public void Attack(string name)
    {
        // CurAnimName records only the category; the string overload below plays the named clip
        // and does not touch CurAnimName until the clip's duration has passed.
        CurAnimName = BattleSpineAnimName.attack;
        RunAnim(OnPlayAnim(name, false, true));
    }

    public void Skill(string name)
    {
        CurAnimName = BattleSpineAnimName.skill;
        RunAnim(OnPlayAnim(name, false, true));
    }

    public void Hit()
    {
        // Flashes the hit color unless the unit is dead or charging; the color flash happens even
        // when stunned.
        if (Entity.Status.action != Com_Status.Action.Death && CurAnimName != BattleSpineAnimName.charge)
        {
            HitColorTo.Replay();
        }
        if (IsVertigo()) return;
        // Plays hurt only when CurAnimName is at or after attack1 in the BattleSpineAnimName
        // declaration order, so this depends on how that enum is ordered.
        if (CurAnimName >= BattleSpineAnimName.attack1) RunAnim(OnPlayAnim(BattleSpineAnimName.hurt, false, true));
    }


    public void Charge()
    {
        CurAnimName = BattleSpineAnimName.charge;
        RunAnim(OnPlayAnim(BattleSpineAnimName.charge, false, false));
    }

    public void Death()
    {
        // Prevents a second death request from restarting the death clip.
        if (CurAnimName == BattleSpineAnimName.death || CurAnimName == BattleSpineAnimName.death2)
        {
            return;
        }
        if (Entity.Type.type == Com_TypeData.Com_EntityType.multyboss)
            RunAnim(OnPlayAnim(BattleSpineAnimName.death2, false, false));
        else
            RunAnim(OnPlayAnim(BattleSpineAnimName.death, false, false));

    }

    public void ShowIdle()
    {
        RunAnim(OnPlayAnim(BattleSpineAnimName.idle2, true, false));
    }

    /// <summary>
    /// Plays the show clip once and queues the default loop after it. This bypasses RunAnim and
    /// leaves CurAnimName unchanged unless Spine throws.
    /// </summary>
    public void Entry()
    {
        try
        {
            if (EntryEffect != null)
            {
                EntryEffect.transform.position = transform.position;
                EntryEffect.SetActiveEx(true);
            }
            Spine.Skeleton.SetSlotsToSetupPose();
            Spine.AnimationState.SetAnimation(0, "show", false);
            Spine.AnimationState.AddAnimation(0, DefAnimName.ToString(), true, 0f);
        }
        catch (System.Exception err)
        {
            // Here name is the component's GameObject name, not a clip name.
            Utils.LogError(Entity.Info.name + "无法播放" + name + "\n" + err.Message + "\n" + err.StackTrace);
            CurAnimName = DefAnimName;
        }
    }

    /// <summary>
    /// The delay is waited inside the coroutine, so any RunAnim call before it elapses cancels the
    /// win animation entirely.
    /// </summary>
    public void Win(int idx, float delay)
    {
        idx = 1;
        if (idx == 2)
        {
            RunAnim(OnPlayAnim(BattleSpineAnimName.win2, false, false, delay));
        }
        else
        {
            RunAnim(OnPlayAnim(BattleSpineAnimName.win, false, false, delay));
        }
    }

    /// <summary>
    /// Resolves the enum to its clip name, waits any delay, then runs the string overload as a
    /// nested coroutine. Without a Spine it only resets CurAnimName.
    /// </summary>
    IEnumerator OnPlayAnim(BattleSpineAnimName name, bool loop, bool backIdle, float delay = 0)
    {
        CurAnimName = name;
        if (Spine == null)
        {
            CurAnimName = DefAnimName;
            yield break;
        }
        if (delay > 0)
        {
            yield return Yielders.GetWaitForSeconds(delay);
        }
        yield return OnPlayAnim(name.ToString(), loop, backIdle);
    }

    /// <summary>
    /// Plays the clip on track 0, replacing whatever is there. When backIdle is set, it also queues
    /// the default loop to follow the clip.
    /// </summary>
    IEnumerator OnPlayAnim(string name, bool loop, bool backIdle)
    {
        //尝试做线索追寻
        Utils.Log(Entity.Info.name + " 播放动作 " + name);
        float time = 0;
        try
        {
            // The clip's own duration becomes the wait below; a 1.2 second clip gives a 1.2 second
            // wait.
            time = Spine.AnimationState.SetAnimation(0, name, loop).Animation.Duration;
            if (backIdle) Spine.AnimationState.AddAnimation(0, DefAnimName.ToString(), true, 0f);
        }
        catch (System.Exception err)
        {
            Utils.LogError(Entity.Info.name + "无法播放" + name + "\n" + err.Message + "\n" + err.StackTrace);
            CurAnimName = DefAnimName;
            yield break;
        }
        // For looping clips this waits one cycle; they pass backIdle false, so afterwards only the
        // death check below can act.
        yield return new WaitForSeconds(time);

        if (backIdle)
        {
            // Once a one-shot has finished, CurAnimName goes back to the default, except when a
            // death state is recorded, so that state stays set.
            if (CurAnimName != BattleSpineAnimName.death && CurAnimName != BattleSpineAnimName.death2)
            {
                Utils.Log(Entity.Info.name + " 播放动作" + name + "结束 " + DefAnimName);
                CurAnimName = DefAnimName;
            }
        }
        // Only the death clip, not death2, deactivates the unit when it ends.
        if(name=="death")
            this.gameObject.SetActiveEx(false);
    }

    /// <summary>
    /// Heals are ignored once the entity is dead, but damage still applies. HP is clamped to the
    /// range from zero to hp_max. For example, 30 HP with value -50 gives 0 and marks Death, and 90
    /// of 100 HP with +20 gives 100.
    /// </summary>
    public void ChangeHp(int value)
    {
        if (value > 0)
        {
            if (Entity.Status.action == Com_Status.Action.Death) return;
        }
        Entity.Unit.values[BuffType.hp] += value;
        if (Entity.Unit.values[BuffType.hp] <= 0)
        {
            Entity.Unit.values[BuffType.hp] = 0;
            Entity.Status.action = Com_Status.Action.Death;
        }
        if (Entity.Unit.values[BuffType.hp] > Entity.Unit.hp_max)
        {
            Entity.Unit.values[BuffType.hp] = Entity.Unit.hp_max;
        }
        ECS.UISystem.ChangeHp(Entity);
    }

    /// <summary>
    /// Starts the death animation only when the entity is dead, not already in a death clip, and
    /// targeted by at most one source. Otherwise nothing happens, so a later call is needed to play
    /// it.
    /// </summary>
    public void CheckDeath()
    {
        if (Entity.Status.action == Com_Status.Action.Death)
        {
            if (Entity.Spine.Unit.CurAnimName != BattleSpineAnimName.death && Entity.Spine.Unit.CurAnimName != BattleSpineAnimName.death2)
            {
                var srcs = ECS.EntityManager.GetSrcWithTarget(Entity);
                if (srcs.Count <= 1)
                {
                    Utils.Log("准备死亡动画");
                    Death();
                    // Only team 1 deaths drop reward items.
                    if (Entity.Team.team == 1)
                        ECS.RewardSystem.DropItems(Entity);
                }
                else
                {
                    Utils.Log("过多敌方将死者设为目标");
                }
            }
        }
    }

    public void FadeOut()
    {
        // Fades the Spine's alpha to 0 over 0.3 seconds.
        var fade = Anim.Action.AddAction<Anim.FadeTo>(Spine);
        fade.End = 0;
        fade.ReleaseType = ReleaseType.ReleaseAction;
        fade.Duration = 0.3f;
    }

    /// <summary>
    /// Returns true when the unit turns right; equal x counts as left.
    /// </summary>
    public bool FaceToEntity(BattleEntity entity)
    {
        if (entity.Spine.Unit.transform.localPosition.x > transform.localPosition.x)
        {
            FaceToRight();
            return true;
        }
        else
        {
            FaceToLeft();
            return false;
        }
    }

    public void FaceToRight()
    {
        // Only the sign of x scale changes, so the size is kept whichever way the unit faces.
        Spine.transform.localScale = new Vector3(Mathf.Abs(Spine.transform.localScale.x), Spine.transform.localScale.y, Spine.transform.localScale.z);
    }

    public void FaceToLeft()
    {
        Spine.transform.localScale = new Vector3(-Mathf.Abs(Spine.transform.localScale.x), Spine.transform.localScale.y, Spine.transform.localScale.z);
    }




    public override SkeletonAnimation GetSpine()
    {
        return Spine;
    }

    public override void OnEffectTimelineFinished(EffectTimeline timeline)
    {
        ECS.Action.OnActionEnd(Entity, timeline);
    }

    public override void OnEffectPlayHitAnimation()
    {
        Utils.Log(Entity.Info.name + " 开始播放受击动作，当前action" + Entity.Status.action);
        if (Entity.Status.action != Com_Status.Action.Death)
        {
            Hit();
        }
    }



    /// <summary>
    /// Sets the clip directly without RunAnim, so a pending OnPlayAnim coroutine keeps running.
    /// CurAnimName becomes idle2 for idle and buff for any other clip.
    /// </summary>
    public override void PlayAnimation(string name, bool loop = true, bool ignoreVertigo = false)
    {
        if (!ignoreVertigo)
        {
            if (IsVertigo()) return;
        }
        try
        {
            if (name == "idle")
            {
                CurAnimName = BattleSpineAnimName.idle2;
            }
            else
            {
                CurAnimName = BattleSpineAnimName.buff;
            }
            Spine.AnimationState.SetAnimation(0, name, loop);
        }
        catch (System.Exception err)
        {
            Utils.LogError(err.Message + "\n\n" + err.StackTrace);
        }
    }

    public override void OnEffectPlaySumDamage(EffectTimeline timeline)
    {
        Com_DamageData dmgData = timeline.DamageData;
        // Indexing requires this entity to have an entry in the timeline's damage targets.
        Com_DamageData.DamageUnit unit = dmgData.targets[Entity];

        BattleUnit src = null;
        // A source unit is resolved only when the initiator has a Spine, and a team 0 source is
        // recorded as the stage's last damage dealer even when no damage is shown.
        if (timeline.发起方.GetSpine() != null)
        {
            src = timeline.发起方.GetComponent<BattleUnit>();
        }

        if (timeline.发起方.GetSpine() != null)
        {
            if (src.Entity.Team.team == 0)
            {
                ECS.Stage.lastDamage = src.Entity;
            }
        }

        if (unit.type == Com_DamageData.DamageUnit.DamageType.None) return;

        // The total is shown only during Cutin. Outside it, the method returns before realDamage
        // is reset.
        if (ECS.PublicStatus.status != Type.Cutin)
        {
            return;
        }
        TargetConfig configg = new TargetConfig();
        // Places the total at the target's hit bone.
        configg.坐标类型 = TargetConfig.TargetType.目标方hit骨骼;
        DamageAnim text = CreateDamageText(configg, Com_DamageData.DamageUnit.DamageType.Sum);
        if (src != null)
            text.name = src.Entity.Info.name + "#$d61b5a04$#";
        else
            text.name = "#$e646639b$#";
        text.Value = unit.realDamage;
        text.Restraint = unit.restraint;
        text.PlayDamage(this);

        // Marking the unit finished and zeroing the total lets the next accumulation start from
        // nothing.
        unit.damageFinished = true;
        unit.realDamage = 0;
    }

    public override void OnEffectPlayDamage(EffectActionHit hit, int idx, bool shake)
    {
        Com_DamageData dmgData = hit.Timeline.DamageData;
        Com_DamageData.DamageUnit unit = dmgData.targets[Entity];

        BattleUnit src = null;
        if (hit.Timeline.发起方.GetSpine() != null)
        {
            src = hit.Timeline.发起方.GetComponent<BattleUnit>();
        }

        if (hit.Timeline.发起方.GetSpine() != null)
        {
            if (src.Entity.Team.team == 0)
            {
                ECS.Stage.lastDamage = src.Entity;
            }
        }

        if (unit.type == Com_DamageData.DamageUnit.DamageType.None) return;

        // The per-hit share is truncated. For example, a value of 1000 with DamagePerc 0.35 gives
        // 350.
        int damage = (int)(unit.value * hit.DamagePerc);
        int finalDamage;
        bool crit = false;
        bool miss = ECS.Damage.CalculateMiss(src == null ? null : src.Entity, Entity, unit);
        DamageAnim text = null;

        // A miss shows Miss text and returns before anything is added to realDamage or the
        // statistics.
        if (miss)
        {
            text = CreateDamageText(hit.生成坐标配置, Com_DamageData.DamageUnit.DamageType.Miss);
            finalDamage = 0;
            text.PlayDamage(this);
            if (hit.连发 == 1) unit.damageFinished = true;
            return;
        }

        if (src == null)
        {
            finalDamage = damage;
        }
        else
        {
            finalDamage = ECS.Damage.CalculateCrit(src.Entity, Entity, damage);
            // A crit is flagged only when the crit step changed the number and the type is plain
            // Damage. For example, 350 becoming 525 is a crit that also shakes the screen, while
            // 350 staying 350 is not.
            if (finalDamage != damage && unit.type == Com_DamageData.DamageUnit.DamageType.Damage)
            {
                crit = true;
                ECS.Screen.OnShake(0.2f, 10, 10);
            }
        }

        text = CreateDamageText(hit.生成坐标配置, unit.type);

        text.IsCrit = crit;
        if (src != null)
            text.name = src.Entity.Info.name + "#$d61b5a04$#";
        else
            text.name = "#$e646639b$#";
        // Heals skip the buff damage modifiers.
        if (unit.type != Com_DamageData.DamageUnit.DamageType.Heal)
        {
            finalDamage = ECS.Buff.CalculateDamage(src == null ? null : src.Entity, Entity, finalDamage);
        }

        // Accumulated for OnEffectPlaySumDamage, which shows and resets the total.
        unit.realDamage += finalDamage;
        text.Value = finalDamage;
        // Heals are credited to the source; damage counts as the source's attack and as this
        // entity's hurt.
        if (src != null)//造成伤害，统计
        {
            if (unit.type == Com_DamageData.DamageUnit.DamageType.Heal)
            {
                src.Entity.Statistics.heal += finalDamage;
            }
            else
            {
                src.Entity.Statistics.attack += finalDamage;
                Entity.Statistics.hurt += finalDamage;
            }
        }
        text.Restraint = unit.restraint;
        text.PlayDamage(this);

        if (Entity.Status.action != Com_Status.Action.Death)
        {
            ECS.Buff.OnBuffTargetPlayEffect(Entity);
        }
        if (src != null)
        {
            ECS.Buff.OnBuffSrcPlayEffect(src.Entity);
        }

        // When the hit's 连发 equals 1, the damage unit is marked finished after this hit.
        if (hit.连发 == 1) unit.damageFinished = true;
    }

    public DamageAnim CreateDamageText(TargetConfig cfg, Com_DamageData.DamageUnit.DamageType type)
    {
        GameObject prefab = null;
        // Damage, Crit and Dot share one view; Miss, Immunity, Heal and Sum each have their own,
        // loaded under the unit's parent.
        switch (type)
        {
            case Com_DamageData.DamageUnit.DamageType.Damage:
            case Com_DamageData.DamageUnit.DamageType.Crit:
            case Com_DamageData.DamageUnit.DamageType.Dot:
                prefab = Loader.GetViewPrefab("Prefabs/Battle/Unit/DamageNormalAnim", transform.parent);
                break;
            case Com_DamageData.DamageUnit.DamageType.Miss:
                prefab = Loader.GetViewPrefab("Prefabs/Battle/Unit/DamageMissAnim", transform.parent);
                break;
            case Com_DamageData.DamageUnit.DamageType.Immunity:
                prefab = Loader.GetViewPrefab("Prefabs/Battle/Unit/DamageImmunityAnim", transform.parent);
                break;
            case Com_DamageData.DamageUnit.DamageType.Heal:
                prefab = Loader.GetViewPrefab("Prefabs/Battle/Unit/DamageHealthAnim", transform.parent);
                break;
            case Com_DamageData.DamageUnit.DamageType.Sum:
                prefab = Loader.GetViewPrefab("Prefabs/Battle/Unit/DamageSumAnim", transform.parent);
                break;
            case Com_DamageData.DamageUnit.DamageType.Absorbed:
                break;
            case Com_DamageData.DamageUnit.DamageType.Reflect:
                break;
            case Com_DamageData.DamageUnit.DamageType.Shield:
                break;
            case Com_DamageData.DamageUnit.DamageType.None:
                break;
            default:
                break;
        }

        var result = prefab.GetComponent<DamageAnim>();
        result.IsCrit = false;

        bool needAdd = true;
        int index = 0;
        // Reuses the first empty slot in the list and appends only when none is free.
        for (int i = 0; i < DamageAnimList.Count; i++)
        {
            if (DamageAnimList[i] == null)
            {
                DamageAnimList[i] = result;
                needAdd = false;
                index = i;
                break;
            }
        }
        if (needAdd)
        {
            index = DamageAnimList.Count;
            DamageAnimList.Add(result);
        }

        Vector3 pos = cfg.GetPos(GetComponent<ActionEventSendObject>(), true);
        // Sets z 200 below the unit's own z, keeping each number on a fixed depth offset from its
        // unit.
        pos.z = transform.localPosition.z - 200;
        prefab.transform.localPosition = pos;
        return result;
    }

    /// <summary>
    /// After 0.4 seconds, sets every slot to null, which makes them all reusable by
    /// CreateDamageText.
    /// </summary>
    IEnumerator RemoveDamage(DamageAnim anim)
    {
        yield return new WaitForSeconds(0.4f);
        for (int i = 0; i < DamageAnimList.Count; i++)
        {
            DamageAnimList[i] = null;
        }
    }

    List<DamageAnim> DamageAnimList = new List<DamageAnim>();

    public override void OnEffectPlayHealth(EffectActionHit hit, int idx)
    {
        // Heals go through the same path, where a Heal type skips the crit flag, the buff damage
        // modifiers and the hurt statistics.
        OnEffectPlayDamage(hit, idx, false);
    }

    public override void OnEffectPlayBuff(EffectActionBuff hit)
    {
        Com_DamageData dmgData = hit.Timeline.DamageData;

        // Buffs pass 0 to AddBuff and debuffs pass 1, which is the only difference between the two
        // handlers.
        ECS.Buff.AddBuff(Entity, dmgData, 0);
    }

    public override void OnEffectPlayDebuff(EffectActionDebuff hit)
    {
        Com_DamageData dmgData = hit.Timeline.DamageData;
        ECS.Buff.AddBuff(Entity, dmgData, 1);
    }
}
