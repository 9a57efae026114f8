// Stands in for UnityEngine.UI: graphics (Image, Text), selectables (Button, Toggle, Slider), ScrollRect, CanvasScaler,
// ToggleGroup and LayoutRebuilder. Nothing is drawn: they hold what the code sets, and raise their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)transform;
        public Canvas canvas => GetComponentInParent<Canvas>();
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
        public void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    /// <summary>
    /// ColorBlock holds nothing here; Unity's carries the tint colors for each selectable state.
    /// </summary>
    [Serializable]
    public struct ColorBlock { }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; }
        public bool IsInteractable() => interactable && GetComponentsInParent<CanvasGroup>().All(g => g.interactable);
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// eventData is ignored, so a click with any pointer button fires onClick; Unity's Button
        /// reacts only to the left button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        private bool _isOn;
        private ToggleGroup _group;
        public Graphic graphic { get; set; }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public ToggleGroup group
        {
            get { return _group; }
            set { _group?._toggles.Remove(this); _group = value; if (value != null) { value._toggles.Add(this); if (_isOn) value.NotifyToggleOn(this); } }
        }

        public bool isOn { get { return _isOn; } set { Set(value, true); } }

        private void Set(bool value, bool notify)
        {
            if (_isOn == value) return;
            if (!value && _group != null && !_group.allowSwitchOff && !_group._toggles.Any(t => t != this && t._isOn)) return;
            _isOn = value;
            // Here the graphic is switched on or off; Unity's Toggle fades the graphic's alpha
            // instead and leaves enabled as it is.
            if (graphic != null) graphic.enabled = value;
            if (value) _group?.NotifyToggleOn(this);
            if (notify) onValueChanged.Invoke(value);
        }

        public void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> _toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
        public void NotifyToggleOn(Toggle toggle) { foreach (var t in _toggles.ToArray()) if (t != toggle && t.isOn) { var a = allowSwitchOff; allowSwitchOff = true; t.isOn = false; allowSwitchOff = a; } }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        private float _value, _min, _max = 1;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get { return _min; } set { _min = value; Set(_value, true); } }
        public float maxValue { get { return _max; } set { _max = value; Set(_value, true); } }
        public float value { get { return _value; } set { Set(value, true); } }

        private void Set(float v, bool notify)
        {
            v = Mathf.Clamp(v, _min, _max);
            if (_value == v) return;
            _value = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        private Vector2 _position = new Vector2(0, 1);
        /// <summary>
        /// Setting this only stores the value and raises onValueChanged; Unity's ScrollRect also
        /// moves content to match.
        /// </summary>
        public Vector2 normalizedPosition { get { return _position; } set { _position = value; onValueChanged.Invoke(value); } }
        public float horizontalNormalizedPosition { get { return _position.x; } set { normalizedPosition = new Vector2(value, _position.y); } }
        public float verticalNormalizedPosition { get { return _position.y; } set { normalizedPosition = new Vector2(_position.x, value); } }
    }

    public class CanvasScaler : UIBehaviour
    {
        private float _match;
        public float matchWidthOrHeight { get { return _match; } set { _match = Mathf.Clamp01(value); } }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Both do nothing here; Unity recalculates the layout.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect) { }
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
