/*
 * Each frame, jitters the local position by a random offset within plus or minus Wave around the
 * position at start, and puts the object back when progress reaches 1.
 */
using System;
using UnityEngine;
namespace Anim
{
    public class Shake : Action
    {
        public Vector2 Wave;
        private Vector3 _startPos;


        public override void OnStart()
        {
            base.OnStart();
            _startPos = transform.localPosition;
        }


        protected override void OnUpdate(float dt)
        {
            if (Time.timeScale == 0)
            {
                return;
            }
            // With an Ease curve that ends at 1, the finishing frame restores the start position;
            // a curve ending below 1 leaves the last random offset in place.
            if (dt >= 1)
            {
                transform.localPosition = _startPos;
            }
            else
            {
                transform.localPosition = _startPos +
                                          new Vector3(UnityEngine.Random.Range(-Wave.x, Wave.x),
                                              UnityEngine.Random.Range(-Wave.y, Wave.y));
            }
        }
    }
}
