/*
 * Fades every Graphic under the target, inactive ones included, from each one's own starting alpha
 * to the same end value; only alpha changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AVG
{
    /// <summary>
    /// 对象及子对象上所有 Graphic 的透明度变化到 end
    /// </summary>
    public class ActFadeTo : Action
    {
        public float end;
        Graphic[] _graphics;
        float[] _starts;

        public override void onStart()
        {
            // The graphics are gathered once at start, so any added later are not faded.
            _graphics = target.GetComponentsInChildren<Graphic>(true);
            _starts = new float[_graphics.Length];
            for (int i = 0; i < _graphics.Length; i++)
            {
                // Starts are stored per graphic: one at 1 and one at 0.5, fading to 0, are at 0.5
                // and 0.25 when dt is 0.5.
                _starts[i] = _graphics[i].color.a;
            }
        }

        public override void update(double dt)
        {
            for (int i = 0; i < _graphics.Length; i++)
            {
                Color c = _graphics[i].color;
                c.a = Mathf.Lerp(_starts[i], end, (float)dt);
                _graphics[i].color = c;
            }
        }
    }
}
