/*
 * Base MonoBehaviour whose virtual hooks for effect-timeline events and animation playback all do
 * nothing here, so a subclass overrides only the ones it reacts to. GetSpine returns null unless
 * overridden, and System_Transform moves groups of these objects as effect receivers.
 */
using UnityEngine;

public class ActionEventSendObject : MonoBehaviour
{
    public virtual void OnEffectTimelineFinished(EffectTimeline timeline)
    {
    }

  

    public virtual void OnEffectPlayHitAnimation()
    {
    }

    public virtual void OnEffectPlayDamage(EffectActionHit hit, int idx, bool shake)
    {
    }
    
    public virtual void OnEffectPlaySumDamage(EffectTimeline timeline)
    {
    }
    
    public virtual void OnEffectPlayHealth(EffectActionHit hit, int idx)
    {
    }

    public virtual void OnEffectPlayBuff(EffectActionBuff hit)
    {
    }

    public virtual void OnEffectPlayDebuff(EffectActionDebuff hit)
    {
    }





 



    public virtual Spine.Unity.SkeletonAnimation GetSpine()
    {
        return null;
    }

    public virtual void PlayAnimation(string name, bool loop = true, bool ignoreVertigo = false)
    {
    }
}
