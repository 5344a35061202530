// Part of the stand-in for Unity's asset loading: prefabs and scenes are engine files that are not written
// here, so a prefab (or a scene) named N is built as a GameObject named N carrying the component class named N,
// and each serialized field of that component (public or [SerializeField], of a Component or GameObject type,
// or an array or List of them) holds a blank child object with that component, as a loaded prefab would; the
// public fields of the game's own components on those children (not of graphics, whose references are art
// assets) are filled the same way, a few levels deep. A child's field that a component above it fits (a cell's
// table, a tab's header, a list's view) refers to that component, as a prefab wires its parts back to their owner.
// A prefab whose name is no class's carries the one game class whose name ends with it ("CutIn": BattleCutIn),
// else the engine component its name ends with ("BattleCamera": Camera), as the prefab of that name would; a
// blank button (any Selectable) has its Image. A GameObject field's blank object (often a template the code
// copies) carries the game's components that the code asks it for (GameObject.GetComponent), as the real one would.
// Serialized string fields, arrays and lists are loaded empty, never null, and such an on-demand component is filled before its Awake.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PrefabFactory
    {
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        // the component class of that name in the loaded assemblies, the game's before the stand-ins'
        public static Type FindComponentType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (_types)
            {
                if (_types.TryGetValue(name, out Type cached)) return cached;
                Type found = null;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == typeof(Object).Assembly ? 1 : 0))
                {
                    if (asm.IsDynamic) continue;
                    Type[] types;
                    try { types = asm.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    found = types.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition);
                    if (found != null) break;
                }
                _types[name] = found;
                return found;
            }
        }

        // the component class a prefab of that name carries
        public static Type PrefabComponentType(string name)
        {
            Type type = FindComponentType(name);
            if (type != null || string.IsNullOrEmpty(name)) return type;
            lock (_prefabTypes)
            {
                if (_prefabTypes.TryGetValue(name, out Type cached)) return cached;
                var game = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a != typeof(Object).Assembly)
                    .SelectMany(Loadable).Where(t => t.Name.EndsWith(name) && Placeable(t)).ToList();
                type = game.Count == 1 ? game[0] : Loadable(typeof(Object).Assembly)
                    .Where(t => name.EndsWith(t.Name) && Placeable(t)).OrderByDescending(t => t.Name.Length).FirstOrDefault();
                _prefabTypes[name] = type;
                return type;
            }
        }

        private static readonly Dictionary<string, Type> _prefabTypes = new Dictionary<string, Type>();

        private static IEnumerable<Type> Loadable(Assembly asm)
        {
            try { return asm.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        private static bool Placeable(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !typeof(Transform).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && t.IsPublic;
        }

        // a prefab asset: never active until instantiated
        public static GameObject BuildPrefab(string name)
        {
            var root = new GameObject(name, true, true);
            Type type = PrefabComponentType(name);
            if (type != null) { Component c = root.AddComponent(type); Fill(root, c, 0, new List<Component> { c }); }
            GiveScrollContents(root);
            return root;
        }

        // a live object tree built the same way (the root of a scene)
        public static GameObject BuildLive(string name)
        {
            GameObject root = BuildPrefab(name);
            GameObject.MakeLive(root);
            return root;
        }

        // a scroll view made in the editor has its Content child under it, as the editor's Scroll View makes it:
        // as wide as the view, its top edge held to the view's top
        private static void GiveScrollContents(GameObject root)
        {
            foreach (var g in root.Descendants(true).ToList())
                foreach (var sr in g.components.OfType<UI.ScrollRect>())
                    if (sr.content == null)
                    {
                        var content = new GameObject("Content", true, true);
                        content.transform.SetParentRaw(g.transform);
                        var rt = (RectTransform)content.transform;
                        rt.anchorMin = new Vector2(0f, 1f);
                        rt.anchorMax = new Vector2(1f, 1f);
                        rt.pivot = new Vector2(0f, 1f);
                        rt.sizeDelta = Vector2.zero;
                        sr.content = rt;
                    }
        }

        private static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        private const int MaxDepth = 3;

        // a component added to a blank object on demand gets its parts as a prefab's would
        // (filled before its Awake, as a loaded prefab's fields are)
        internal static Component AddFilled(GameObject go, Type type)
        {
            bool active = go.activeSelf;
            go.SetActiveSilently(false);
            Component c = go.AddComponent(type);
            Fill(go, c, 0, new List<Component> { c });
            go.SetActiveSilently(active);
            if (go.activeInHierarchy && c is Behaviour b) b.OnActivated();
            return c;
        }

        private static void Fill(GameObject root, Component c, int depth, List<Component> owners)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || (depth > 0 && !f.IsPublic)) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string) && f.GetValue(c) == null)
                        f.SetValue(c, ""); // the engine loads a serialized string as empty, never null
                    else if (typeof(Events.UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract && f.GetValue(c) == null)
                        f.SetValue(c, Activator.CreateInstance(ft)); // the engine never loads a serialized event as null
                    else if (Holdable(ft))
                    {
                        if (f.GetValue(c) is Object o && o) continue;
                        Component owner = depth > 0 ? owners.LastOrDefault(a => a != c && ft.IsInstanceOfType(a)) : null;
                        f.SetValue(c, owner != null ? owner : Blank(root, f.Name, ft, depth, owners));
                    }
                    else if (ft.IsArray && ft.GetArrayRank() == 1 && Holdable(ft.GetElementType()))
                    {
                        Array arr = Array.CreateInstance(ft.GetElementType(), 1);
                        arr.SetValue(Blank(root, f.Name, ft.GetElementType(), depth, owners), 0);
                        f.SetValue(c, arr);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Holdable(ft.GetGenericArguments()[0]))
                    {
                        var list = (IList)Activator.CreateInstance(ft);
                        list.Add(Blank(root, f.Name, ft.GetGenericArguments()[0], depth, owners));
                        f.SetValue(c, list);
                    }
                    else if (f.GetValue(c) == null && (ft.IsArray && ft.GetArrayRank() == 1 || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                        f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft)); // loaded empty, never null
                }
            }
        }

        private static bool Holdable(Type t)
        {
            return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition
                   && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour));
        }

        private static Object Blank(GameObject root, string fieldName, Type type, int depth, List<Component> owners)
        {
            string name = fieldName.TrimStart('_');
            if (name.StartsWith("m_")) name = name.Substring(2);
            var child = new GameObject(name, true, true);
            child.transform.SetParentRaw(root.transform);
            if (type == typeof(GameObject))
            {
                child.isPlaceholder = true;
                return child;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
            Component added = child.AddComponent(type);
            // a UI button, toggle or slider object is made with its Image as the graphic it tints
            if (added is UI.Selectable sel && sel.targetGraphic == null) sel.targetGraphic = child.GetComponent<UI.Graphic>() ?? child.AddComponent<UI.Image>();
            if (depth < MaxDepth && type.Assembly != typeof(Object).Assembly && !typeof(UI.Graphic).IsAssignableFrom(type)) Fill(child, added, depth + 1, new List<Component>(owners) { added });
            return added;
        }
    }
}
