// Stand-in for UnityEngine.UI.ScrollRect: keeps its content and viewport; the normalized position is read from and
// written to the content's place inside the viewport, and every move (set, drag, wheel) fires onValueChanged and
// moves the scrollbars.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity, which updates the scrollbars and raises onValueChanged once in LateUpdate,
    /// each move here does both at once. There is no elastic movement or inertia, and velocity is
    /// only stored.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private Vector2 _pointerStart;
        private Vector2 _contentStart;
        private bool _dragging;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        private RectTransform viewRect { get { return viewport != null ? viewport : transform as RectTransform; } }

        // The content's lower-left corner in the viewport's space, as the engine places a child from its anchors and pivot.
        private Vector2 ContentMin()
        {
            var view = viewRect.rect;
            var c = content;
            var anchor = new Vector2(Mathf.Lerp(c.anchorMin.x, c.anchorMax.x, c.pivot.x), Mathf.Lerp(c.anchorMin.y, c.anchorMax.y, c.pivot.y));
            return view.min + Vector2.Scale(view.size, anchor) + c.anchoredPosition + c.rect.min;
        }

        private static float A(Vector2 v, int axis) { return axis == 0 ? v.x : v.y; }

        private float GetNormalized(int axis)
        {
            if (content == null || viewRect == null) return 0f;
            var view = viewRect.rect;
            float hidden = A(content.rect.size, axis) - A(view.size, axis);
            float offset = A(view.min, axis) - A(ContentMin(), axis);
            if (Mathf.Approximately(hidden, 0f) || hidden < 0f) return offset > 0.001f ? 1f : 0f;
            return offset / hidden;
        }

        private void SetNormalized(float value, int axis)
        {
            if (content == null || viewRect == null) return;
            var view = viewRect.rect;
            float hidden = A(content.rect.size, axis) - A(view.size, axis);
            float target = A(view.min, axis) - value * hidden;
            float delta = target - A(ContentMin(), axis);
            if (Mathf.Abs(delta) < 0.0001f) return;
            var pos = content.anchoredPosition;
            if (axis == 0) pos.x += delta; else pos.y += delta;
            content.anchoredPosition = pos;
            Moved();
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalized(0); }
            set { SetNormalized(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalized(1); }
            set { SetNormalized(value, 1); }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }

        private void Moved()
        {
            var n = normalizedPosition;
            if (horizontalScrollbar != null) horizontalScrollbar.value = n.x;
            if (verticalScrollbar != null) verticalScrollbar.value = n.y;
            onValueChanged.Invoke(n);
        }

        // Moves the content by delta along the enabled axes, kept inside its scroll range.
        private void MoveContent(Vector2 from, Vector2 delta)
        {
            var pos = from;
            if (horizontal) pos.x += delta.x;
            if (vertical) pos.y += delta.y;
            content.anchoredPosition = pos;
            var n = normalizedPosition;
            // The content is always clamped to its range, as in Unity's Clamped movement type.
            // Unity's default Elastic type lets it pass the edge and springs it back.
            float nx = Mathf.Clamp01(n.x), ny = Mathf.Clamp01(n.y);
            if (horizontal && nx != n.x) SetNormalized(nx, 0);
            if (vertical && ny != n.y) SetNormalized(ny, 1);
            Moved();
        }

        public void StopMovement() { velocity = Vector2.zero; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null || viewRect == null) return;
            // The pointer's screen position is used as it is. Unity converts it into the
            // viewport's local space and starts a drag only for the left button.
            _pointerStart = eventData.position;
            _contentStart = content.anchoredPosition;
            _dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || !IsActive()) return;
            MoveContent(_contentStart, eventData.position - _pointerStart);
        }

        public virtual void OnEndDrag(PointerEventData eventData) { _dragging = false; }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || content == null || viewRect == null) return;
            var delta = data.scrollDelta;
            delta.y *= -1;
            if (vertical && !horizontal && Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x;
            if (horizontal && !vertical && Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y;
            MoveContent(content.anchoredPosition, delta * scrollSensitivity);
        }
    }
}
