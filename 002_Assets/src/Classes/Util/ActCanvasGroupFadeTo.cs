/*
 * Fades a CanvasGroup's alpha from its value at start to end, using dt as the Lerp factor, which
 * Lerp clamps to 0..1.
 */
using UnityEngine;

namespace AVG
{
    /// <summary>
    /// CanvasGroup 透明度变化到 end
    /// </summary>
    public class ActCanvasGroupFadeTo : Action
    {
        public float end;
        float _start;
        CanvasGroup _group;

        public override void onStart()
        {
            _group = target.GetComponent<CanvasGroup>();
            if (_group == null)
            {
                // A target without a CanvasGroup gets one added, so the fade has a group to drive.
                _group = target.AddComponent<CanvasGroup>();
            }
            _start = _group.alpha;
        }

        public override void update(double dt)
        {
            _group.alpha = Mathf.Lerp(_start, end, (float)dt);
        }
    }
}
