// Stand-in for Unity's physics: box colliders as world-space axis-aligned boxes, Physics.RaycastNonAlloc against
// them, trigger messages (OnTriggerEnter/OnTriggerExit to both objects when a collider starts or stops overlapping
// a trigger box, checked each frame after LateUpdate), Ray, RaycastHit and LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        // Every collider made, in order; destroyed ones are dropped at the next physics step.
        internal static readonly List<Collider> All = new List<Collider>();

        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        internal abstract void GetWorldBox(out Vector3 min, out Vector3 max);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        // The axis-aligned box around the collider's eight corners in world space.
        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3(
                    (i & 1) == 0 ? -size.x / 2f : size.x / 2f,
                    (i & 2) == 0 ? -size.y / 2f : size.y / 2f,
                    (i & 4) == 0 ? -size.z / 2f : size.z / 2f);
                // For a rotated object this box is larger than the collider itself, unlike Unity,
                // which tests the oriented box, so raycasts and triggers can touch it just outside
                // its real shape.
                Vector3 p = transform.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            this.collider = collider;
            this.point = point;
            this.distance = distance;
        }

        public Collider collider { get; }

        public Transform transform => collider == null ? null : collider.transform;

        public Vector3 point { get; }

        public float distance { get; }
    }

    public struct LayerMask
    {
        // Unity's built-in layers and the project's own (its tag manager settings).
        private static readonly string[] s_layers =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Zone", "Patient", "PiggyBank", "LevelRibbonCutting",
        };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(s_layers, layerName);
        }
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        // The nearest hits first; a collider that contains the ray's origin is not hit, as in Unity.
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                c.GetWorldBox(out Vector3 min, out Vector3 max);
                float enter = float.MinValue;
                float exit = float.MaxValue;
                if (Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref enter, ref exit)
                    && Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref enter, ref exit)
                    && Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref enter, ref exit)
                    && enter >= 0f && enter <= maxDistance)
                {
                    hits.Add(new RaycastHit(c, ray.origin + ray.direction * enter, enter));
                }
            }
            // Unity gives RaycastNonAlloc results in no set order; here they are always sorted by
            // distance, so code that relies on that order works here but not necessarily in Unity.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            int count = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, count);
            return count;
        }

        private static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(direction) < 1e-8f)
            {
                return origin >= min && origin <= max;
            }
            float t1 = (min - origin) / direction;
            float t2 = (max - origin) / direction;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        // Enabled colliders on active objects.
        private static List<Collider> Active()
        {
            Collider.All.RemoveAll(c => c.destroyed);
            return Collider.All.FindAll(c => c.enabled && c.gameObject.active);
        }

        internal static void SendTriggerMessages()
        {
            List<Collider> colliders = Active();
            Vector3[] min = new Vector3[colliders.Count];
            Vector3[] max = new Vector3[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                colliders[i].GetWorldBox(out min[i], out max[i]);
            }
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    // No Rigidbody is needed here, unlike Unity, where a trigger pair sends
                    // messages only when at least one of the two objects has a Rigidbody.
                    if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject
                        || min[i].x > max[j].x || min[j].x > max[i].x
                        || min[i].y > max[j].y || min[j].y > max[i].y
                        || min[i].z > max[j].z || min[j].z > max[i].z)
                    {
                        continue;
                    }
                    touching.Add((a, b));
                    if (!s_touching.Contains((a, b)))
                    {
                        entered.Add((a, b));
                    }
                }
            }
            // Only pairs that moved apart get OnTriggerExit; a disabled or destroyed collider leaves silently.
            List<(Collider, Collider)> exited = new List<(Collider, Collider)>();
            foreach ((Collider a, Collider b) in s_touching)
            {
                if (!touching.Contains((a, b)) && colliders.Contains(a) && colliders.Contains(b))
                {
                    exited.Add((a, b));
                }
            }
            s_touching = touching;
            foreach ((Collider a, Collider b) in entered)
            {
                Send(a, b, true);
                Send(b, a, true);
            }
            foreach ((Collider a, Collider b) in exited)
            {
                Send(a, b, false);
                Send(b, a, false);
            }
        }

        // To every MonoBehaviour of the receiver's object, disabled ones included, as in Unity.
        private static void Send(Collider receiver, Collider other, bool enter)
        {
            foreach (Component c in receiver.gameObject.components.ToArray())
            {
                c.Send(enter ? c.Messages.OnTriggerEnter : c.Messages.OnTriggerExit, other);
            }
        }
    }
}
