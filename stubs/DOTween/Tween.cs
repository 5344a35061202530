// Stand-in for DOTween (DG.Tweening): Tween, Tweener, Sequence and TweenCallback. A tween moves its value over the
// frames of the player loop with DOTween's default ease (OutQuad) and runs its callbacks when it ends.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool active = true;
        internal bool complete;
        internal Sequence sequence;

        internal virtual bool TargetGone { get { return false; } }
        internal virtual void Startup() { }
        internal abstract void Apply(float elapsedTime);

        // Advances the tween to the given time from its start; true once it has ended.
        internal bool GoTo(float time)
        {
            if (!active) return true;
            if (TargetGone) { active = false; return true; }
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed = Math.Min(time, duration);
            Apply(elapsed);
            if (time < duration - 1e-5f) return false;
            complete = true;
            active = false;
            if (onComplete != null)
            {
                try { onComplete(); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
            return true;
        }
    }

    public class Tweener : Tween
    {
        private readonly UnityEngine.Object _target;
        private readonly Func<Action<float>> _setup;
        private Action<float> _set;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup)
        {
            _target = target;
            this.duration = duration;
            _setup = setup;
        }

        internal override bool TargetGone { get { return !ReferenceEquals(_target, null) && _target == null; } }

        // The start values are read when the tween starts, as DOTween does.
        internal override void Startup() { _set = _setup(); }

        internal override void Apply(float elapsedTime)
        {
            float t = duration <= 0f ? 1f : elapsedTime / duration;
            _set(t >= 1f ? 1f : -t * (t - 2f));
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        internal void Add(Tween t)
        {
            items.Add(new KeyValuePair<float, Tween>(duration, t));
            duration += t.duration;
        }

        internal override void Apply(float elapsedTime)
        {
            foreach (var item in items)
            {
                var t = item.Value;
                if (t.active && elapsedTime >= item.Key) t.GoTo(elapsedTime - item.Key);
            }
        }
    }
}
