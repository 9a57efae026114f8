// Stands in for DOTween (DG.Tweening): tweens and sequences, played by the Unity stand-in's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InSine, InOutSine, InQuad, OutQuad, InOutQuad, OutCubic, OutCirc, OutExpo, InBack, OutBack, InOutBack, OutElastic, OutBounce, Flash }

    public enum LoopType { Restart, Yoyo }

    /// <summary>A tween or a sequence. Root tweens play by themselves from the next frame; nested ones are played by their sequence.</summary>
    public abstract class Tween
    {
        internal object target;
        internal Sequence sequence;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal float overshoot = 1.70158f, period;
        internal AnimationCurve curve;
        internal bool playing = true, active = true, started, complete;
        internal float elapsed, delayElapsed;
        internal TweenCallback onComplete, onUpdate;

        protected abstract Ease DefaultEase { get; }
        protected abstract void Startup();
        protected abstract void Render(int loop, float position);

        internal float Full => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal float NestedSpan => delay + duration * Math.Max(loops, 1);

        /// <summary>Advances a root tween by one frame's time: its delay first, then its loops.</summary>
        internal void Advance(float dt)
        {
            if (!active || !playing) return;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            Goto(elapsed + dt);
        }

        /// <summary>Puts the tween at the given time past its delay, counted over all loops.</summary>
        internal void Goto(float time)
        {
            if (!active) return;
            if (!started) { started = true; Startup(); }
            elapsed = Math.Max(0, Math.Min(time, Full));
            bool end = elapsed >= Full;
            int loop = end ? Math.Max(loops, 1) - 1 : duration > 0 ? (int)(elapsed / duration) : 0;
            Render(loop, end ? duration : elapsed - loop * duration);
            onUpdate?.Invoke();
            bool wasComplete = complete;
            complete = end;
            if (end && !wasComplete) Finish();
        }

        private void Finish()
        {
            if (sequence == null) playing = false;
            onComplete?.Invoke();
            if (sequence == null) Kill();
        }

        internal float Eased(float t)
        {
            if (curve != null) return curve.Evaluate(t);
            switch (ease == Ease.Unset ? DefaultEase : ease)
            {
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.OutCirc: return Mathf.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
                case Ease.InBack: return (overshoot + 1) * t * t * t - overshoot * t * t;
                case Ease.OutBack: { float u = t - 1; return 1 + (overshoot + 1) * u * u * u + overshoot * u * u; }
                case Ease.InOutBack:
                {
                    float s = overshoot * 1.525f;
                    return t < 0.5f
                        ? 2 * t * 2 * t * ((s + 1) * 2 * t - s) / 2
                        : ((2 * t - 2) * (2 * t - 2) * ((s + 1) * (2 * t - 2) + s) + 2) / 2;
                }
                // The amplitude and period that SetEase stores in overshoot and period are not
                // used here, so every OutElastic tween follows the same curve. In DOTween, these
                // two values shape the elastic ease.
                case Ease.OutElastic: return t <= 0 ? 0 : t >= 1 ? 1 : Mathf.Pow(2, -10 * t) * Mathf.Sin((t * 10 - 0.75f) * 2 * Mathf.PI / 3) + 1;
                case Ease.OutBounce:
                {
                    const float n = 7.5625f, d = 2.75f;
                    if (t < 1 / d) return n * t * t;
                    if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
                    if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
                    t -= 2.625f / d; return n * t * t + 0.984375f;
                }
                case Ease.Flash:
                {
                    // overshoot counts the flashes: each one runs to the end value or back to the start.
                    int flashes = Math.Max(1, (int)Math.Round(overshoot));
                    // period is never read, so each flash runs straight across. In DOTween,
                    // period, from -1 to 1, weakens the flashes toward the end or toward the
                    // start.
                    float k = t * flashes;
                    int step = Math.Min((int)k, flashes - 1);
                    float f = Math.Min(1, k - step);
                    return step % 2 == 0 ? f : 1 - f;
                }
                case Ease.Linear: return t;
                default: return t;
            }
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Complete();
            if (!active) return;
            active = playing = false;
            DOTween.Remove(this);
        }

        /// <summary>Puts the tween at its end (an endless one at the end of a forward loop), running the callbacks it passes, and calls OnComplete.</summary>
        public void Complete(bool withCallbacks = false)
        {
            // withCallbacks is never read in this stub: a sequence completed here fires every
            // callback that Goto passes, whatever the argument. In DOTween, a false value skips
            // the sequence's internal callbacks.
            if (!active || complete) return;
            if (loops >= 0) { Goto(Full); return; }
            if (!started) { started = true; Startup(); }
            int loop = duration > 0 ? (int)(elapsed / duration) : 0;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) loop++;
            Render(loop, duration);
            complete = true;
            Finish();
        }

        public bool IsComplete() => complete;

        public bool IsPlaying() => active && playing && !complete;
    }

    /// <summary>A tween of one value from where it is when the tween starts to an end value.</summary>
    public class Tweener : Tween
    {
        private readonly Action _startup;
        private readonly Action<float> _apply;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            _startup = startup;
            _apply = apply;
            DOTween.Add(this);
        }

        protected override Ease DefaultEase => Ease.OutQuad;

        protected override void Startup() => _startup?.Invoke();

        protected override void Render(int loop, float position)
        {
            float t = duration > 0 ? position / duration : 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            _apply(Eased(t));
        }
    }

    /// <summary>Tweens and callbacks laid out on one time line.</summary>
    public class Sequence : Tween
    {
        private sealed class Entry { public float Time; public Tween Tween; public TweenCallback Callback; }

        private List<Entry> _entries = new List<Entry>();
        private float _lastAppend;
        private int _loop = -1;
        private float _last = -1;

        internal Sequence() { DOTween.Add(this); }

        protected override Ease DefaultEase => Ease.Linear;

        internal Sequence Add(float time, Tween t, bool append = false)
        {
            DOTween.Remove(t);
            t.sequence = this;
            _entries.Add(new Entry { Time = time, Tween = t });
            if (append) _lastAppend = time;
            duration = Math.Max(duration, time + t.NestedSpan);
            return this;
        }

        internal Sequence Add(float time, TweenCallback callback)
        {
            _entries.Add(new Entry { Time = time, Callback = callback });
            duration = Math.Max(duration, time);
            return this;
        }

        internal Sequence Shift(float by)
        {
            foreach (var e in _entries) e.Time += by;
            _lastAppend += by;
            duration += by;
            return this;
        }

        internal float LastAppend => _lastAppend;

        protected override void Startup()
        {
            _entries = _entries.OrderBy(e => e.Time).ToList();
        }

        protected override void Render(int loop, float position)
        {
            bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
            float p = duration > 0 ? Eased(position / duration) * duration : 0;
            if (back) p = duration - p;
            if (loop != _loop)
            {
                if (_loop >= 0) Run(_last, loopType == LoopType.Yoyo && _loop % 2 == 1 ? 0 : duration);
                _loop = loop;
                _last = back ? duration : -1;
            }
            Run(_last, p);
            _last = p;
        }

        /// <summary>Plays the time line from one position to another: forward in time order with the callbacks, backward without them.</summary>
        private void Run(float from, float to)
        {
            if (to >= from)
            {
                foreach (var e in _entries.ToArray())
                {
                    if (!active) return;
                    if (e.Callback != null)
                    {
                        if (e.Time > from && e.Time <= to) e.Callback();
                        continue;
                    }
                    float start = e.Time + e.Tween.delay, end = e.Time + e.Tween.NestedSpan;
                    if (to < start || from >= end && from >= 0) continue;
                    e.Tween.Goto(Math.Min(to, end) - start);
                }
            }
            else
            {
                for (int i = _entries.Count - 1; i >= 0; i--)
                {
                    var e = _entries[i];
                    if (e.Tween == null) continue;
                    float start = e.Time + e.Tween.delay, end = e.Time + e.Tween.NestedSpan;
                    if (start > from || end < to) continue;
                    e.Tween.Goto(Math.Max(to, start) - start);
                }
            }
        }
    }
}
