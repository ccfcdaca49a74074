// Stand-in for DOTween (DG.Tweening.TweenSettingsExtensions / TweenExtensions): chained settings that keep the tween's own type.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        /// <summary>Waits this many seconds before the tween starts.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.started) t.delay = delay;
            return t;
        }

        /// <summary>Number of loops; -1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null) t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        /// <summary>Plays (or resumes) the tween. New tweens play by themselves; this is for paused ones.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            t?.Resume();
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Kills the tween (see Tween.Kill); a null tween is ignored, as DOTween's is.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            t?.Kill(complete);
        }
    }
}
