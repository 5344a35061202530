/*
 * Drives each frame's battle actions: it runs death checks, asks the skill system whether any
 * trump slot or active entity has a skill ready, tries to run the chosen skill, and then lets
 * every active entity count down and start normal attacks. A skill with a cut-in pauses the battle
 * by setting the public status to Cutin and runs PlayCutIn as a coroutine. That coroutine moves
 * units into the cut-in layer, swaps cameras, and restores positions and status afterwards.
 * OnActionEnd runs when a timeline finishes; it applies the buffs held in the timeline's damage
 * data, adds trump power, and frees the entity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class System_Action : BattleECSSystem
{
    public override void Update()
    {
        // Nothing acts during a cut-in, while idle, or once the winner status is WaitWin or later;
        // the >= relies on the enum order Battling, WaitWin, WaitLose, Win, Lose.
        if (ECS.PublicStatus.status == Com_PublicStatus.Type.Cutin || ECS.PublicStatus.status == Com_PublicStatus.Type.Idle || ECS.Winner.status >= Com_Winner.Status.WaitWin)
        {
            return;
        }

        // Deaths are settled for all active entities before any skill or attack is picked this
        // frame.
        foreach (var entity in ECS.EntityManager.activeEntitys)
        {
            entity.Spine.Unit.CheckDeath();
        }

        bool isTarget = false;
        // isTarget becomes true if either of the two trump slots or any active entity reports a
        // ready skill; the loops don't stop at the first hit, so CheckSkill is called on every
        // entity.
        for (int i = 0; i < 2; i++)
        {
            var entity = ECS.EntityManager.trumps[i];
            if (entity != null)
            {
                if (ECS.Skill.CheckSkill(entity))
                {
                    isTarget = true;
                }
            }
        }

        foreach (var entity in ECS.EntityManager.activeEntitys)
        {
            if (ECS.Skill.CheckSkill(entity))
            {
                isTarget = true;
            }
        }

        if (isTarget)
        {
            Com_Skill skill = null;
            BattleEntity skillEntity = null;
            // GetSkill fills both refs with one chosen entity and skill; either may stay null, so
            // both are checked.
            ECS.Skill.GetSkill(ref skillEntity, ref skill);
            if (skillEntity != null && skill != null)
            {
                // A skill triggered by attack_times takes the place of a normal attack, so it
                // waits until the entity's attack cooldown is below zero; other trigger kinds fire
                // at once.
                if (skill.trigger.type != Com_SkillTrigger.SkillActivityType.attack_times || skillEntity.AttackAnim.attackCD < 0)
                {
                    // DoSkill returns true only when it started a cut-in; then normal attacks are
                    // skipped this frame. A skill without a cut-in still falls through to the
                    // attack loop.
                    if (this.DoSkill(skillEntity, skill))
                    {
                        return;
                    }
                }
            }
        }

        foreach (var entity in ECS.EntityManager.activeEntitys)
        {
            this.CheckAttack(entity);
        }
    }

    /// <summary>
    /// Entities of type trump1 or later can always act, whatever their status or the battle phase;
    /// the others need an action other than Death or None while the public status is Wait.
    /// </summary>
    private bool ActionEnabled(BattleEntity entity)
    {
        if (entity.Type.type >= Com_TypeData.Com_EntityType.trump1)
        {
            return true;
        }
        if (entity.Status.action == Com_Status.Action.Death)
        {
            return false;
        }
        if (entity.Status.action == Com_Status.Action.None)
        {
            return false;
        }
        if (ECS.PublicStatus.status != Com_PublicStatus.Type.Wait)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The cooldown drops by frame time until it is below zero; only then is an attack tried, and
    /// it stays below zero while the entity is in a skill, out of range, or without a target, so
    /// the attack starts the first frame it becomes possible.
    /// </summary>
    private void CheckAttack(BattleEntity entity)
    {
        if (!this.ActionEnabled(entity))
        {
            return;
        }
        if (entity.AttackAnim.attackCD < 0f)
        {
            // スキル中は待つ
            if (entity.Status.action == Com_Status.Action.Skill)
            {
                return;
            }
            var speed = ECS.GetParamRate(entity, BuffType.speed);
            BattleEntity target = ECS.Position.FindNear(entity.Team.team);
            if (target == null)
            {
                return;
            }
            // In range, an entity whose action is Wait or a later enum value attacks and its
            // cooldown restarts from speed; an earlier action only switches it to idle, unless
            // idle2 is already playing.
            if (ECS.Target.IsInAttackRange(entity, target))
            {
                if (entity.Status.action >= Com_Status.Action.Wait)
                {
                    entity.AttackAnim.attackCD = this.CalcAttackCD(speed);
                    entity.Status.action = Com_Status.Action.Attack;
                    this.DoAttack(entity);
                }
                else if(entity.Spine.Unit.CurAnimName != BattleSpineAnimName.idle2)
                {
                    entity.Spine.Unit.Idle();
                }
            }
        }
        else
        {
            entity.AttackAnim.attackCD -= Time.deltaTime;
        }
    }

    /// <summary>
    /// CheckAttack has already reset the cooldown, so an attack that CreateAttackDamage marks
    /// is_stop still costs a full cooldown; the entity just goes back to Wait.
    /// </summary>
    private void DoAttack(BattleEntity entity)
    {
        var damage = ECS.Damage.CreateAttackDamage(entity);
        if (damage.is_stop)
        {
            entity.Status.action = Com_Status.Action.Wait;
            return;
        }

        EffectTimeline timeline = ECS.PlayEffect(entity.AttackAnim.Anim.src_path, entity.Spine.Unit.GetComponent<ActionEventSendObject>(), ECS.Screen.transform);
        // Team 1 effects are turned 180 degrees around Y so they face the other way.
        if (entity.Team.team == 1)
        {
            timeline.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        timeline.DamageData = damage;
        entity.Timelines.Add(timeline);
        timeline.IsSkill = false;
        timeline.BattleAnim = entity.AttackAnim.Anim;
        timeline.命中方.Clear();
        // Each target's hitCount goes up once per attack, and its ActionEventSendObject goes into
        // the timeline's 命中方 list.
        foreach (var target in damage.targets)
        {
            target.Key.SkillTriggerValue.hitCount++;
            timeline.命中方.Add(target.Key.Spine.Unit.GetComponent<ActionEventSendObject>());
        }

        entity.Spine.Unit.Attack(entity.AttackAnim.Anim.spine_anim);
        // attackCount also rises in DoSkill for attack_times skills, so both paths count as
        // attacks.
        entity.SkillTriggerValue.attackCount++;
    }

    /// <summary>
    /// Returns true only when a cut-in starts. Null or is_stop damage puts the entity back to Wait
    /// and clears IsWaitDone. An entity already in Skill gets no second skill, but this guard and
    /// the Wait resets are skipped when Status is null.
    /// </summary>
    private bool DoSkill(BattleEntity entity, Com_Skill skill)
    {
        if (!ActionEnabled(entity))
        {
            return false;
        }
        var damage = ECS.Damage.CreateSkillDamage(entity, skill);
        if (damage == null)
        {
            if (entity.Status != null)
            {
                entity.Status.action = Com_Status.Action.Wait;
            }
            skill.IsWaitDone = false;
            return false;
        }
        if (damage.is_stop)
        {
            if (entity.Status != null)
            {
                entity.Status.action = Com_Status.Action.Wait;
            }
            skill.IsWaitDone = false;
            return false;
        }
        if (entity.Status != null)
        {
            if (entity.Status.action == Com_Status.Action.Skill)
            {
                return false;
            }
            entity.Status.action = Com_Status.Action.Skill;
        }
        var anim = skill.skillAnim.Anim;
        // Trump entities play from Spine.TrumpUnit rather than a unit component; a cut_in of 1
        // parents the effect under the cut-in layer, and other values use the screen.
        EffectTimeline timeline = ECS.PlayEffect(anim.src_path, (entity.Type.type < Com_TypeData.Com_EntityType.trump1) ? entity.Spine.Unit.GetComponent<ActionEventSendObject>() : entity.Spine.TrumpUnit, (anim.cut_in == 1) ? ECS.CutIn.transform : ECS.Screen.transform);
        if (entity.Team.team == 1 && anim.cut_in == 0)
        {
            timeline.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        }

        timeline.IsSkill = true;
        timeline.BattleAnim = anim;
        // ここでバフを付けるのはやめる
        ECS.Skill.ReadyBuffs(entity, skill, damage);
        // ダメージだけを読み込むために残す
        timeline.DamageData = damage;
        entity.Timelines.Add(timeline);
        timeline.命中方.Clear();
        foreach (var target in damage.targets)
        {
            target.Key.SkillTriggerValue.hitCount++;
            timeline.命中方.Add(target.Key.Spine.Unit.GetComponent<ActionEventSendObject>());
        }

        // An attack_times skill counts as the entity's attack: the cooldown restarts from speed
        // and attackCount rises, just as in CheckAttack and DoAttack.
        if (entity.SkillTriggerValue != null && skill.trigger.type == Com_SkillTrigger.SkillActivityType.attack_times)
        {
            var speed = ECS.GetParamRate(entity, BuffType.speed);
            entity.AttackAnim.attackCD = this.CalcAttackCD(speed);
            entity.SkillTriggerValue.attackCount++;
        }

        skill.IsWaitDone = false;

        // Any positive cut_in takes this path. The timeline stays hidden until PlayCutIn reaches
        // it, and the Cutin status stops Update until the coroutine sets Wait again.
        if (anim.cut_in > 0)
        {
            timeline.gameObject.SetActiveEx(false);
            ECS.EffectTrans.SetSkillName(skill.config.skill_name);
            ECS.PublicStatus.status = Com_PublicStatus.Type.Cutin;
            ECS.PublicStatus.cutinEntity = entity;
            ECS.StartCoroutine(this.PlayCutIn(entity, skill, timeline));
            return true;
        }
        else
        {
            // With no cut-in, the name is shown if allowed and the skill animation starts right
            // away; the false result lets normal attacks still run this frame.
            if (IsShowSkillName(entity))
            {
                entity.Spine.Unit.SetSkillName(skill.config.skill_name);
            }
            entity.Spine.Unit.Skill(anim.spine_anim);
        }
        return false;
    }

    /// <summary>
    /// Cooldown in seconds: (max(0, 800 - speed))^1.6 / 10000 + 1. A speed of 800 or more gives 1
    /// s; 400 gives about 14564 / 10000 + 1 ≈ 2.46 s; 0 gives about 44137 / 10000 + 1 ≈ 5.41 s.
    /// </summary>
    private float CalcAttackCD(float speed)
    {
        return Mathf.Pow(Mathf.Max(0f, 800f - speed), 1.6f) / 10000f + 1f;
    }

    public void PlayCutIn2(BattleEntity entity, Com_Skill skill, EffectTimeline timeline)
    {
    }

    /// <summary>
    /// Trump-type entities always show the name. Others look up EnemyInfoConfig by Info.id: a
    /// missing entry hides the name, and hide_skillname 0 shows it.
    /// </summary>
    private bool IsShowSkillName(BattleEntity entity)
    {
        if (entity.Type.type >= Com_TypeData.Com_EntityType.trump1)
        {
            return true;
        }
        var config = ConfigModel<EnemyInfoConfig>.Get(entity.Info.id, true);
        if (config == null)
        {
            return false;
        }
        return config.hide_skillname == 0;
    }

    /// <summary>
    /// Runs the whole cut-in. UI buttons stay disabled from here until near the end.
    /// </summary>
    private IEnumerator PlayCutIn(BattleEntity entity, Com_Skill skill, EffectTimeline timeline)
    {
        ECS.UI.SetBtnEnabled(false);
        
        // Trump skills play their trump effect and wait a fixed 1.8 s; other skills wait for the
        // screen's CutInStart.
        if (skill.isTrumpSkill)
        {
            ECS.View.EffectView.PlayTrump(entity.Info.id);
            yield return new WaitForSeconds(1.8f);
        }
        else
        {
            yield return ECS.Screen.CutInStart(entity);
        }

        if (this.IsShowSkillName(entity))
        {
            ECS.EffectTrans.SkillNameVisible(true);
        }

        // A timeline with EffectCloseBg gets -1 in place of the skill's element; 0 is passed when
        // the cut-in closes.
        if (timeline.GetComponent<EffectCloseBg>() == null)
        {
            ECS.CutIn.ShowElement(skill.config.element);
        }
        else
        {
            ECS.CutIn.ShowElement(-1);
        }

        // Positions are saved and units are moved into the cut-in layer before the cameras switch.
        this.ResetPosAtCutIn(entity, skill, timeline);

        ECS.Screen.BattleCamera.gameObject.SetActiveEx(false);
        ECS.CutIn.Camera.gameObject.SetActiveEx(true);

        // 座標入れ替えよりタイムラインにカメラがある場合それを優先する
        var timelineCamera = timeline.GetComponentInChildren<Camera>();
        // カットインの座標を仮決め
        ECS.CutIn.Camera.transform.localPosition = new Vector3(0f, 0f, -1000f);
        // A timeline with its own camera sets the viewport and a size of 250, or 425 for
        // boss-or-later types; without one, the size is 425.
        if (timelineCamera != null)
        {
            // For an entity whose Info.entry is false, the camera x is set to the unit's local x
            // instead of 0.
            if (!entity.Info.entry)
            {
                // 召喚モンスターは 0 に固定する
                ECS.CutIn.Camera.transform.localPosition = new Vector3(entity.Spine.Unit.transform.localPosition.x, 0f, -1000f);
            }
            NavigateController.UpdateViewport(timelineCamera);
            ECS.CutIn.Camera.orthographicSize = 250f;
            // 多段 カメラのズーム
            if (entity.Type.type >= Com_TypeData.Com_EntityType.boss)
            {
                ECS.CutIn.Camera.orthographicSize = 425f;
            }
        }
        else
        {
            ECS.CutIn.Camera.orthographicSize = 425f;
        }

        // Trump skills wait one more second before the name transition finishes.
        if (skill.isTrumpSkill)
        {
            yield return new WaitForSeconds(1f);
        }

        yield return ECS.EffectTrans.CutInFinished();

        // The timeline appears only now. If it has its own camera, that camera is drawn at depth 1
        // and the cut-in camera is turned off.
        timeline.gameObject.SetActiveEx(true);
        if (timelineCamera != null)
        {
            timelineCamera.depth = 1;
            ECS.CutIn.Camera.gameObject.SetActiveEx(false);
        }
        // Only non-trump entities play a spine skill animation; for trumps the timeline alone
        // plays.
        if (entity.Type.type < Com_TypeData.Com_EntityType.trump1)
        {
            entity.Spine.Unit.Skill(skill.skillAnim.Anim.spine_anim);
        }
        // Waits the skill duration minus the 0.2 s spent after CutInEnd; for example, a
        // SkillDuration of 2.0 waits 1.8 s, then polls every 0.05 s while damage numbers still
        // play.
        yield return new WaitForSeconds(timeline.SkillDuration - 0.2f);

        // ダメージアニメーション終わるまで待つ
        while (DamageSumAnim.IsPlaying)
        {
            yield return Yielders.GetWaitForSeconds(.05f);
        }
        // カットイン終了
        ECS.Screen.CutInEnd();
        ECS.Screen.BattleCamera.gameObject.SetActiveEx(true);
        yield return new WaitForSeconds(0.2f);
        if (this.IsShowSkillName(entity))
        {
            ECS.EffectTrans.SkillNameVisible(false);
        }
        // Status goes back to Wait only if it is still Cutin, so a status set meanwhile is kept.
        if (ECS.PublicStatus.status == Com_PublicStatus.Type.Cutin)
        {
            ECS.PublicStatus.status = Com_PublicStatus.Type.Wait;
            ECS.PublicStatus.cutinEntity = null;
        }
        if (entity.Status != null)
        {
            entity.Status.action = Com_Status.Action.Wait;
        }
        // Restores what ResetPosAtCutIn saved: every hit unit, then the source if it has a spine.
        foreach (var target in timeline.命中方)
        {
            ECS.Position.LoadPos(target.GetComponent<BattleUnit>().Entity);
        }
        if (timeline.发起方.GetSpine() != null)
        {
            ECS.Position.LoadPos(entity);
        }
        ECS.CutIn.Camera.gameObject.SetActiveEx(false);
        ECS.CutIn.ShowElement(0);
        ECS.UI.SetBtnEnabled(true);
        // 暗転を開始
        // ここでは描画を変更するだけにして暗転終了まで終わらせない
        yield return ECS.Screen.CutOutStart();
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Saves the source (flag false) and every hit unit (flag true) before moving them, so
    /// PlayCutIn can reload them later. Skill types other than Damage, Health and BuffOnly are
    /// saved but not moved.
    /// </summary>
    private void ResetPosAtCutIn(BattleEntity entity, Com_Skill skill, EffectTimeline timeline)
    {
        if (timeline.发起方.GetSpine() != null)
        {
            ECS.Position.SavePos(entity, false);
        }
        foreach (var target in timeline.命中方)
        {
            ECS.Position.SavePos(target.GetComponent<BattleUnit>().Entity, true);
        }
        switch (skill.type)
        {
            case Com_Skill.SkillType.Damage:
                if (timeline.发起方.GetSpine() != null)
                {
                    timeline.发起方.transform.SetParent(ECS.CutIn.transform);
                }
                foreach (var target in timeline.命中方)
                {
                    target.transform.SetParent(ECS.CutIn.transform);
                }
                // Trump damage skills move only the targets to the center; unit skills put a team
                // 0 source on the left at x -300 and its targets on the right at 300, and team 1
                // mirrors this.
                if (entity.Type.type >= Com_TypeData.Com_EntityType.trump1)
                {
                    ECS.Position.MoveTo(timeline.命中方, new Vector3(0f, -100f, 0f));
                }
                else
                {
                    var srcs = new List<ActionEventSendObject>();
                    srcs.Add(timeline.发起方);
                    if (entity.Team.team == 0)
                    {
                        ECS.Position.MoveTo(srcs, new Vector3(-300f, -100f, -1f));
                        ECS.Position.MoveTo(timeline.命中方, new Vector3(300f, -100f, 0f));
                    }
                    else
                    {
                        ECS.Position.MoveTo(srcs, new Vector3(300f, -100f, -1f));
                        ECS.Position.MoveTo(timeline.命中方, new Vector3(-300f, -100f, 0f));
                    }
                }
                break;
            case Com_Skill.SkillType.Health:
            case Com_Skill.SkillType.BuffOnly:
                {
                    // team stays 0 when the source has no spine. Hit units on the source's team
                    // join the center group, the others go to x 600 for team 0 or -600 otherwise,
                    // and the source is skipped so it isn't added or reparented twice.
                    var team = 0;
                    var activeSrcs = new List<ActionEventSendObject>();
                    var activeTargets = new List<ActionEventSendObject>();
                    if (timeline.发起方.GetSpine() != null)
                    {
                        timeline.发起方.transform.SetParent(ECS.CutIn.transform);
                        activeSrcs.Add(timeline.发起方);
                        team = timeline.发起方.GetComponent<BattleUnit>().Entity.Team.team;
                    }
                    foreach (var target in timeline.命中方)
                    {
                        if (target == timeline.发起方)
                        {
                            continue;
                        }
                        if (target.GetComponent<BattleUnit>().Entity.Team.team == team)
                        {
                            activeSrcs.Add(target);
                        }
                        else
                        {
                            activeTargets.Add(target);
                        }
                    }
                    foreach (var target in timeline.命中方)
                    {
                        if (target == timeline.发起方)
                        {
                            continue;
                        }
                        target.transform.SetParent(ECS.CutIn.transform);
                    }
                    ECS.Position.MoveTo(activeSrcs, new Vector3(0f, -100f, -1f));
                    ECS.Position.MoveTo(activeTargets, new Vector3((team == 0) ? 600f : -600f, -100f, -1f));
                }
                break;
        }
    }

    /// <summary>
    /// Runs when a timeline finishes. Buffs prepared in DoSkill are applied from its DamageData,
    /// and both trump slots gain TrumpPower[0] after a team 0 action or TrumpPower[1] otherwise.
    /// </summary>
    public void OnActionEnd(BattleEntity entity, EffectTimeline timeline)
    {
        Utils.Log("OnActionEnd " + timeline.name);

        var damage = timeline.DamageData;
        // 開始時にバフを適用する処理は取りやめ
        // ここで適用する
        ECS.Buff.ClearBuffAtDeath();
        ECS.Buff.AddBuff(entity, damage, -1);

        if (entity.Team.team == 0)
        {
            ECS.Trump.AddPower(ECS.EntityManager.trumps[0], ConfigModel<GameConfigConfig>.User.TrumpPower[0]);
            ECS.Trump.AddPower(ECS.EntityManager.trumps[1], ConfigModel<GameConfigConfig>.User.TrumpPower[0]);
        }
        else
        {
            ECS.Trump.AddPower(ECS.EntityManager.trumps[0], ConfigModel<GameConfigConfig>.User.TrumpPower[1]);
            ECS.Trump.AddPower(ECS.EntityManager.trumps[1], ConfigModel<GameConfigConfig>.User.TrumpPower[1]);
        }

        // The timeline is dropped first, so only other running timelines count. A live entity goes
        // back to Wait unless one of them is a skill; attack timelines left running don't block
        // this.
        entity.Timelines.Remove(timeline);
        if (entity.Status != null && entity.Status.action != Com_Status.Action.Death)
        {
            foreach (var checkTimeline in entity.Timelines)
            {
                if (checkTimeline.IsSkill)
                {
                    return;
                }
            }
            entity.Status.action = Com_Status.Action.Wait;
        }
    }
}
