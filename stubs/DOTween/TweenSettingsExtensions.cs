// Stand-in for DOTween's settings extensions (DG.Tweening.TweenSettingsExtensions): OnComplete and Sequence.Append.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // Like DOTween, a sequence takes tweens only until it has started playing; the tween then plays inside it,
        // after the ones already there.
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s.started || t.sequence != null) return s;
            t.sequence = s;
            s.Add(t);
            return s;
        }
    }
}
