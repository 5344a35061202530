// Stand-in for UnityEngine.GameObject: holds its components (its Transform first), its children through the
// Transform and its active flag; AddComponent runs Awake and OnEnable as the engine does. All live objects are
// kept in a list for GameObject.Find, FindObjectOfType and the scene change.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        private bool _activeSelf = true;
        internal bool dontDestroyOnLoad;
        internal int sceneHandle;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool rect) : this(name, rect, false) { }

        // an asset (a loaded prefab) is never active and is not among the live objects
        internal GameObject(string name, bool rect, bool asset)
        {
            this.name = name;
            isAsset = asset;
            sceneHandle = SceneManagement.SceneManager.activeHandle;
            Transform t = rect ? new RectTransform() : new Transform();
            t.Attach(this);
            components.Add(t);
            if (!asset) live.Add(this);
        }

        internal bool isAsset;

        // the blank object of a placeholder prefab's GameObject field: it carries the game's components its code
        // asks it for, as the real object would
        internal bool isPlaceholder;

        // turns an asset tree into live objects of the active scene, with Awake and OnEnable
        internal static void MakeLive(GameObject root)
        {
            foreach (var g in root.Descendants(true).ToList())
            {
                g.isAsset = false;
                g.sceneHandle = SceneManagement.SceneManager.activeHandle;
                live.Add(g);
            }
            ActivateTree(root);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is stored here, and CompareTag only compares strings; Unity rejects a tag
        /// that is not defined in the project's tag list instead of storing or matching it.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public SceneManagement.Scene scene { get { return new SceneManagement.Scene(sceneHandle); } }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return _activeSelf && !destroyed && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool before = activeInHierarchy;
            _activeSelf = value;
            if (before != activeInHierarchy) transform.OnHierarchyActiveChanged(!before);
        }

        internal void SetActiveSilently(bool value) { _activeSelf = value; }

        // ---- components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type.IsSubclassOf(typeof(RectTransform)))
            {
                if (!(transform is RectTransform)) ReplaceTransform(new RectTransform());
                return transform;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(type, true);
            AttachSilently(c);
            if (activeInHierarchy && c is Behaviour b) b.OnActivated();
            return c;
        }

        internal void AttachSilently(Component c)
        {
            c.Attach(this);
            components.Add(c);
            if (c is MonoBehaviour mb) PlayerLoop.Register(mb);
        }

        private void ReplaceTransform(Transform t)
        {
            Transform old = transform;
            t.CopyFrom(old);
            t.Attach(this);
            components[0] = t;
            old.HandOver(t);
            old.destroyed = true;
        }

        internal void DestroyComponent(Component c)
        {
            // A Transform is skipped silently here, whereas Unity refuses to destroy it and logs
            // an error.
            if (c is Transform) return;
            if (c is Behaviour b && activeInHierarchy) b.OnDeactivated();
            if (c is MonoBehaviour mb) mb.OnDestroyed();
            components.Remove(c);
            c.destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t && !c.destroyed) return t;
            Type type = typeof(T);
            // Unity returns null when no component of the type is attached. A placeholder here
            // instead builds one of the game's own non-abstract component types through
            // PrefabFactory.AddFilled and returns it. Engine types and abstract or open generic
            // types still give default.
            if (isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsGenericTypeDefinition
                && type.Assembly != typeof(Object).Assembly)
                return (T)(object)PrefabFactory.AddFilled(this, type);
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (var c in components)
                if (c.GetType().Name == type && !c.destroyed) return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T found = GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
            // On a placeholder, a miss among the children falls through to GetComponent, which
            // creates the component on this object; Unity would return null.
            return found != null || !isPlaceholder ? found : GetComponent<T>();
        }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return Descendants(includeInactive).SelectMany(g => g.GetComponents(type)).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Descendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray(); }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive) { return GetComponentsInParent<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInParent(Type type) { return Ancestors(false).SelectMany(g => g.GetComponents(type)).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return Ancestors(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInParent<T>(includeInactive)); }

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !isAsset) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (var g in child.gameObject.Descendants(includeInactive))
                    yield return g;
        }

        internal IEnumerable<GameObject> Ancestors(bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }

        // ---- messages ----

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (var g in Ancestors(true).ToArray()) any |= g.Deliver(methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (var g in Descendants(false).ToArray()) any |= g.Deliver(methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        private bool Deliver(string methodName, object value)
        {
            bool any = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                MethodInfo m = MonoBehaviour.FindMethod(c.GetType(), methodName, true);
                if (m == null) continue;
                any = true;
                try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
            return any;
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (var go in live.ToArray())
                {
                    if (go.destroyed || go.transform.parent != null || go.name != first) continue;
                    Transform t = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return live.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return live.FirstOrDefault(g => !g.destroyed && g.tag == tag && g.activeInHierarchy); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return live.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray(); }

        // ---- life ----

        internal static void ActivateTree(GameObject root)
        {
            if (root.activeInHierarchy) root.transform.OnHierarchyActiveChanged(true);
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            bool wasActive = activeInHierarchy;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
            foreach (var c in components.ToArray())
            {
                if (c is Behaviour b && wasActive) b.OnDeactivated();
                if (c is MonoBehaviour mb) mb.OnDestroyed();
            }
            transform.SetParentRaw(null);
            foreach (var c in components) c.destroyed = true;
            destroyed = true;
            live.Remove(this);
        }
    }
}
