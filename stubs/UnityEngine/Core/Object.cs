// Stand-in for Unity's UnityEngine.Object: instance ids, names, Unity's fake null (a destroyed Object equals null),
// Instantiate, and Destroy, which takes effect at the end of the frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId;
        internal static readonly List<Object> PendingDestroy = new List<Object>();

        private int _id = ++s_nextId;
        internal bool destroyed;

        public virtual string name { get; set; }

        public int GetInstanceID()
        {
            return _id;
        }

        public override bool Equals(object other)
        {
            // Reference equality here, so obj.Equals(null) is false for a destroyed object, unlike
            // Unity, whose Equals treats a destroyed Object as equal to null.
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = a;
            bool bAlive = b;
            if (!aAlive || !bAlive)
            {
                return !aAlive && !bAlive;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Copy(original, null, true);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Copy(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return Copy(original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Copy(original, null, false);
            Transform t = copy is GameObject go ? go.transform : (copy as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }

        private static T Copy<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // A null original reaches this line and throws NullReferenceException here, unlike
                // Unity, which throws ArgumentException when asked to instantiate null.
                Object copy = (Object)original.MemberwiseClone();
                copy._id = ++s_nextId;
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            GameObject clone = GameObject.Clone(source, parent, source.name + "(Clone)", worldPositionStays, false);
            if (original is GameObject)
            {
                return (T)(Object)clone;
            }
            return (T)(Object)clone.components[source.components.IndexOf((Component)(Object)original)];
        }

        // Unity removes the object at the end of the frame; until then it still compares unequal to null.
        public static void Destroy(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go && go.transform.root.gameObject.asset)
            {
                Debug.LogError("Destroying assets is not permitted: " + go.name);
                return;
            }
            PendingDestroy.Add(obj);
        }

        // Scene loads never unload objects in the stand-in, so every object already survives them.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        internal static void DestroyPending()
        {
            while (PendingDestroy.Count > 0)
            {
                Object[] batch = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (Object obj in batch)
                {
                    if (obj.destroyed)
                    {
                        continue;
                    }
                    if (obj is GameObject go)
                    {
                        go.DestroyNow();
                    }
                    else if (obj is Component component)
                    {
                        component.DestroyNow();
                    }
                    else
                    {
                        obj.destroyed = true;
                    }
                }
            }
        }
    }
}
