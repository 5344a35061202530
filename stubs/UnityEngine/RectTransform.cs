// Stand-in for UnityEngine.RectTransform: a Transform with a rectangle placed by anchors, pivot, size and
// anchored position inside its parent's rectangle. localPosition is computed from them, as the engine lays out.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _anchoredPosition;
        private float _z;
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public static event Action<RectTransform> reapplyDrivenProperties;

        public Vector2 anchorMin { get { return _anchorMin; } set { _anchorMin = value; hasChanged = true; } }
        public Vector2 anchorMax { get { return _anchorMax; } set { _anchorMax = value; hasChanged = true; } }
        public Vector2 anchoredPosition { get { return _anchoredPosition; } set { _anchoredPosition = value; hasChanged = true; } }
        public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; hasChanged = true; } }
        public Vector2 pivot { get { return _pivot; } set { _pivot = value; hasChanged = true; } }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(_anchoredPosition.x, _anchoredPosition.y, _z); }
            set { _anchoredPosition = new Vector2(value.x, value.y); _z = value.z; hasChanged = true; }
        }

        public Vector2 offsetMin
        {
            get { return _anchoredPosition - Vector2.Scale(_sizeDelta, _pivot); }
            // The offsetMin and offsetMax setters write the private fields directly and leave
            // hasChanged as it was. In Unity, these setters go through sizeDelta and
            // anchoredPosition, which marks the transform as changed.
            set
            {
                Vector2 d = value - offsetMin;
                _sizeDelta -= d;
                _anchoredPosition += Vector2.Scale(d, Vector2.one - _pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return _anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot); }
            set
            {
                Vector2 d = value - offsetMax;
                _sizeDelta += d;
                _anchoredPosition += Vector2.Scale(d, _pivot);
            }
        }

        private Rect ParentRect
        {
            get { return parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0); }
        }

        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                float w = pr.width * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x;
                float h = pr.height * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y;
                return new Rect(-_pivot.x * w, -_pivot.y * h, w, h);
            }
        }

        // the point of the parent's rectangle (in its local space) that anchoredPosition is measured from
        private Vector2 AnchorReference()
        {
            Rect pr = ParentRect;
            float ax = _anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x;
            float ay = _anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y;
            return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 a = AnchorReference();
            return new Vector3(a.x + _anchoredPosition.x, a.y + _anchoredPosition.y, _z);
        }

        internal override void SetLocalPosition(Vector3 v)
        {
            Vector2 a = AnchorReference();
            _anchoredPosition = new Vector2(v.x - a.x, v.y - a.y);
            _z = v.z;
        }

        internal override void CopyExtra(Transform src)
        {
            if (src is RectTransform r)
            {
                _anchorMin = r._anchorMin;
                _anchorMax = r._anchorMax;
                _anchoredPosition = r._anchoredPosition;
                _z = r._z;
                _sizeDelta = r._sizeDelta;
                _pivot = r._pivot;
            }
            else
            {
                Vector3 p = src.localPosition;
                _anchoredPosition = new Vector2(p.x, p.y);
                _z = p.z;
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Rect pr = ParentRect;
            int i = (int)axis;
            Vector2 s = _sizeDelta;
            s[i] = size - (i == 0 ? pr.width : pr.height) * (_anchorMax[i] - _anchorMin[i]);
            sizeDelta = s;
        }

        /// <summary>
        /// This method also sets the anchors, size and position fields directly, so hasChanged is
        /// not set. Unity's version assigns anchorMin, anchorMax, sizeDelta and anchoredPosition
        /// through their properties, which marks the transform as changed.
        /// </summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = edge == Edge.Left || edge == Edge.Right ? 0 : 1;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f;
            Vector2 min = _anchorMin, max = _anchorMax, s = _sizeDelta, p = _anchoredPosition;
            min[axis] = anchor;
            max[axis] = anchor;
            s[axis] = size;
            p[axis] = end ? -inset - size * (1f - _pivot[axis]) : inset + size * _pivot[axis];
            _anchorMin = min; _anchorMax = max; _sizeDelta = s; _anchoredPosition = p;
        }

        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0f);
            corners[1] = new Vector3(r.xMin, r.yMax, 0f);
            corners[2] = new Vector3(r.xMax, r.yMax, 0f);
            corners[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            Matrix4x4 m = localToWorldMatrix;
            for (int i = 0; i < 4; i++) corners[i] = m.MultiplyPoint3x4(corners[i]);
        }

        public void ForceUpdateRectTransforms() { reapplyDrivenProperties?.Invoke(this); }
    }
}
