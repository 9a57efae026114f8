// Stands in for DOTween (DG.Tweening): the chained settings of tweens and the building of sequences.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.SetEase(ease).overshoot = overshoot; return t; }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            // The amplitude goes into overshoot, and this stub's OutElastic reads neither
            // overshoot nor period.
            t.SetEase(ease).overshoot = amplitude;
            t.period = period;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }

        /// <summary>loops -1 repeats for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }

        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }

        public static Sequence Append(this Sequence s, Tween t) => s.Add(s.duration, t, true);

        public static Sequence Join(this Sequence s, Tween t) => s.Add(s.LastAppend, t);

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(atPosition, t, false);

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.Add(s.duration, callback);

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) => s.Add(atPosition, callback);

        public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }

        public static Sequence PrependInterval(this Sequence s, float interval) => s.Shift(interval);
    }
}
