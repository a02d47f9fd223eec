// Stand-in for Unity's GameObject: components, active state (Awake/OnEnable/OnDisable as the hierarchy's
// activity changes), tag, layer, scene lookups, and the deep copy behind Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Activity is pushed down the tree: RefreshActive works out an object's state from its own
    /// flag, its parent, whether it is dying and whether it is a template. It then messages the
    /// object's components, then its children. Instantiate copies in two passes, building the whole
    /// tree first and filling fields second, so that references inside the tree can be re-pointed
    /// to the copy. Find and FindWithTag walk only active objects, root by root.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private readonly Transform _transform;
        private bool _activeSelf = true;
        private bool _dying;
        // activeInHierarchy as last propagated; Awake/OnEnable/OnDisable are sent when it changes.
        internal bool active;
        // The root of a loaded prefab (a template kept out of the scene) or of a copy being built.
        internal bool asset;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            // Every object gets a RectTransform, unlike Unity, where new GameObject makes a plain
            // Transform and only UI objects have a RectTransform.
            _transform = new RectTransform();
            _transform.go = this;
            components.Add(_transform);
            if (!asset)
            {
                Transform.Roots.Add(_transform);
                active = true;
            }
        }

        public Transform transform => _transform;

        public GameObject gameObject => this;

        /// <summary>
        /// Any string is accepted, unlike Unity, which throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => active;

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            RefreshActive();
        }

        internal void RefreshActive()
        {
            Transform parent = _transform.parent;
            bool now = !destroyed && !_dying && _activeSelf && !asset && (parent == null || parent.gameObject.active);
            if (now == active)
            {
                return;
            }
            active = now;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed)
                {
                    continue;
                }
                if (now)
                {
                    c.Awaken();
                    if (c.IsEnabled)
                    {
                        c.Send(c.Messages.OnEnable);
                    }
                }
                else if (c.IsEnabled)
                {
                    c.Send(c.Messages.OnDisable);
                }
                if (active != now)
                {
                    return;
                }
            }
            foreach (Transform child in _transform.children.ToArray())
            {
                child.gameObject.RefreshActive();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.requiredType) == null)
                {
                    AddComponent(require.requiredType);
                }
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return _transform;
            }
            Component c = AddComponentCore(componentType);
            if (active)
            {
                c.Awaken();
                if (active && c.IsEnabled)
                {
                    c.Send(c.Messages.OnEnable);
                }
            }
            return c;
        }

        private Component AddComponentCore(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return _transform;
            }
            Component c = (Component)Activator.CreateInstance(componentType);
            // Unity's serializer never leaves a serialized AnimationCurve null: an unset one is an empty curve.
            foreach (FieldInfo field in componentType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.FieldType == typeof(AnimationCurve) && field.GetValue(c) == null
                    && (field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                {
                    field.SetValue(c, new AnimationCurve());
                }
            }
            c.go = this;
            components.Add(c);
            if (c is Collider collider)
            {
                Collider.All.Add(collider);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        // Searches this object and its children depth first; inactive ones only when includeInactive.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive, true);
            return found.Count > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive, false);
            return found.ToArray();
        }

        private bool Collect<T>(List<T> found, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !_activeSelf)
            {
                return false;
            }
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in _transform.children)
            {
                if (child.gameObject.Collect(found, includeInactive, firstOnly))
                {
                    return true;
                }
            }
            return false;
        }

        // By name, or by a path of names ("Content/m_rewards" matches an m_rewards whose parent is Content; a
        // leading '/' anchors the path at a root), among the active objects of the scene.
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            return Search(go => PathMatches(go.transform, parts));
        }

        /// <summary>
        /// A tag that is not defined just finds nothing here, while Unity throws for it.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            return Search(go => go.tag == tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        private static bool PathMatches(Transform t, string[] parts)
        {
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (parts[i].Length == 0 && i == 0)
                {
                    return t == null;
                }
                if (t == null || t.gameObject.name != parts[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return true;
        }

        private static GameObject Search(Func<GameObject, bool> match)
        {
            foreach (Transform root in Transform.Roots.ToArray())
            {
                GameObject found = root.gameObject.SearchActive(match);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private GameObject SearchActive(Func<GameObject, bool> match)
        {
            if (!active)
            {
                return null;
            }
            if (match(this))
            {
                return this;
            }
            foreach (Transform child in _transform.children)
            {
                GameObject found = child.gameObject.SearchActive(match);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // A child made under parent without messages (used while building prefab templates and copies).
        internal static GameObject CreateChild(string name, Transform parent)
        {
            GameObject go = new GameObject(name, true);
            go.asset = false;
            go._transform.Attach(parent);
            return go;
        }

        // The copy behind Instantiate: the same objects and component types, then each component's fields of
        // value type, string or Object (references into the copied hierarchy re-pointed to the copy) are copied.
        // Other reference fields (lists, events) keep what the new component's constructor made.
        internal static GameObject Clone(GameObject source, Transform parent, string name, bool worldPositionStays, bool asAsset)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c)
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            root.name = name;
            if (asAsset)
            {
                return root;
            }
            root.asset = false;
            root._transform.Attach(parent);
            if (worldPositionStays)
            {
                root._transform.position = source._transform.position;
                root._transform.rotation = source._transform.rotation;
            }
            root.RefreshActive();
            return root;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = parent == null ? new GameObject(source.name, true) : CreateChild(source.name, parent);
            go._activeSelf = source._activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            for (int i = 0; i < source.components.Count; i++)
            {
                map[source.components[i]] = go.AddComponentCore(source.components[i].GetType());
            }
            foreach (Transform child in source._transform.children)
            {
                CopyTree(child.gameObject, go._transform, map);
            }
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly)
                    {
                        continue;
                    }
                    // Every writable value-type or string field is copied, including private ones
                    // without SerializeField. Unity's Instantiate copies only serialized fields
                    // and leaves the others as the constructor set them.
                    if (f.FieldType.IsValueType || f.FieldType == typeof(string))
                    {
                        f.SetValue(to, f.GetValue(from));
                    }
                    else if (typeof(Object).IsAssignableFrom(f.FieldType) && !(from is Transform))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                    else if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(from) is IList list && f.FieldType.IsGenericType)
                    {
                        f.SetValue(to, CopyValue(list, map));
                    }
                }
            }
        }

        // A serialized List's copy: a new list of copies; a [Serializable] class element is a new object with its
        // fields copied; a reference into the copied tree is re-pointed through the map.
        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is null or string || value.GetType().IsValueType || !(value is IList || value.GetType().IsDefined(typeof(SerializableAttribute), false)))
            {
                return value;
            }
            object copy = Activator.CreateInstance(value.GetType());
            if (value is IList list)
            {
                foreach (object item in list)
                {
                    ((IList)copy).Add(CopyValue(item, map));
                }
                return copy;
            }
            // Every field of the element is copied, not only its serialized ones as in Unity.
            foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                f.SetValue(copy, CopyValue(f.GetValue(value), map));
            }
            return copy;
        }

        internal void DestroyNow()
        {
            _dying = true;
            RefreshActive();
            DestroyTree();
            _transform.Detach();
        }

        private void DestroyTree()
        {
            foreach (Transform child in _transform.children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
            foreach (Component c in components.ToArray())
            {
                if (c.awoken)
                {
                    c.Send(c.Messages.OnDestroy);
                }
                c.destroyed = true;
            }
            destroyed = true;
        }
    }
}
