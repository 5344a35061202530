/*
 * Sets up a battle skill effect's damage timing. Awake gives each damaging hit component its share
 * of total damage and stretches the skill duration to cover the longest hit sequence. Start then
 * either schedules one summed-damage notification to the hit targets after that span, or marks
 * every target's damage finished at once.
 */
using Anim;
using static BattleECS;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Test : MonoBehaviour
{
    public int a;
    public int b;
}

public class EffectTimeline : MonoBehaviour {

    public ActionEventSendObject 发起方;
    public List<ActionEventSendObject> 命中方 = new List<ActionEventSendObject>(new ActionEventSendObject[1] { null });
    public Com_DamageData DamageData;
    [HideInInspector]
    public float SkillDuration { get { return GetComponent<EffectActionSelf>().技能持续时间; } }

    public BattleAnimConfig BattleAnim;
    public bool IsSkill;

    private float _hitDuration;
    private int _hitCount;

    private void Awake()
    {
        EffectActionHit[] hits = GetComponents<EffectActionHit>();
        float total = 0;
        _hitDuration = 0;
        foreach (EffectActionHit hit in hits)
        {
            // Pure-effect hits get zero weight, so they add no count, duration or damage share.
            if (hit.特效类型 == EffectActionHit.DamageType.纯特效)
            {
                hit.每一击伤害权重 = 0;
                continue;
            }
            _hitCount += hit.连发;
            total += hit.每一击伤害权重 * hit.连发;
            // Span of one hit sequence; for 3 shots 0.1s apart after a 0.5s delay: 0.3 + 0.5 + 0.1
            // + 0.2 = 1.1s.
            _hitDuration = Mathf.Max(_hitDuration, hit.连发 * hit.连发间隔 + hit.延迟时间 + (hit.连发 > 1 ? hit.连发间隔 : 0) + 0.2f);
        }

        if (_hitDuration > GetComponent<EffectActionSelf>().技能持续时间)
        {
            GetComponent<EffectActionSelf>().技能持续时间 = _hitDuration;
        }

        foreach (EffectActionHit hit in hits)
        {
            // Per-shot share of the summed weight; weights 1 and 3, one shot each, give 0.25 and
            // 0.75.
            hit.DamagePerc = total > 0 ? hit.每一击伤害权重 / total : 0;
        }

        Camera cam = GetComponentInChildren<Camera>(true);
        if(cam != null)
            cam.gameObject.SetActiveEx(!EffectAction.Preloading);
    }

    bool ignoreSumDamage;
    void Start () {
        // More than one shot across all hit components needs a summed-damage step after the last
        // hit.
        if (_hitCount > 1)
        {
            StartCoroutine(PlaySumDamage());
        } else
        {
            foreach(var target in DamageData.targets)
            {
                target.Value.damageFinished = true;
            }
        }
    }

    IEnumerator PlaySumDamage()
    {
        yield return Yielders.GetWaitForSeconds(_hitDuration);
        if(!ignoreSumDamage)
            RealPlaySumDamage(false);
    }

    /// <summary>
    /// Passing true makes a still-pending PlaySumDamage skip its own notification.
    /// </summary>
    public void RealPlaySumDamage(bool ignoreSum)
    {
        ignoreSumDamage = ignoreSum;
        foreach (ActionEventSendObject target in 命中方)
        {
            target.OnEffectPlaySumDamage(this);
        }
    }

    public void Preload()
    {
        transform.SetParent(ECS.PreloadTrans);
        // Parks the object far off-screen under the preload parent.
        transform.localPosition = new Vector3(-3000, -1000);
        var compoents = GetComponents<MonoBehaviour>();
        foreach(var mono in compoents)
        {
            if(mono as EffectActionHit != null && (mono as EffectActionHit).特效 != null) {
                GameObject hitEffect = GameObject.Instantiate((mono as EffectActionHit).特效, ECS.PreloadTrans);
                hitEffect.transform.localPosition = new Vector3(-3000, -1000);
                hitEffect.GetComponent<SpineEffectAutoRelease>().enabled = false;
            }

            if (mono as EffectActionFlyItem != null)
            {
                GameObject flyItem = GameObject.Instantiate((mono as EffectActionFlyItem).特效, ECS.PreloadTrans);
                flyItem.transform.localPosition = new Vector3(-3000, -1000);
            }

            // Every behaviour on the object, this one included, is stopped and disabled.
            mono.StopAllCoroutines();
            mono.enabled = false;
        }
    }
}
