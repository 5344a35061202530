// Stand-in for DOTween's tween extensions (DG.Tweening.TweenExtensions): IsActive and IsComplete. A tween is active
// until it is killed, which DOTween does by default when it completes.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.active && t.complete;
        }
    }
}
