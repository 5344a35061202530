/*
 * Moves the object in world space from its position at start to EndPos. MoveTo does the same in
 * local space.
 */
using System;
using UnityEngine;
namespace Anim
{
    public class GlobalMoveTo : Action
    {
        protected Vector3 _startPos;
        public Vector3 EndPos;


        public override void OnStart()
        {
            base.OnStart();
            _startPos = transform.position;
        }


        protected override void OnUpdate(float dt)
        {
            transform.position = _startPos + (EndPos - _startPos) * dt;
        }
    }
}
