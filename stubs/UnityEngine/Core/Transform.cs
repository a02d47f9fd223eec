// Stand-in for Unity's Transform: the hierarchy (parent, children, sibling order, Find by path) and local/world
// position, rotation and scale (world = parent's world applied to the local values).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        // The scene's root objects, in order.
        internal static readonly List<Transform> Roots = new List<Transform>();

        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent => _parent;

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t._parent != null)
                {
                    t = t._parent;
                }
                return t;
            }
        }

        public int childCount => children.Count;

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.ToLocal(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : Rotation.Multiply(_parent.rotation, localRotation);
            set => localRotation = _parent == null ? value : Rotation.Multiply(Rotation.Inverse(_parent.rotation), value);
        }

        /// <summary>
        /// Write-only in this stub, unlike Unity, where eulerAngles can also be read back from the
        /// rotation.
        /// </summary>
        public Vector3 eulerAngles
        {
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        /// <summary>
        /// Write-only in this stub, unlike Unity, where localEulerAngles can also be read.
        /// </summary>
        public Vector3 localEulerAngles
        {
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 forward => Rotation.Apply(rotation, new Vector3(0f, 0f, 1f));

        /// <summary>
        /// Multiplies the parent's scale and the local scale axis by axis and ignores rotation.
        /// Unity's lossyScale takes rotated parents into account, so the two differ when a child
        /// sits under a rotated, non-uniformly scaled parent.
        /// </summary>
        internal Vector3 LossyScale => _parent == null ? localScale : Rotation.Scale(_parent.LossyScale, localScale);

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + Rotation.Apply(localRotation, Rotation.Scale(localScale, point));
            return _parent == null ? p : _parent.TransformPoint(p);
        }

        // The inverse of TransformPoint.
        internal Vector3 ToLocal(Vector3 world)
        {
            Vector3 p = _parent == null ? world : _parent.ToLocal(world);
            p = Rotation.Apply(Rotation.Inverse(localRotation), p - localPosition);
            return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void LookAt(Transform target)
        {
            rotation = Quaternion.LookRotation(target.position - position);
        }

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, whereas
        /// Unity throws a UnityException.
        /// </summary>
        public Transform GetChild(int index)
        {
            return children[index];
        }

        // A path of child names separated by '/', inactive children included.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = LossyScale;
            Attach(p);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = p == null ? Vector3.one : p.LossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            gameObject.RefreshActive();
        }

        private List<Transform> Siblings
        {
            get
            {
                if (_parent != null)
                {
                    return _parent.children;
                }
                return gameObject.asset ? new List<Transform> { this } : Roots;
            }
        }

        public int GetSiblingIndex()
        {
            return Siblings.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings;
            siblings.Remove(this);
            siblings.Insert(Math.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        // Moves this object under p (the scene roots when null), last among its siblings, with no messages.
        internal void Attach(Transform p)
        {
            Siblings.Remove(this);
            _parent = p;
            Siblings.Add(this);
        }

        internal void Detach()
        {
            Siblings.Remove(this);
            _parent = null;
        }
    }

    // The few quaternion and vector products the hierarchy needs.
    internal static class Rotation
    {
        internal static Quaternion Multiply(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        // For a unit quaternion.
        internal static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        // q v q^-1, written as v + 2w(u x v) + 2u x (u x v) with u the vector part of q.
        internal static Vector3 Apply(Quaternion q, Vector3 v)
        {
            float tx = 2f * (q.y * v.z - q.z * v.y);
            float ty = 2f * (q.z * v.x - q.x * v.z);
            float tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }

        internal static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        internal static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }
    }
}
