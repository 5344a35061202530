// Stand-in for DOTween (DG.Tweening.DOTween): creates sequences and, once a frame of the player loop (through the
// stand-in's PlayerLoop.Updating hook, after the scripts' Update), moves every playing tween on by Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> _playing = new List<Tween>();

        static DOTween()
        {
            PlayerLoop.Updating += () => Step(Time.deltaTime);
        }

        public static Sequence Sequence()
        {
            return Play(new Sequence());
        }

        internal static T Play<T>(T t) where T : Tween
        {
            _playing.Add(t);
            return t;
        }

        private static void Step(float deltaTime)
        {
            foreach (var t in _playing.ToArray())
                if (t.sequence == null && t.active) t.GoTo(t.elapsed + deltaTime);
            _playing.RemoveAll(t => !t.active || t.sequence != null);
        }
    }
}
