// Stand-in for the engine's physics: colliders are world-space boxes built from their center, size and
// transform; Physics.Raycast hits the nearest collider on the layers of the mask; each frame the trigger
// calls (OnTriggerEnter, OnTriggerStay, OnTriggerExit) go to both objects of every pair of overlapping
// colliders in which at least one side has a Rigidbody (on its object or a parent). Nothing is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public bool Intersects(Bounds o)
        {
            Vector3 a0 = min, a1 = max, b0 = o.min, b1 = o.max;
            return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
        }
        public bool Contains(Vector3 p)
        {
            Vector3 a0 = min, a1 = max;
            return p.x >= a0.x && p.x <= a1.x && p.y >= a0.y && p.y <= a1.y && p.z >= a0.z && p.z <= a1.z;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_enabled = true;
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
        /// <summary>The world box around the collider's local box.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 c = LocalCenter, h = LocalSize * 0.5f;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_parent)
                {
                    Rigidbody r = t.m_go.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }
        internal bool Live { get { return !m_destroyed && m_enabled && m_go.InScene && m_go.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>0 x, 1 y, 2 z.</summary>
        public int direction = 1;
        internal override Vector3 LocalCenter { get { return center; } }
        /// <summary>
        /// Raycasts and trigger overlaps treat the capsule as this box, unlike Unity, which tests
        /// the rounded capsule shape.
        /// </summary>
        internal override Vector3 LocalSize
        {
            get
            {
                float d = radius * 2f, h = Mathf.Max(height, d);
                return direction == 0 ? new Vector3(h, d, d) : direction == 2 ? new Vector3(d, d, h) : new Vector3(d, h, d);
            }
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>Nothing is simulated, so nothing sleeps.</summary>
        public void WakeUp() { }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            bool any = false;
            foreach (Component c in Scene.s_components.ToArray())
            {
                Collider col = c as Collider;
                if (col == null || !col.Live || (layerMask & (1 << col.gameObject.layer)) == 0) continue;
                float t; Vector3 n;
                // A ray that starts inside a box is reported as a hit at distance 0 with a zero
                // normal, unlike Unity, which ignores colliders that contain the ray's origin.
                // Rotated boxes are also tested through their axis-aligned world bounds rather
                // than their true shape.
                if (Slab(col.bounds, origin, dir, out t, out n) && t <= best)
                {
                    best = t;
                    any = true;
                    hit.collider = col;
                    hit.distance = t;
                    hit.point = origin + dir * t;
                    hit.normal = n;
                }
            }
            return any;
        }

        static bool Slab(Bounds b, Vector3 o, Vector3 d, out float tHit, out Vector3 normal)
        {
            float tmin = 0f, tmax = float.PositiveInfinity;
            normal = Vector3.zero;
            Vector3 mn = b.min, mx = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < mn[i] || o[i] > mx[i]) { tHit = 0; return false; }
                    continue;
                }
                float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
                float sign = -1f;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; sign = 1f; }
                if (t1 > tmin) { tmin = t1; normal = Vector3.zero; normal[i] = sign; }
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) { tHit = 0; return false; }
            }
            tHit = tmin;
            return true;
        }

        static HashSet<long> s_overlaps = new HashSet<long>();
        static readonly Dictionary<long, KeyValuePair<Collider, Collider>> s_pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        /// <summary>
        /// Colliders have no isTrigger flag in this stub, so every overlapping pair that has a body
        /// gets trigger calls, unlike Unity, which sends these only when one of the two colliders
        /// is a trigger.
        /// </summary>
        internal static void StepTriggers()
        {
            List<Collider> live = new List<Collider>();
            foreach (Component c in Scene.s_components.ToArray())
            {
                Collider col = c as Collider;
                if (col != null && col.Live) live.Add(col);
            }
            Bounds[] box = new Bounds[live.Count];
            Rigidbody[] body = new Rigidbody[live.Count];
            for (int i = 0; i < live.Count; i++) { box[i] = live[i].bounds; body[i] = live[i].attachedRigidbody; }
            HashSet<long> now = new HashSet<long>();
            for (int i = 0; i < live.Count; i++)
            {
                if (body[i] == null) continue;
                for (int j = 0; j < live.Count; j++)
                {
                    if (i == j || body[j] == body[i] || (body[j] != null && j < i) || !box[i].Intersects(box[j])) continue;
                    Collider a = live[i], b = live[j];
                    long key = a.m_id < b.m_id ? ((long)a.m_id << 32) | (uint)b.m_id : ((long)b.m_id << 32) | (uint)a.m_id;
                    if (!now.Add(key)) continue;
                    bool entered = !s_overlaps.Contains(key);
                    s_pairs[key] = new KeyValuePair<Collider, Collider>(a, b);
                    Notify(a, b, entered ? "OnTriggerEnter" : "OnTriggerStay");
                }
            }
            foreach (long key in s_overlaps)
            {
                if (now.Contains(key)) continue;
                KeyValuePair<Collider, Collider> p = s_pairs[key];
                s_pairs.Remove(key);
                if (p.Key.Live && p.Value.Live) Notify(p.Key, p.Value, "OnTriggerExit");
            }
            s_overlaps = now;
        }

        static void Notify(Collider a, Collider b, string message)
        {
            if (a.Live && b.Live) EngineLoop.Send(a.gameObject, message, b);
            if (a.Live && b.Live) EngineLoop.Send(b.gameObject, message, a);
        }
    }
}
