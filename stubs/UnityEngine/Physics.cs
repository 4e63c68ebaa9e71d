// Stand-in for Unity's physics queries: box colliders as world boxes (position and scale, rotation ignored),
// raycasts and sphere overlaps with layer masks, trigger/collision enter when a pair starts to overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
        public static int NameToLayer(string layerName) { return Host.LayerIndex(layerName); }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        /// <summary>
        /// This is always the collider's transform here; Unity gives the hit Rigidbody's transform
        /// when the collider has one.
        /// </summary>
        public Transform transform { get { return collider?.transform; } }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        // The world box (min, max) the queries use.
        internal virtual void Box(out Vector3 min, out Vector3 max) { min = max = transform.position; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override void Box(out Vector3 min, out Vector3 max)
        {
            var s = transform.lossyScale;
            var c = transform.position + Vector3.Scale(s, center);
            var half = Vector3.Scale(new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)), size) * 0.5f;
            min = c - half; max = c + half;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        // What AddForce / AddTorque have added up (the stand-in does not move the body).
        public Vector3 AddedForce { get; private set; }
        public Vector3 AddedTorque { get; private set; }
        /// <summary>
        /// The mode is ignored, so every mode adds the raw vector, while Unity treats each mode
        /// differently: it divides Force and Impulse by mass and applies Force and Acceleration
        /// over the time step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddedForce += force; }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddedTorque += torque; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Active(int mask)
        {
            return Host.Components<Collider>().Where(c => c.enabled && (mask & 1 << c.gameObject.layer) != 0);
        }

        static float[] A(Vector3 v) { return new[] { v.x, v.y, v.z }; }
        static bool Hit(Collider c, Ray ray, float max, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            c.Box(out var min, out var maxV);
            var dir = ray.direction.normalized;
            float[] lo = A(min), hi = A(maxV), o = A(ray.origin), d = A(dir);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
                tmin = Mathf.Max(tmin, t1);
                tmax = Mathf.Min(tmax, t2);
            }
            if (tmin > tmax || tmin < 0 || tmin > max) return false;
            hit = new RaycastHit { collider = c, point = ray.origin + dir * tmin, distance = tmin };
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var list = new List<RaycastHit>();
            foreach (var c in Active(layerMask)) if (Hit(c, ray, maxDistance, out var h)) list.Add(h);
            return list.ToArray();
        }
        public static bool Raycast(Ray ray) { return Raycast(ray, out _, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, -1); }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Active(layerMask).Where(c =>
            {
                c.Box(out var lo, out var hi);
                var p = new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
                return (p - position).sqrMagnitude <= radius * radius;
            }).ToArray();
        }

        static bool Overlap(Collider a, Collider b)
        {
            a.Box(out var a0, out var a1); b.Box(out var b0, out var b1);
            return a1.x >= b0.x && b1.x >= a0.x && a1.y >= b0.y && b1.y >= a0.y && a1.z >= b0.z && b1.z >= a0.z;
        }

        // Each frame: pairs that start to overlap get OnTriggerEnter (a side is a trigger) or OnCollisionEnter,
        // on both objects, disabled scripts included. Colliders in one hierarchy do not meet.
        internal static void Contacts()
        {
            // Unlike Unity, neither side needs a Rigidbody, and no Stay or Exit messages are sent;
            // a pair that separates is only dropped from contacts, so it can enter again.
            var all = Active(-1).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.transform.root == b.transform.root || !Overlap(a, b)) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now.Add(key);
                    if (contacts.Contains(key)) continue;
                    if (a.isTrigger || b.isTrigger) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
                    else { Send(a, "OnCollisionEnter", new Collision { collider = b }); Send(b, "OnCollisionEnter", new Collision { collider = a }); }
                }
            contacts.Clear();
            contacts.UnionWith(now);
        }
        static void Send(Collider c, string message, object arg)
        {
            if (!c) return;
            foreach (var m in c.gameObject.components.ToArray()) if (m is MonoBehaviour && !m.destroyed) Host.Call(m, message, arg);
        }
    }
}
