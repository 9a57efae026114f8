// Stands in for UnityEngine.Transform and RectTransform: the hierarchy, local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;

        internal void TakeOver(Transform old)
        {
            _parent = old._parent; _children.AddRange(old._children);
            _localPosition = old._localPosition; _localRotation = old._localRotation; _localScale = old._localScale;
            foreach (var c in _children) c._parent = this;
            if (_parent != null) _parent._children[_parent._children.IndexOf(old)] = this;
        }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
        /// <summary>
        /// lossyScale multiplies scales component by component and ignores rotation; Unity's
        /// lossyScale comes from the world matrix, so rotated parents with uneven scale give a
        /// different, skewed value there.
        /// </summary>
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) { var s = lossyScale; var v = Quaternion.Inverse(rotation) * (p - position); return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z)); }
        private static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public void Rotate(Vector3 euler, Space relativeTo = Space.Self) { var q = Quaternion.Euler(euler); if (relativeTo == Space.Self) _localRotation = _localRotation * q; else rotation = q * rotation; }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) { var q = Quaternion.AngleAxis(angle, axis); if (relativeTo == Space.Self) _localRotation = _localRotation * q; else rotation = q * rotation; }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { var d = worldPosition - position; if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, worldUp); }

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            var pos = position; var rot = rotation; var scale = lossyScale;
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.Wake(gameObject);
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t._children.Find(c => c.gameObject._name == part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>
        /// Root transforms always report index 0 and ignore SetSiblingIndex here; in Unity, root
        /// objects keep their own order among a scene's roots.
        /// </summary>
        public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);
        public void SetSiblingIndex(int i) { if (_parent == null) return; _parent._children.Remove(this); _parent._children.Insert(Math.Max(0, Math.Min(i, _parent._children.Count)), this); }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public enum Edge { Left, Right, Top, Bottom }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        // The anchor reference point is taken as the parent's pivot, so anchoredPosition is the local position's x and y.
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }

        private Vector2 ParentSize => _parent is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);

        public Rect rect
        {
            get
            {
                var size = Vector2.Scale(ParentSize, anchorMax - anchorMin) + sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }


        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = edge == Edge.Left || edge == Edge.Right ? 0 : 1;
            bool end = edge == Edge.Right || edge == Edge.Top;
            var min = anchorMin; var max = anchorMax; min[axis] = max[axis] = end ? 1 : 0; anchorMin = min; anchorMax = max;
            var s = sizeDelta; s[axis] = size; sizeDelta = s;
            var p = anchoredPosition; p[axis] = (end ? -1 : 1) * (inset + size * (end ? 1 - pivot[axis] : pivot[axis]));
            p[axis] += (end ? 0.5f : -0.5f) * ParentSize[axis];
            anchoredPosition = p;
        }

        /// <summary>
        /// GetWorldCorners is internal in this stub; Unity's RectTransform.GetWorldCorners is
        /// public.
        /// </summary>
        internal void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin)); corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax)); corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
    }
}
