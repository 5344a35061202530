/*
 * Moves the target's local position in a straight line from where it was at start to end, with dt
 * as the Lerp factor clamped to 0..1.
 */
using UnityEngine;

namespace AVG
{
    /// <summary>
    /// 本地坐标移动到 end
    /// </summary>
    public class ActMoveTo : Action
    {
        public Vector3 end;
        Vector3 _start;

        public override void onStart()
        {
            _start = target.transform.localPosition;
        }

        public override void update(double dt)
        {
            target.transform.localPosition = Vector3.Lerp(_start, end, (float)dt);
        }
    }
}
