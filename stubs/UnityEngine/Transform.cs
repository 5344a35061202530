// Stand-in for UnityEngine.Transform: the parent and children of a GameObject.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public void SetParent(Transform p)
        {
            if (_parent == p) return;
            bool before = gameObject.activeInHierarchy;
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
            if (before != gameObject.activeInHierarchy) OnHierarchyActiveChanged(!before);
        }

        public int childCount { get { return _children.Count; } }
        public Transform GetChild(int index) { return _children[index]; }

        internal void OnHierarchyActiveChanged(bool active)
        {
            foreach (var c in gameObject.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    if (active) mb.Awaken();
                    else if (mb.enabled) mb.Call("OnDisable");
                }
            }
            foreach (var child in _children.ToArray())
                if (child.gameObject.activeSelf) child.OnHierarchyActiveChanged(active);
        }

        public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }
    }
}
