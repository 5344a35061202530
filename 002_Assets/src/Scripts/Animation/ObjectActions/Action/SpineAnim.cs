/*
 * Plays a named Spine animation on the given entity's unit once the delay has passed, and does
 * nothing when Entity or AnimationName is missing; the timing still runs, but no per-frame change
 * is made.
 */
using System;
using UnityEngine;
using Spine.Unity;
namespace Anim
{
    public class SpineAnim : Action
    {
        public string AnimationName;
        public BattleEntity Entity;
        public bool Loop;
        public bool IgnoreVertigo = true;
        public override void OnStart()
        {
            base.OnStart();
            if (null != Entity && !string.IsNullOrEmpty(AnimationName))
            {
                Entity.Spine.Unit.PlayAnimation(AnimationName, Loop, IgnoreVertigo);
            }
        }
    }
}
