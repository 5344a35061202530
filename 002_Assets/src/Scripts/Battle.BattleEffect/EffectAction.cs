/*
 * Scripted battle-effect steps that each run once on an effect timeline object: EffectAction reads
 * the EffectTimeline on its own GameObject and the caster's ActionEventSendObject, then calls
 * OnPlayBegan after 延迟时间 seconds. Subclasses override that hook to forward buff, debuff or
 * summed-damage events, or to move, shake or re-animate every unit in Timeline.命中方.
 * EffectActionTarget spawns effect prefabs per target and per shot, placing them through
 * TargetConfig and handing each to OnCreateEffect. EffectActionHit and EffectActionFlyItem build
 * on that hook to report damage or healing, or to fly the spawned object along a MovePath.
 */
using Anim;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class EffectAction : MonoBehaviour {
    public enum TriggerType {
        无触发,
    }

    public TargetConfig 生成坐标配置 = new TargetConfig();
    public float 延迟时间 = 0;
    [HideInInspector]
    public EffectTimeline Timeline;
    [HideInInspector]
    public ActionEventSendObject SendObject;
    /// <summary>
    /// Static, so it is shared by every effect action; the Self and Target subclasses skip their
    /// setup while it is set.
    /// </summary>
    public static bool Preloading = false;
    protected virtual void Start() {
        Timeline = GetComponent<EffectTimeline>();
        if (Timeline.发起方 != null) {
            SendObject = Timeline.发起方.GetComponent<ActionEventSendObject>();
        }

        // Invoke resolves the method by name, so the subclass override of OnPlayBegan is the one
        // that runs.
        Invoke("OnPlayBegan", 延迟时间);
    }

    public virtual void OnPlayBegan() {
    }
}

public class EffectActionBuff : EffectAction
{
    public override void OnPlayBegan()
    {
        SendObject.OnEffectPlayBuff(this);
    }
}
public class EffectActionBuffWithId : EffectActionTarget
{
    protected override void Start()
    {
        base.Start();
    }
}

public class EffectActionDebuff : EffectAction
{
    public override void OnPlayBegan()
    {
        SendObject.OnEffectPlayDebuff(this);
    }
}

public class EffectActionFlyItem : EffectActionTarget
{

    public TargetConfig 终点配置 = new TargetConfig();
    public float 抵达目标后延迟销毁时间 = 0;
    public float 飞行时间 = 0.5f;
    /// <summary>
    /// Starts one flight per spawned object; each flight owns its object and destroys it when done.
    /// </summary>
    protected override void OnCreateEffect(GameObject effect, ActionEventSendObject target, int idx)
    {
        StartCoroutine(MoveTo(effect, target));
    }

    IEnumerator MoveTo(GameObject effect, ActionEventSendObject target)
    {
        // Nothing moves and the object is never destroyed by this coroutine when there is no
        // caster.
        if (SendObject == null) yield break;
        Vector3 pos = 终点配置.GetPos(Timeline, target);
        // Mirrors the object about Y when the destination is left of this action's own object.
        if (pos.x < transform.localPosition.x)
        {
            effect.transform.localEulerAngles = new Vector3(0, 180, 0);
        }

        // A MovePath already on the prefab is left as configured; a straight two-point path is
        // built only when none exists.
        MovePath path = effect.GetComponent<MovePath>();
        if (path == null)
        {
            path = effect.AddComponent<MovePath>();
            path.Duration = 飞行时间;
            path.Controls.Add(new MovePath.MovePathContol());
            MovePath.MovePathContol control = new MovePath.MovePathContol();
            // The first control is zero, so the path starts at the MovePath's captured origin; for
            // example, an object at (0,0,0) with a destination of (300,0,0) gets a second control
            // of (300,0,0).
            control.Control = pos - effect.transform.localPosition;
            control.Duration = path.Duration;
            path.Controls.Add(control);
            // With two points, the second control gets Duration 1, i.e. the whole flight.
            path.UpdateControlDuration();
        }
        yield return new WaitForSeconds(飞行时间 + 抵达目标后延迟销毁时间);
        Destroy(effect);
    }
}

public class EffectActionHit : EffectActionTarget {

    public enum DamageType
    {
        纯特效,
        伤害,
        治疗,
    }

    public enum DamageTemplate {
        普通攻击,
    }

    public bool 目标是否做受伤动作 = true;
    public DamageType 特效类型 = DamageType.伤害;
    public DamageTemplate 伤害数字模板;
    public float 每一击伤害权重 = 1;
    [HideInInspector]
    public float DamagePerc;
    public bool 目标是否震动;
    protected override void OnCreateEffect(GameObject effect, ActionEventSendObject  target, int idx) {
        // The hit animation, bone binding and damage reports are all skipped when there is no
        // target.
        if (target == null) return;
        if (目标是否做受伤动作) {
            target.OnEffectPlayHitAnimation();
        }
        if (生成坐标配置.坐标类型 == TargetConfig.TargetType.目标方hit骨骼) {
            // Ties the spawned object to the target's "hit" bone so that it follows the target's
            // skeleton.
            SpineBoneEffect bl = effect.GetOrAddComponent<SpineBoneEffect>();
            bl.SpineTransforn = target.GetSpine().transform;
            bl.Target =  "hit";
        }
        switch (特效类型) {
            case DamageType.伤害:
                // idx is the shot number from EffectActionTarget's repeat loop; 纯特效 matches no
                // case, so it only shows the effect.
                target.OnEffectPlayDamage(this, idx, 目标是否震动);
                break;
            case DamageType.治疗:
                target.OnEffectPlayHealth(this, idx);
                break;
        }
    }
}

public class EffectActionMove : EffectAction
{
    public Vector2 位移 = Vector2.zero;
    public float 位移时间;
    public float  动作持续时间;
    public string 动作名 = "hurt1";

    public override void OnPlayBegan() {
        foreach (ActionEventSendObject target in Timeline.命中方)
        {
            StartCoroutine(OnPlay(target.gameObject));
        }
    }

    IEnumerator OnPlay(GameObject target)
    {
        global::Anim.MoveBy move = global::Anim.Action.AddAction<global::Anim.MoveBy>(target);
        move.EndPos = 位移;
        // The push is mirrored for targets left of the caster: 位移 (50,0) on a target at x -100
        // with the caster at x 0 gives EndPos.x -50.
        if (target.transform.localPosition.x < Timeline.发起方.transform.localPosition.x) {
            move.EndPos.x *= -1;
        }
        move.Duration = 位移时间;
        move.ReleaseType = ReleaseType.ReleaseAction;
         
        target.GetComponent<ActionEventSendObject>().PlayAnimation(动作名, true);
        // After 动作持续时间 the target is forced back to "idle", whatever it is playing by then.
        yield return Yielders.GetWaitForSeconds(动作持续时间);

        target.GetComponent<ActionEventSendObject>().PlayAnimation("idle", true);
    }
}

public class EffectActionSelf : EffectAction {

    public float 技能持续时间 = 2;

    protected override void Start()
    {
        base.Start();
        // base.Start has already scheduled OnPlayBegan, so preloading only skips the placement and
        // the timed cleanup.
        if(Preloading) {
            return;
        }
        if (Timeline.发起方.GetSpine() != null) {
            生成坐标配置.SetPos(Timeline, gameObject, Timeline.发起方);
        }
        else {
            // With no caster skeleton the offset is written to the timeline's transform instead,
            // which is the same GameObject as this one.
            Timeline.transform.localPosition = 生成坐标配置.坐标偏移;
        }
        StartCoroutine(OnActionEnded());
    }

    IEnumerator OnActionEnded() {
        // Waits 0.05 s past the skill time; with the default 2 it ends at 2.05 s.
        yield return Yielders.GetWaitForSeconds(技能持续时间 + 0.05f);
        if(SendObject != null)
            SendObject.OnEffectTimelineFinished(Timeline);
        // Destroying this GameObject also removes the EffectTimeline component on it.
        Destroy(this.gameObject);
    }
}

public class EffectActionShake : EffectAction
{
    public Vector2 振幅 = Vector2.zero;
    public float 震动时间;

    public override void OnPlayBegan()
    {
        foreach (ActionEventSendObject target in Timeline.命中方)
        {
            // Each shake is attached to the target and released by its ReleaseType when finished.
            global::Anim.Shake move = global::Anim.Action.AddAction<global::Anim.Shake>(target);
            move.ReleaseType = ReleaseType.ReleaseAction;
            move.Wave = 振幅;
            move.Duration = 震动时间;
        }
    }
}

public class EffectActionStiff : EffectAction
{
    public float 持续时间;
    public string 动作名 = "hurt1";

    public override void OnPlayBegan()
    {
        foreach (ActionEventSendObject target in Timeline.命中方)
        {
            StartCoroutine(OnPlay(target.gameObject));
        }
    }

    IEnumerator OnPlay(GameObject target)
    {
        target.GetComponent<ActionEventSendObject>().PlayAnimation(动作名, true);
        yield return Yielders.GetWaitForSeconds(持续时间);

        // Unlike EffectActionMove, which returns to "idle", this returns the target to "idle2".
        target.GetComponent<ActionEventSendObject>().PlayAnimation("idle2", true);
    }
}

public class EffectActionSumDamage : EffectAction
{
    public override void OnPlayBegan()
    {
        Timeline.RealPlaySumDamage(true);
    }
}

public class EffectActionTarget : EffectAction {

    /// <summary>
    /// 命中次数
    /// </summary>
    public int 连发 = 1;
    public float 连发间隔;
    public GameObject 特效;
    public float 目标命中间隔;

    protected override void Start()
    {
        base.Start();

        // As in EffectActionSelf, OnPlayBegan is already scheduled; only the rebinding of child
        // bone effects is skipped.
        if (Preloading) {
            return;
        }

        SpineBoneEffect[] spBone =  GetComponentsInChildren<SpineBoneEffect>();
        foreach (SpineBoneEffect bl in spBone)
        {
            // Child SpineBoneEffects follow the caster's skeleton, which requires SendObject to be
            // set.
            bl.SpineTransforn = SendObject.GetSpine().transform;
        }

        if (特效 == null) {
            return;
        }
    }

    public override void OnPlayBegan() {
        for (int i = 0; i < Timeline.命中方.Count; i++) {
            // Staggers targets by 目标命中间隔: with three targets and 0.2, their first shots start at
            // 0, 0.2 and 0.4 s.
            StartCoroutine(OnPlay(Timeline.命中方[i], i * 目标命中间隔));
        }
    }

    IEnumerator OnPlay(ActionEventSendObject target, float delay) {
        yield return Yielders.GetWaitForSeconds(delay);
        // Fires 连发 shots at this target, 连发间隔 apart; with 连发 at 0 nothing spawns.
        for (int i = 0; i < 连发;i++) {
            Transform trans;
            if (Timeline.发起方.GetSpine() == null) {
                // A caster with no skeleton spawns effects under the CutIn object rather than
                // under its own parent.
                trans = BattleECS.ECS.CutIn.transform;
            }
            else
                trans = Timeline.发起方.transform.parent;
            GameObject effect = null;
            if (特效 == null) {
                // Without an assigned prefab, a placeholder effect is loaded, so OnCreateEffect
                // still runs for every shot.
                effect = Loader.GetViewPrefab("Effects/hit_empty", trans);
            }
            else {
                effect = Loader.GetViewPrefab("Effects/" + 特效.name, trans);
            }

            if (Timeline.发起方.GetSpine() == null) {
                // This overwrites the serialized 坐标类型 for the rest of this component's life, not
                // just for this shot.
                生成坐标配置.坐标类型 = TargetConfig.TargetType.地面坐标;
            }
            生成坐标配置.SetPos(Timeline, effect, target);
            effect.transform.localScale = Vector3.one;
            effect.transform.localEulerAngles = Vector3.zero;

            OnCreateEffect(effect, target, i);

            yield return Yielders.GetWaitForSeconds(连发间隔);
        }
    }

    protected virtual void OnCreateEffect(GameObject effect, ActionEventSendObject target, int idx) { }

    /// <summary>
    /// Looks on the transform itself first, then in its children.
    /// </summary>
    public Spine.Unity.SkeletonAnimation GetSpine(Transform target) {
        Spine.Unity.SkeletonAnimation spine = target.GetComponent<Spine.Unity.SkeletonAnimation>();
        if (spine == null) {
            spine = target.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
        }
        return spine;
    }
}
