// Stands in for DOTween (DG.Tweening): the shortcut tweens on Unity's transforms, rigidbodies and cameras.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public enum PathType { Linear }

    public enum PathMode { Full3D }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Seeded with a fixed number, so every run draws the same shakes in this stub, unlike
        /// DOTween, whose shakes vary from run to run.
        /// </summary>
        private static readonly System.Random _random = new System.Random(7);

        #region Helpers

        internal static Tweener Lerp(object target, float duration, Func<float> get, Action<float> set, float end, bool snapping = false)
        {
            float start = 0;
            return new Tweener(target, duration, () => start = get(), e =>
            {
                float v = start + (end - start) * e;
                set(snapping ? Mathf.Round(v) : v);
            });
        }

        internal static Tweener Lerp(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end, bool snapping = false)
        {
            var start = Vector3.zero;
            return new Tweener(target, duration, () => start = get(), e =>
            {
                var v = start + (end - start) * e;
                set(snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v);
            });
        }

        internal static Tweener Lerp(object target, float duration, Func<Color> get, Action<Color> set, Color end)
        {
            var start = default(Color);
            return new Tweener(target, duration, () => start = get(), e => set(start + (end - start) * e));
        }

        private static Tweener Rotate(Transform t, float duration, Quaternion end)
        {
            var start = Quaternion.identity;
            return new Tweener(t, duration, () => start = t.rotation, e => t.rotation = Quaternion.SlerpUnclamped(start, end, e));
        }

        /// <summary>Moves by whole jumps of jumpPower height while going to end.</summary>
        private static Tweener Jump(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end, float jumpPower, int numJumps)
        {
            var start = Vector3.zero;
            return new Tweener(target, duration, () => start = get(), e =>
            {
                var v = start + (end - start) * e;
                float k = Mathf.Clamp01(e) * Math.Max(numJumps, 1);
                float f = k - Mathf.Floor(k);
                v.y += jumpPower * 4 * f * (1 - f);
                set(v);
            });
        }

        /// <summary>Shakes around the value it starts from, vibrato times a second, and comes back to it at the end.</summary>
        private static Tweener Shake(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 strength, int vibrato, bool fadeOut)
        {
            var origin = Vector3.zero;
            int seed = _random.Next();
            var tween = new Tweener(target, duration, () => origin = get(), e =>
            {
                if (e >= 1) { set(origin); return; }
                var r = new System.Random(seed + (int)(e * vibrato * duration));
                var dir = new Vector3((float)r.NextDouble() * 2 - 1, (float)r.NextDouble() * 2 - 1, (float)r.NextDouble() * 2 - 1);
                set(origin + Vector3.Scale(dir, strength) * (fadeOut ? 1 - e : 1));
            });
            return tween.SetEase(Ease.Linear);
        }

        #endregion

        #region Transform

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Lerp(t, duration, () => t.position, v => t.position = v, endValue, snapping);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Lerp(t, duration, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, endValue, snapping);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Lerp(t, duration, () => t.localPosition, v => t.localPosition = v, endValue, snapping);

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Lerp(t, duration, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, snapping);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Lerp(t, duration, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, snapping);

        /// <summary>Adds the move to the position as it goes, so several blendable moves on one transform add up.</summary>
        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 byValue, float duration, bool snapping = false)
        {
            var last = Vector3.zero;
            return new Tweener(t, duration, null, e =>
            {
                var v = byValue * e;
                t.position += v - last;
                last = v;
            });
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Lerp(t, duration, () => t.localScale, v => t.localScale = v, endValue);

        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) => Rotate(t, duration, Quaternion.Euler(endValue));

        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration) => Rotate(t, duration, endValue);

        /// <summary>
        /// The snapping argument is ignored in this stub, unlike DOTween, which rounds the jumping
        /// position to whole numbers when it is true. The same holds for DOLocalJump and the
        /// rigidbody DOJump.
        /// </summary>
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            Jump(t, duration, () => t.position, v => t.position = v, endValue, jumpPower, numJumps);

        public static Tweener DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            Jump(t, duration, () => t.localPosition, v => t.localPosition = v, endValue, jumpPower, numJumps);

        /// <summary>
        /// The randomness argument is ignored in this stub, as in every shake here, unlike DOTween,
        /// where it sets how far each shake's direction may turn.
        /// </summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Shake(t, duration, () => t.localScale, v => t.localScale = v, Vector3.one * strength, vibrato, fadeOut);

        public static Tweener DOShakeScale(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Shake(t, duration, () => t.localScale, v => t.localScale = v, strength, vibrato, fadeOut);

        /// <summary>Moves along straight lines through the waypoints at an even speed.</summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            Vector3[] points = null;
            float[] lengths = null;
            return new Tweener(t, duration, () =>
            {
                points = new Vector3[path.Length + 1];
                points[0] = t.position;
                path.CopyTo(points, 1);
                lengths = new float[points.Length];
                for (int i = 1; i < points.Length; i++) lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
            }, e =>
            {
                float d = Mathf.Clamp01(e) * lengths[lengths.Length - 1];
                int i = 1;
                while (i < lengths.Length - 1 && lengths[i] < d) i++;
                float seg = lengths[i] - lengths[i - 1];
                t.position = seg > 0 ? Vector3.Lerp(points[i - 1], points[i], (d - lengths[i - 1]) / seg) : points[i];
            });
        }

        #endregion

        #region Rigidbody and Camera

        /// <summary>
        /// Sets the rigidbody's position at each step in this stub, unlike DOTween, which moves it
        /// through Rigidbody.MovePosition.
        /// </summary>
        public static Tweener DOMove(this Rigidbody r, Vector3 endValue, float duration, bool snapping = false) =>
            Lerp(r, duration, () => r.position, v => r.position = v, endValue, snapping);

        public static Tweener DOJump(this Rigidbody r, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            Jump(r, duration, () => r.position, v => r.position = v, endValue, jumpPower, numJumps);

        public static Tweener DOShakePosition(this Camera c, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Shake(c, duration, () => c.transform.localPosition, v => c.transform.localPosition = v, Vector3.one * strength, vibrato, fadeOut);

        #endregion

        #region Kill and Complete

        /// <summary>Kills the tweens started on this target, completing them first if complete.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.Complete(target, withCallbacks);

        #endregion
    }
}
