// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic: a UI element's color, material and raycast flag, kept
// and read back (nothing is drawn); the enabled ones are listed for EventSystem.RaycastAll.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static readonly List<Graphic> s_Active = new List<Graphic>();

        private Color _color = Color.white;
        private Material _material;
        private bool _raycastTarget = true;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>
        /// With no material set this gives null; Unity's Graphic gives its default material
        /// instead.
        /// </summary>
        public virtual Material material
        {
            get { return _material; }
            set { _material = value; }
        }

        public virtual bool raycastTarget
        {
            get { return _raycastTarget; }
            set { _raycastTarget = value; }
        }

        /// <summary>
        /// Null in this stub, where Unity's Graphic gives its white texture.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        private int HierarchyDepth()
        {
            int d = 0;
            for (var p = transform.parent; p != null; p = p.parent) d++;
            return d;
        }

        public virtual void SetAllDirty() { }

        public virtual void SetVerticesDirty() { }

        public virtual void SetNativeSize() { }

        /// <summary>
        /// Leaves the mesh empty here; Unity's Graphic adds a quad of its rectangle in its color.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Active.Contains(this)) s_Active.Add(this);
        }

        protected override void OnDisable()
        {
            s_Active.Remove(this);
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            s_Active.Remove(this);
            base.OnDestroy();
        }

        // The raycast of EventSystem.RaycastAll: every enabled graphic that takes raycasts and whose rectangle
        // (in world space, the screen of an overlay canvas) holds the point, the deepest first.
        internal static void RaycastActive(Vector2 point, List<RaycastResult> results)
        {
            var hits = new List<Graphic>();
            foreach (var g in s_Active)
            {
                if (g == null || !g.raycastTarget || !g.IsActive() || g.rectTransform == null) continue;
                if (WorldRect(g.rectTransform).Contains(point)) hits.Add(g);
            }
            hits.Sort((a, b) => b.HierarchyDepth().CompareTo(a.HierarchyDepth()));
            foreach (var g in hits)
                results.Add(new RaycastResult { gameObject = g.gameObject });
        }

        private static Rect WorldRect(RectTransform rt)
        {
            var r = rt.rect;
            var s = rt.lossyScale;
            var p = rt.position;
            float x0 = p.x + r.xMin * s.x, x1 = p.x + r.xMax * s.x;
            float y0 = p.y + r.yMin * s.y, y1 = p.y + r.yMax * s.y;
            return Rect.MinMaxRect(Math.Min(x0, x1), Math.Min(y0, y1), Math.Max(x0, x1), Math.Max(y0, y1));
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [Serializable]
        public class CullStateChangedEvent : UnityEvent<bool> { }

        private bool _maskable = true;
        private CullStateChangedEvent _onCullStateChanged = new CullStateChangedEvent();

        public bool maskable
        {
            get { return _maskable; }
            set { _maskable = value; }
        }

        public CullStateChangedEvent onCullStateChanged
        {
            get { return _onCullStateChanged; }
            set { _onCullStateChanged = value; }
        }
    }
}
