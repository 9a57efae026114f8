// Stands in for DOTween (DG.Tweening): the tween list and its per-frame update, and DOTween.To / DOTween.Sequence.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _driver;

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0;
            return new Tweener(null, duration, () => start = getter(), e => setter(start + (endValue - start) * e));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = 0;
            return new Tweener(null, duration, () => start = getter(), e => setter((int)System.Math.Round(start + (endValue - start) * e)));
        }

        /// <summary>Registers a root tween. The first one after the engine was reset brings up the object whose Update plays them.</summary>
        internal static void Add(Tween t)
        {
            if (_driver == null)
            {
                _tweens.Clear();
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                _driver = go.AddComponent<DOTweenComponent>();
            }
            _tweens.Add(t);
        }

        internal static void Remove(Tween t) => _tweens.Remove(t);

        internal static void Update(float dt)
        {
            foreach (var t in _tweens.ToArray())
            {
                // A tween whose target was destroyed is dropped, as the target's setter can no longer run.
                if (t.target is Object o && o == null) { t.Kill(); continue; }
                // As in safe mode: a tween whose callback throws is logged and killed, and the other tweens play on.
                try { t.Advance(dt); }
                catch (System.Exception e) { Debug.LogException(e); t.Kill(); }
            }
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (var t in _tweens.ToArray()) if (t.target == target && t.active) { t.Kill(complete); n++; }
            return n;
        }

        internal static int Complete(object target, bool withCallbacks)
        {
            int n = 0;
            foreach (var t in _tweens.ToArray()) if (t.target == target && t.active && !t.complete) { t.Complete(withCallbacks); n++; }
            return n;
        }
    }

    /// <summary>The hidden object that plays the root tweens each frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
