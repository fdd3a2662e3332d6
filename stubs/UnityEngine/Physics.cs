// Stand-in for Unity's physics queries: Collider, BoxCollider, SphereCollider, RaycastHit, Physics, LayerMask.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>
        /// Any collider type other than the box and sphere below keeps this body, so no ray ever
        /// hits it, and Overlap treats every pair that includes it as apart, unlike Unity's mesh,
        /// capsule and other colliders.
        /// </summary>
        internal virtual bool RayEntry(Vector3 o, Vector3 d, out float t, out Vector3 normal) { t = 0f; normal = Vector3.zero; return false; }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        // world center, unit axes, half extents
        internal void Pose(out Vector3 c, Vector3[] axis, out Vector3 h)
        {
            Transform tr = transform;
            Quaternion q = tr.rotation;
            Vector3 s = tr.lossyScale;
            c = tr.TransformPoint(center);
            axis[0] = q * Vector3.right; axis[1] = q * Vector3.up; axis[2] = q * Vector3.forward;
            h = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
        }

        internal override bool RayEntry(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            Vector3[] a = new Vector3[3];
            Pose(out Vector3 c, a, out Vector3 h);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int entryAxis = -1; float entrySign = 0f;
            t = 0f; normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float p = Vector3.Dot(o - c, a[i]), dd = Vector3.Dot(d, a[i]);
                if (Mathf.Abs(dd) < 1e-12f)
                {
                    if (Mathf.Abs(p) > h[i]) return false;
                    continue;
                }
                float t1 = (-h[i] - p) / dd, t2 = (h[i] - p) / dd;
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) { tmin = t1; entryAxis = i; entrySign = dd > 0f ? -1f : 1f; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (entryAxis < 0 || tmin < 0f) return false; // origin inside: no hit
            t = tmin; normal = a[entryAxis] * entrySign;
            return true;
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal void Pose(out Vector3 c, out float r)
        {
            Vector3 s = transform.lossyScale;
            c = transform.TransformPoint(center);
            r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }

        internal override bool RayEntry(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            Pose(out Vector3 c, out float r);
            t = 0f; normal = Vector3.zero;
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
            if (cc < 0f || b > 0f) return false; // inside, or pointing away
            float disc = b * b - cc;
            if (disc < 0f) return false;
            t = -b - Mathf.Sqrt(disc);
            normal = ((o + d * t) - c).normalized;
            return true;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Collider collider => m_Collider;
        /// <summary>
        /// This is always the collider's own transform here, while Unity returns the attached
        /// Rigidbody's transform when there is one.
        /// </summary>
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        static Physics() { EngineHost.OnReset += () => s_Pairs.Clear(); }

        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray.origin, ray.direction, Mathf.Infinity);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => RaycastAll(ray.origin, ray.direction, maxDistance);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude == 0f) return hits.ToArray();
            Vector3 d = direction.normalized;
            foreach (Collider c in ActiveColliders())
            {
                if (((1 << c.gameObject.layer) & DefaultRaycastLayers) == 0) continue;
                if (c.RayEntry(origin, d, out float t, out Vector3 n) && t <= maxDistance)
                    hits.Add(new RaycastHit { m_Collider = c, point = origin + d * t, normal = n, distance = t });
            }
            return hits.ToArray();
        }

        static List<Collider> ActiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled) list.Add(c);
            return list;
        }

        // trigger pairs overlapping at the last UpdateTriggers, keyed by instance ids (lower id first)
        static Dictionary<(int, int), (Collider, Collider)> s_Pairs = new Dictionary<(int, int), (Collider, Collider)>();

        internal static void UpdateTriggers()
        {
            List<Collider> cols = ActiveColliders();
            var now = new Dictionary<(int, int), (Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // Pairs form without any Rigidbody check, unlike Unity, which sends trigger
                    // messages only when one of the two objects has a Rigidbody.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
                    if (a.GetInstanceID() > b.GetInstanceID()) { Collider x = a; a = b; b = x; }
                    if (Overlap(a, b)) now[(a.GetInstanceID(), b.GetInstanceID())] = (a, b);
                }
            var before = s_Pairs;
            s_Pairs = now;
            foreach (var kv in now)
                Send(before.ContainsKey(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter", kv.Value.Item1, kv.Value.Item2);
            foreach (var kv in before)
                if (!now.ContainsKey(kv.Key) && kv.Value.Item1 != null && kv.Value.Item2 != null)
                    Send("OnTriggerExit", kv.Value.Item1, kv.Value.Item2);
        }

        static void Send(string message, Collider a, Collider b)
        {
            if (a != null && b != null) a.gameObject.SendMessageToBehaviours(message, b);
            if (a != null && b != null) b.gameObject.SendMessageToBehaviours(message, a);
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                sa.Pose(out Vector3 ca, out float ra); sb.Pose(out Vector3 cb, out float rb);
                return (ca - cb).sqrMagnitude < (ra + rb) * (ra + rb);
            }
            if (a is BoxCollider ba && b is BoxCollider bb) return BoxBox(ba, bb);
            if (a is BoxCollider box && b is SphereCollider sph) return BoxSphere(box, sph);
            if (b is BoxCollider box2 && a is SphereCollider sph2) return BoxSphere(box2, sph2);
            return false;
        }

        static bool BoxSphere(BoxCollider box, SphereCollider sphere)
        {
            Vector3[] ax = new Vector3[3];
            box.Pose(out Vector3 c, ax, out Vector3 h);
            sphere.Pose(out Vector3 sc, out float r);
            Vector3 dv = sc - c, closest = c;
            for (int i = 0; i < 3; i++)
                closest += ax[i] * Mathf.Clamp(Vector3.Dot(dv, ax[i]), -h[i], h[i]);
            return (sc - closest).sqrMagnitude < r * r;
        }

        // separating axis test for two oriented boxes (Ericson, Real-Time Collision Detection 4.4.1)
        static bool BoxBox(BoxCollider ba, BoxCollider bb)
        {
            Vector3[] A = new Vector3[3], B = new Vector3[3];
            ba.Pose(out Vector3 ca, A, out Vector3 ea);
            bb.Pose(out Vector3 cb, B, out Vector3 eb);
            float[,] R = new float[3, 3], AbsR = new float[3, 3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++) { R[i, j] = Vector3.Dot(A[i], B[j]); AbsR[i, j] = Mathf.Abs(R[i, j]) + 1e-6f; }
            Vector3 d = cb - ca;
            float[] t = { Vector3.Dot(d, A[0]), Vector3.Dot(d, A[1]), Vector3.Dot(d, A[2]) };
            float ra, rb;
            for (int i = 0; i < 3; i++)
            {
                ra = ea[i]; rb = eb[0] * AbsR[i, 0] + eb[1] * AbsR[i, 1] + eb[2] * AbsR[i, 2];
                if (Mathf.Abs(t[i]) >= ra + rb) return false;
            }
            for (int i = 0; i < 3; i++)
            {
                ra = ea[0] * AbsR[0, i] + ea[1] * AbsR[1, i] + ea[2] * AbsR[2, i]; rb = eb[i];
                if (Mathf.Abs(t[0] * R[0, i] + t[1] * R[1, i] + t[2] * R[2, i]) >= ra + rb) return false;
            }
            for (int i = 0; i < 3; i++)
            {
                int i1 = (i + 1) % 3, i2 = (i + 2) % 3;
                for (int j = 0; j < 3; j++)
                {
                    int j1 = (j + 1) % 3, j2 = (j + 2) % 3;
                    ra = ea[i1] * AbsR[i2, j] + ea[i2] * AbsR[i1, j];
                    rb = eb[j1] * AbsR[i, j2] + eb[j2] * AbsR[i, j1];
                    if (Mathf.Abs(t[i2] * R[i1, j] - t[i1] * R[i2, j]) >= ra + rb) return false;
                }
            }
            return true;
        }
    }

    public struct LayerMask
    {
        // Unity's built-in layers, then the game's own layers from 8 up
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "ColliderBase" };

        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName)
        {
            // Names resolve only against the fixed table above, while Unity reads the project's
            // layer settings for all 32 layers.
            if (string.IsNullOrEmpty(layerName)) return -1;
            return System.Array.IndexOf(s_Names, layerName);
        }
    }
}
