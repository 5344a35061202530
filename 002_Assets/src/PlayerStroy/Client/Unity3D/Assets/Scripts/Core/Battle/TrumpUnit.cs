/*
 * Routes effect events for its Entity into the ECS: a finished timeline ends the action, and buff
 * or debuff hits add the timeline's damage data with 0 or 1 respectively.
 */
using static BattleECS;
using UnityEngine;

public class TrumpUnit : ActionEventSendObject
{
    public BattleEntity Entity;
    public override void OnEffectTimelineFinished(EffectTimeline timeline)
    {
        ECS.Action.OnActionEnd(Entity, timeline);
    }
    public override void OnEffectPlayBuff(EffectActionBuff hit)
    {
        var dmgData = hit.Timeline.DamageData;

        ECS.Buff.AddBuff(Entity, dmgData, 0);
    }

    public override void OnEffectPlayDebuff(EffectActionDebuff hit)
    {
        var dmgData = hit.Timeline.DamageData;
        ECS.Buff.AddBuff(Entity, dmgData, 1);
    }
}
