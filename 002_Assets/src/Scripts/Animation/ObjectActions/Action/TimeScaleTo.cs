/*
 * Multiplies the global Time.timeScale by TimeScale at start, scales Duration by the same factor,
 * and restores the earlier scale once OnUpdate gets a value above 0.9999 or NaN.
 */
using System;
using UnityEngine;

namespace Anim
{
    public class TimeScaleTo : Action
    {
        public float TimeScale = 1f;
        private float _oldTimeScale = 1;
        public override void OnStart()
        {
            base.OnStart();
            _oldTimeScale = Time.timeScale;
            Time.timeScale = TimeScale * _oldTimeScale;
            // With TimeScale 0.5, a Duration of 2 becomes 1.
            Duration *= TimeScale;
        }

        protected override void OnUpdate(float dt)
        {
            if (dt > 0.9999 || float.IsNaN(dt))
            {
                Time.timeScale = _oldTimeScale;
            }
        }
    }
}
