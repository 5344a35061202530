/*
 * Fades only the alpha of the first component it finds, checking in priority order: Graphic,
 * SpriteRenderer, TextMesh, SkeletonAnimation, then CanvasGroup. OnStart caches that component and
 * its alpha at start. OnUpdate writes start + (End - start) * progress and leaves the current RGB
 * channels as they are.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
namespace Anim
{
    public class FadeTo : Action
    {
        private float _start;
        public float End;

        private Graphic graph;
        private SpriteRenderer sprite;
        private SkeletonAnimation spine;
        private TextMesh mesh;
        private CanvasGroup cg;

        public override void OnStart()
        {
            base.OnStart();
            graph = GetComponent<Graphic>();
            // Each lookup runs only when the one before it found nothing, so at most one cached
            // field is non-null. OnUpdate tests the fields in the same order.
            if (graph == null)
            {
                sprite = GetComponent<SpriteRenderer>();
                if (sprite == null)
                {
                    mesh = GetComponent<TextMesh>();
                    if (mesh == null)
                    {
                        spine = GetComponent<SkeletonAnimation>();
                        if (spine == null)
                        {
                            cg = GetComponent<CanvasGroup>();
                            _start = cg.alpha;
                        }
                        else
                        {
                            _start = spine.skeleton.A;
                        }
                    }
                    else
                    {
                        _start = mesh.color.a;
                    }
                }
                else
                {
                    _start = sprite.color.a;
                }
            }
            else
            {
                _start = graph.color.a;
            }
        }


        protected override void OnUpdate(float dt)
        {
            if (graph != null)
            {
                // This blend is not clamped. With start 1, End 0 and progress 0.25 the alpha
                // becomes 0.75; an Ease curve that leaves 0..1 pushes the alpha past either end.
                graph.color = new Color(graph.color.r, graph.color.g, graph.color.b, (End - _start)*dt + _start);
            }
            else if (sprite != null)
            {
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, (End - _start) * dt + _start);
            }
            else if (mesh != null)
            {
                mesh.color = new Color(mesh.color.r, mesh.color.g, mesh.color.b, (End - _start) * dt + _start);
            }
            else if (spine != null)
            {
                spine.skeleton.A = (End - _start) * dt + _start;
            }
            else if (cg != null)
            {
                cg.alpha = (End - _start) * dt + _start;
            }
        }
    }
}
