/*
 * Animates a VELDEBEXSlider's fill from its amount at start to end, interpolating with dt clamped
 * to 0..1 by Lerp.
 */
using UnityEngine;

namespace AVG
{
    /// <summary>
    /// 进度条从当前值变化到 end
    /// </summary>
    public class ActProgressTimer : Action
    {
        public float end;
        float _start;
        VELDEBEXSlider _slider;

        public override void onStart()
        {
            _slider = target.GetComponent<VELDEBEXSlider>();
            _start = _slider.FillAmount;
        }

        public override void update(double dt)
        {
            _slider.SetFillAmount(Mathf.Lerp(_start, end, (float)dt));
        }
    }
}
