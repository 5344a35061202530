/*
 * Tweens the attached camera's orthographic size from its value at start toward End, following the
 * eased progress that Action passes to OnUpdate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace Anim
{
    public class CameraScale : Action
    {
        protected Camera _camera;
        protected float _start;
        public float End;

        public override void OnStart()
        {
            base.OnStart();
            _camera = GetComponent<Camera>();
            _start = _camera.orthographicSize;
        }


        protected override void OnUpdate(float dt)
        {
            _camera.orthographicSize = _start + (End - _start) * dt;
        }
    }
}
