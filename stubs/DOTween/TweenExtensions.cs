// Stand-in for the DOTween library: the chained settings and controls of tweens and sequences.
namespace DG.Tweening
{
    /// <summary>
    /// Chained setters store each setting on the tween and return it; Duration here gives one
    /// loop's length for infinite loops (-1), where DOTween gives infinity.
    /// </summary>
    public static class TweenExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        // -1 loops for ever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { s.Place(s.length, t); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Place(atPosition, t); return s; }

        public static T Play<T>(this T t) where T : Tween { if (t.active) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static void Restart(this Tween t) { t.Restart(); }
        public static bool IsPlaying(this Tween t) { return t.active && t.playing; }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            return includeLoops && t.loops > 1 ? t.length * t.loops : t.length;
        }

        // A null tween is ignored. With complete the tween first jumps to its end and completes.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete)
            {
                t.Begin();
                t.Goto(t.length);
                t.Complete();
            }
            t.Drop();
        }
    }
}
