/*
 * Moves along a curve set up in two steps. Control points are pushed first; onStart then captures
 * the current local position and builds the list start, controls in push order, end. Each update
 * passes dt and that list to Bezier.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AVG
{
    /// <summary>
    /// 经过控制点, 沿贝塞尔曲线移动到 end (本地坐标)
    /// </summary>
    public class ActBezierTo : Action
    {
        public Vector3 end;
        List<Vector3> _handlers = new List<Vector3>();
        List<Vector3> _points;

        public void pushHandler(Vector3 handler)
        {
            _handlers.Add(handler);
        }

        public override void onStart()
        {
            _points = new List<Vector3>();
            _points.Add(target.transform.localPosition);
            _points.AddRange(_handlers);
            _points.Add(end);
        }

        public override void update(double dt)
        {
            target.transform.localPosition = Bezier((float)dt, _points);
        }
    }
}
