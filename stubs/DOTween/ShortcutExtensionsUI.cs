// Stands in for DOTween's UI module (DG.Tweening): shortcut tweens on rect transforms, graphics, canvas groups, sliders and scroll rects.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensionsUI
    {
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Lerp(t, duration, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, snapping);

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Lerp(t, duration, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), endValue, snapping);

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Lerp(t, duration, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue, snapping);

        public static Tweener DOAnchorMin(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Lerp(t, duration, () => t.anchorMin, v => t.anchorMin = v, endValue, snapping);

        public static Tweener DOAnchorMax(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Lerp(t, duration, () => t.anchorMax, v => t.anchorMax = v, endValue, snapping);

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Lerp(t, duration, () => t.sizeDelta, v => t.sizeDelta = v, endValue, snapping);

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            ShortcutExtensions.Lerp(g, duration, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue);

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            ShortcutExtensions.Lerp(g, duration, () => g.color, c => g.color = c, endValue);

        /// <summary>Adds the change of colour as it goes, so several blendable colour tweens on one graphic add up.</summary>
        public static Tweener DOBlendableColor(this Graphic g, Color endValue, float duration)
        {
            Color by = default(Color), last = default(Color);
            return new Tweener(g, duration, () => by = endValue - g.color, e =>
            {
                var v = by * e;
                g.color += v - last;
                last = v;
            });
        }

        /// <summary>
        /// The end value is used as given in this stub, unlike DOTween, which clamps it between 0
        /// and 1 before tweening.
        /// </summary>
        public static Tweener DOFillAmount(this Image image, float endValue, float duration) =>
            ShortcutExtensions.Lerp(image, duration, () => image.fillAmount, f => image.fillAmount = f, endValue);

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            ShortcutExtensions.Lerp(g, duration, () => g.alpha, a => g.alpha = a, endValue);

        public static Tweener DOValue(this Slider s, float endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Lerp(s, duration, () => s.value, v => s.value = v, endValue, snapping);

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect s, float endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Lerp(s, duration, () => s.horizontalNormalizedPosition, v => s.horizontalNormalizedPosition = v, endValue, snapping);
    }
}
