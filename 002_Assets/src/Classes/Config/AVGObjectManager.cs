/*
 * Tracks the GameObjects that a story scene creates, keyed by name, through one lazily created
 * instance, I. Adding under a name already in use first destroys the old object. Removing a name
 * both forgets and destroys its object, so each name maps to at most one stored object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AVG
{
    // AVG场景中创建的立绘、图片等对象
    public class AVGObjectManager
    {
        private static AVGObjectManager _instance;
        public static AVGObjectManager I
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AVGObjectManager();
                }
                return _instance;
            }
        }

        private Dictionary<string, GameObject> _items = new Dictionary<string, GameObject>();

        public void AddItem(string name, GameObject go)
        {
            RemoveItem(name);
            _items[name] = go;
        }

        public GameObject GetItem(string name)
        {
            GameObject go;
            // A missing name returns null rather than throwing.
            _items.TryGetValue(name, out go);
            return go;
        }

        public void RemoveItem(string name)
        {
            GameObject go;
            if (_items.TryGetValue(name, out go))
            {
                _items.Remove(name);
                if (go != null)
                {
                    Object.Destroy(go);
                }
            }
        }

        public void RemoveItems()
        {
            foreach (var kv in _items)
            {
                if (kv.Value != null)
                {
                    Object.Destroy(kv.Value);
                }
            }
            // Cleared after the loop because a Dictionary cannot be changed while it is being
            // enumerated.
            _items.Clear();
        }
    }
}
