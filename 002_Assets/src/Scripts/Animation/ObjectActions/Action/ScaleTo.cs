/*
 * Tweens local scale from its value at start to EndScale, which defaults to one. The progress from
 * Action's Ease curve is applied unclamped.
 */
using System;
using UnityEngine;
namespace Anim
{
    public class ScaleTo : Action
    {
        private Vector3 _startScale;
        public Vector3 EndScale = Vector3.one;


        public override void OnStart()
        {
            base.OnStart();
            _startScale = transform.localScale;
        }


        protected override void OnUpdate(float dt)
        {
            transform.localScale = _startScale + (EndScale - _startScale) * dt;
        }
    }
}
