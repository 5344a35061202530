/*
 * Serializable setting that picks where an effect appears: at the caster or the target, at its
 * origin or its "hit" bone, or at a ground point, plus an offset. The offset's x is mirrored when
 * the caster has no skeleton or its skeleton is flipped. SetPos writes the result to an object's
 * local position.
 */
using System;
using UnityEngine;

[Serializable]
public class TargetConfig {
    public TargetConfig() {
    }

    public enum TargetType {
        发起方原点,
        发起方hit骨骼,
        目标方原点,
        目标方hit骨骼,
        地面坐标,
    }

    public TargetType 坐标类型;
    public Vector3 坐标偏移 = Vector3.zero;

    public Vector3 GetPos(EffectTimeline timeline, ActionEventSendObject target) {
        Vector3 pos = 坐标偏移;
        var spine = timeline.发起方.GetSpine();     // 当地面动画启动时，spine对象有可能为null
        // Mirrors only the offset; the base positions below keep their own sign.
        if (spine == null || spine.transform.localScale.x < 0) {
            pos.x *= -1;
        } 
        switch (坐标类型) {
            case TargetType.发起方原点:
                return GetPos(timeline.发起方, false) + pos;
            case TargetType.发起方hit骨骼:
                return GetPos(timeline.发起方, true) + pos;
            case TargetType.目标方原点:
                return GetPos(target, false) + pos;
            case TargetType.目标方hit骨骼:
                return GetPos(target, true) + pos;
            // Ground placement uses the offset unmirrored and takes only the target's z.
            case TargetType.地面坐标:
                if (target == null) {
                    return 坐标偏移;
                }
                return 坐标偏移 + new Vector3(0, 0, target.transform.localPosition.z);
            default:
                return Vector3.zero;
        }
    }

    public Vector3 GetPos(ActionEventSendObject target, bool ishit) {
        if (ishit) {
            if (target == null) {
                return Vector3.zero;
            }
            var spine = target.GetSpine();
            if (spine == null) {
                // A unit with no skeleton gets a fixed point, not its own position.
                return new Vector3(0, -100, 0);
            }
            Spine.Bone bone = SpineManager.FindBone(spine, "hit");
            if (bone == null) {
                return target.transform.localPosition;
            }
            // Bone offsets are scaled by the skeleton's transform and root scale. A target at
            // (200,0,5) with bone (10,80), transform scale (-1,1) and root scale 1 gives
            // (190,80,4).
            Vector3 pos = new Vector3(target.transform.localPosition.x + bone.X *
                spine.transform.localScale.x * spine.Skeleton.RootBone.ScaleX,
                target.transform.localPosition.y + bone.Y * spine.transform.localScale.y * spine.Skeleton.RootBone.ScaleY,
                target.transform.localPosition.z - 1);
            return pos;
        } else {
            if (target == null){
                return Vector3.zero;
            }
            return target.transform.localPosition;
        }
    }

    /// <summary>
    /// Shared preset targeting the target's "hit" bone with no offset; all users share the same
    /// instance.
    /// </summary>
    public static TargetConfig HitConfig = new TargetConfig() { 坐标类型 = TargetType.目标方hit骨骼, 坐标偏移 = Vector3.zero };

    public void SetPos(EffectTimeline timeline, GameObject obj, ActionEventSendObject target) {
        Vector3 pos = GetPos(timeline, target);
        obj.transform.localPosition = pos;
    }
}
