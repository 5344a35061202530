/*
 * Rotates the target's local Euler angles from their values at start to end, one axis at a time.
 */
using UnityEngine;

namespace AVG
{
    /// <summary>
    /// 本地角度旋转到 end
    /// </summary>
    public class ActRotateTo : Action
    {
        public Vector3 end;
        Vector3 _start;

        public override void onStart()
        {
            _start = target.transform.localEulerAngles;
        }

        public override void update(double dt)
        {
            // LerpAngle takes the shorter way round, so 350 to 10 passes through 0 over 20 degrees
            // rather than turning back over 340.
            float t = (float)dt;
            target.transform.localEulerAngles = new Vector3(
                Mathf.LerpAngle(_start.x, end.x, t),
                Mathf.LerpAngle(_start.y, end.y, t),
                Mathf.LerpAngle(_start.z, end.z, t));
        }
    }
}
