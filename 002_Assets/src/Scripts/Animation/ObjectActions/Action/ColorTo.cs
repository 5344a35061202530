/*
 * Blends a color from its value at start to EndColor. It uses a UI Graphic on the same object when
 * there is one, and otherwise the RGBA channels of a Spine skeleton. The eased progress from
 * Action drives Color.Lerp, which clamps it to the 0..1 range.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
namespace Anim
{
    public class ColorTo : Action
    {
        private Color _startColor;
        public Color EndColor;
        private Graphic graphic;
        private SkeletonAnimation spine;

        public override void OnStart()
        {
            base.OnStart();
            graphic = GetComponent<Graphic>();
            // Graphic takes priority. When one is found the spine field stays null, so OnUpdate
            // writes to exactly the component chosen here.
            if (graphic == null)
            {
                spine = GetComponent<SkeletonAnimation>();
                _startColor = new Color(spine.skeleton.R, spine.skeleton.G, spine.skeleton.B, spine.skeleton.A);
            }
            else
            {
                _startColor = graphic.color;
            }
        }

        protected override void OnUpdate(float dt)
        {
            if (graphic != null)
            {
                graphic.color = Color.Lerp(_startColor, EndColor, dt);
            }
            else if (spine != null)
            {
                var color = Color.Lerp(_startColor, EndColor, dt);
                spine.skeleton.R = color.r;
                spine.skeleton.G = color.g;
                spine.skeleton.B = color.b;
                spine.skeleton.A = color.a;
            }
        }
    }
}
