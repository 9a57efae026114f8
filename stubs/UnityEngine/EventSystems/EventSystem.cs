// Stands in for UnityEngine.EventSystems: the current EventSystem, event data, the pointer handler interfaces and EventTrigger.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    /// <summary>The current EventSystem; each frame it sends the host's pointer (Input's mouse, button 0) to the topmost UI graphic under it.</summary>
    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;
        private PointerEventData _pointer;
        public static EventSystem current { get { return _current != null ? _current : (_current = FindObjectOfType<EventSystem>()); } set { _current = value; } }
        private void OnEnable() { if (_current == null) _current = this; }

        /// <summary>
        /// Unlike Unity, where input modules and raycasters produce these events, this stub does it
        /// itself and follows only mouse button 0.
        /// </summary>
        private void Update()
        {
            if (current != this) return;
            Vector2 position = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                var hit = Raycast(position);
                _pointer = new PointerEventData(this) { position = position };
                _pointer.pointerPress = Execute<IPointerDownHandler>(hit, h => h.OnPointerDown(_pointer)) ?? Handler<IPointerClickHandler>(hit);
                _pointer.pointerDrag = Handler<IDragHandler>(hit);
            }
            else if (_pointer != null && Input.GetMouseButton(0) && position != _pointer.position)
            {
                _pointer.delta = position - _pointer.position;
                _pointer.position = position;
                // Dragging begins on any movement while the button is held; Unity waits until the
                // pointer passes the EventSystem's drag threshold.
                if (_pointer.pointerDrag != null && !_pointer.dragging) { _pointer.dragging = true; Execute<IBeginDragHandler>(_pointer.pointerDrag, h => h.OnBeginDrag(_pointer)); }
                if (_pointer.dragging) Execute<IDragHandler>(_pointer.pointerDrag, h => h.OnDrag(_pointer));
            }
            if (_pointer != null && Input.GetMouseButtonUp(0))
            {
                _pointer.position = position;
                Execute<IPointerUpHandler>(_pointer.pointerPress, h => h.OnPointerUp(_pointer));
                if (!_pointer.dragging && Handler<IPointerClickHandler>(Raycast(position)) == _pointer.pointerPress)
                    Execute<IPointerClickHandler>(_pointer.pointerPress, h => h.OnPointerClick(_pointer));
                if (_pointer.dragging) Execute<IEndDragHandler>(_pointer.pointerDrag, h => h.OnEndDrag(_pointer));
                _pointer = null;
            }
        }

        private static GameObject Handler<T>(GameObject go)
        {
            for (var t = go?.transform; t != null; t = t.parent)
                if (t.GetComponent<T>() != null) return t.gameObject;
            return null;
        }

        private static GameObject Execute<T>(GameObject go, Action<T> call) where T : class
        {
            var target = Handler<T>(go);
            if (target == null) return null;
            foreach (var h in target.GetComponents<T>()) if (!(h is Behaviour b) || b.isActiveAndEnabled) call(h);
            return target;
        }

        /// <summary>The topmost active raycast-target graphic whose rectangle holds the screen point (later in the hierarchy is on top).</summary>
        private static GameObject Raycast(Vector2 screen)
        {
            UI.Graphic best = null;
            List<int> bestOrder = null;
            foreach (var g in FindObjectsOfType<UI.Graphic>())
            {
                var canvas = g.canvas;
                if (!g.raycastTarget || !g.isActiveAndEnabled || canvas == null || !Contains(g, canvas, screen)) continue;
                if (Array.Exists(g.GetComponentsInParent<CanvasGroup>(), cg => !cg.blocksRaycasts)) continue;
                var order = new List<int>();
                // Topmost is decided by hierarchy order alone; Unity's raycasting also weighs
                // canvas sorting order.
                for (var t = g.transform; t != null; t = t.parent) order.Insert(0, t.GetSiblingIndex());
                if (bestOrder == null || Compare(order, bestOrder) > 0) { best = g; bestOrder = order; }
            }
            return best?.gameObject;
        }

        private static int Compare(List<int> a, List<int> b)
        {
            for (int i = 0; i < Math.Min(a.Count, b.Count); i++) if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            return a.Count.CompareTo(b.Count);
        }

        private static bool Contains(UI.Graphic g, Canvas canvas, Vector2 screen)
        {
            var corners = new Vector3[4];
            g.rectTransform.GetWorldCorners(corners);
            var root = canvas.rootCanvas;
            var camera = root.worldCamera;
            Vector2 Screen(Vector3 p) => camera != null ? (Vector2)camera.WorldToScreenPoint(p)
                : (Vector2)root.transform.InverseTransformPoint(p) + new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height) * 0.5f;
            var a = Screen(corners[0]); var b = Screen(corners[2]);
            return screen.x >= Math.Min(a.x, b.x) && screen.x <= Math.Max(a.x, b.x) && screen.y >= Math.Min(a.y, b.y) && screen.y <= Math.Max(a.y, b.y);
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }
        /// <summary>
        /// Unity's currentInputModule is a public BaseInputModule; here it holds the EventSystem
        /// that made the data.
        /// </summary>
        internal EventSystem currentInputModule { get; }
        public bool used { get; private set; }
        public void Use() => used = true;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool dragging { get; set; }
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }

    /// <summary>
    /// Unity's EventTrigger also handles enter, exit, drop, scroll, select and other events; this
    /// stub implements only these six, so entries for other types never fire.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates;
        public List<Entry> triggers { get { return m_Delegates ?? (m_Delegates = new List<Entry>()); } set { m_Delegates = value; } }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var e in triggers.ToArray()) if (e.eventID == id) e.callback?.Invoke(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
    }
}
