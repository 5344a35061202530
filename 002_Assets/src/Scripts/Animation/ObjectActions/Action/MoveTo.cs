/*
 * Moves the object in its parent's local space, from its local position at start to EndPos,
 * following the eased progress.
 */
using System;
using UnityEngine;
namespace Anim
{
    public class MoveTo : Action
    {
        protected Vector3 _startPos;
        public Vector3 EndPos;


        public override void OnStart()
        {
            base.OnStart();
            _startPos = transform.localPosition;
        }


        protected override void OnUpdate(float dt)
        {
            transform.localPosition = _startPos + (EndPos - _startPos) * dt;
        }
    }
}
