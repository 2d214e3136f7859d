// Stand-in for Unity's physics: plain bodies (no gravity, no rotation, mass 1), sphere and
// axis-aligned box colliders, trigger and collision messages with their Collision data, push-out
// and reflection between solid colliders, and Physics.SphereCast.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Step moves non-kinematic bodies in up to ten sub-steps and calls Contacts after each one.
    /// Contacts tests every pair of enabled colliders, pushes solid pairs apart through Resolve,
    /// and compares the pairs touching now with s_Touching to choose enter, stay and exit messages.
    /// SphereCast sweeps against the same enabled colliders, filtered by layer mask.
    /// </summary>
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    /// <summary>
    /// Bodies here have no useGravity or angular state, so they never fall or spin. In Unity, a new
    /// Rigidbody falls under gravity by default.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public bool isKinematic;
        public float sleepThreshold = 0.005f;
        public float mass = 1f;
        [NonSerialized] internal int m_SlowSteps;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void Sleep() { velocity = Vector3.zero; }
        public bool IsSleeping() { return velocity == Vector3.zero; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            m_SlowSteps = 0;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        /// <summary>Pushes away from the explosion with linear falloff; the upwards modifier lowers its centre.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var center = explosionPosition - Vector3.up * upwardsModifier;
            var dir = position - center;
            float dist = dir.magnitude;
            if (explosionRadius > 0 && dist > explosionRadius) return;
            float falloff = explosionRadius > 0 ? 1f - dist / explosionRadius : 1f;
            AddForce(dir.normalized * explosionForce * falloff, mode);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        internal float WorldRadius
        {
            get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box stays axis-aligned in world space because rotation is ignored, unlike Unity,
        /// whose BoxCollider turns with its transform.
        /// </summary>
        internal void WorldBounds(out Vector3 min, out Vector3 max)
        {
            var c = transform.TransformPoint(center);
            var s = Vector3.Scale(transform.lossyScale, size) * 0.5f;
            s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            min = c - s; max = c + s;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform { get { var rb = rigidbody; return rb != null ? rb.transform : collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        const float Skin = 0.001f;
        static readonly Dictionary<(Collider, Collider), bool> s_Touching = new Dictionary<(Collider, Collider), bool>();

        static readonly HashSet<(int, int)> s_IgnoredLayers = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { s_IgnoredLayers.Add((layer1, layer2)); s_IgnoredLayers.Add((layer2, layer1)); }
            else { s_IgnoredLayers.Remove((layer1, layer2)); s_IgnoredLayers.Remove((layer2, layer1)); }
        }

        static bool Dynamic(Rigidbody rb) { return rb != null && !rb.isKinematic; }

        static List<Collider> ActiveColliders()
        {
            return Engine.FindAll<Collider>().Where(c => c.enabled).ToList();
        }

        /// <summary>A fixed step, cut into sub-steps so that no body moves more than 0.2 in one.</summary>
        internal static void Step(float dt)
        {
            var bodies = Engine.FindAll<Rigidbody>().Where(rb => !rb.isKinematic).ToList();
            float fastest = bodies.Count == 0 ? 0 : bodies.Max(rb => rb.velocity.magnitude);
            int steps = Mathf.Clamp(Mathf.CeilToInt(fastest * dt / 0.2f), 1, 10);
            for (int i = 0; i < steps; i++)
            {
                foreach (var rb in bodies)
                    if (!rb.m_Destroyed && !rb.isKinematic && rb.velocity != Vector3.zero)
                    {
                        rb.transform.position += rb.velocity * (dt / steps);
                        rb.velocity *= Mathf.Clamp01(1f - rb.drag * dt / steps);
                    }
                Contacts(i == steps - 1);
            }
            foreach (var rb in bodies)
            {
                // A body that stays under its sleep threshold for 0.2 s falls asleep.
                if (0.5f * rb.velocity.sqrMagnitude < rb.sleepThreshold) { if (++rb.m_SlowSteps >= 10) rb.velocity = Vector3.zero; }
                else rb.m_SlowSteps = 0;
            }
        }

        /// <summary>Stay messages go out once a fixed step, on its last sub-step.</summary>
        static void Contacts(bool lastSubStep)
        {
            var colliders = ActiveColliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i]; var b = colliders[j];
                    if (a.m_Destroyed || b.m_Destroyed || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                    var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb) continue;
                    if (s_IgnoredLayers.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Dynamic(ra) && !Dynamic(rb)) continue;
                    if (!Contact(a, b, out var normal, out var depth, out var point)) continue;
                    var key = (a, b);
                    now.Add(key);
                    bool wasTouching = s_Touching.ContainsKey(key);
                    s_Touching[key] = trigger;
                    if (trigger)
                    {
                        string msg = wasTouching ? "OnTriggerStay" : "OnTriggerEnter";
                        if (wasTouching && !lastSubStep) continue;
                        Engine.SendToObject(a.gameObject, msg, b);
                        Engine.SendToObject(b.gameObject, msg, a);
                        continue;
                    }
                    Resolve(ra, rb, normal, depth);
                    // No OnCollisionStay is ever sent in this stub, unlike Unity, which sends it
                    // each fixed step while solid colliders keep touching.
                    if (!wasTouching)
                    {
                        Engine.SendToObject(a.gameObject, "OnCollisionEnter", MakeCollision(b, rb, point, normal));
                        Engine.SendToObject(b.gameObject, "OnCollisionEnter", MakeCollision(a, ra, point, -normal));
                    }
                }

            foreach (var pair in s_Touching.Keys.Where(k => !now.Contains(k)).ToList())
            {
                bool trigger = s_Touching[pair];
                s_Touching.Remove(pair);
                var (a, b) = pair;
                if (a.m_Destroyed || b.m_Destroyed || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                if (trigger)
                {
                    Engine.SendToObject(a.gameObject, "OnTriggerExit", b);
                    Engine.SendToObject(b.gameObject, "OnTriggerExit", a);
                }
                else
                {
                    Engine.SendToObject(a.gameObject, "OnCollisionExit", MakeCollision(b, b.attachedRigidbody, b.transform.position, Vector3.zero));
                    Engine.SendToObject(b.gameObject, "OnCollisionExit", MakeCollision(a, a.attachedRigidbody, a.transform.position, Vector3.zero));
                }
            }
        }

        static Collision MakeCollision(Collider other, Rigidbody otherBody, Vector3 point, Vector3 normal)
        {
            return new Collision
            {
                gameObject = other.gameObject, rigidbody = otherBody, collider = other,
                contacts = new[] { new ContactPoint { point = point, normal = normal } },
            };
        }

        /// <summary>
        /// normal points from b to a. The moving body is pushed out and its velocity reflected; a
        /// dynamic body that is hit takes the velocity along the normal.
        /// </summary>
        static void Resolve(Rigidbody ra, Rigidbody rb, Vector3 normal, float depth)
        {
            Rigidbody mover, hit; Vector3 n;
            if (!Dynamic(rb)) { mover = ra; hit = rb; n = normal; }
            else if (!Dynamic(ra)) { mover = rb; hit = ra; n = -normal; }
            else if (Vector3.Dot(ra.velocity, -normal) >= Vector3.Dot(rb.velocity, normal)) { mover = ra; hit = rb; n = normal; }
            else { mover = rb; hit = ra; n = -normal; }

            mover.transform.position += n * depth;
            float approach = Vector3.Dot(mover.velocity, n);
            if (approach >= 0) return;
            if (Dynamic(hit)) { hit.velocity += -n * -approach; hit.m_SlowSteps = 0; }
            // Reflecting keeps the full approach speed, so bodies bounce perfectly, unlike Unity,
            // whose default physics material has zero bounciness.
            mover.velocity = Vector3.Reflect(mover.velocity, n);
        }

        static bool Contact(Collider a, Collider b, out Vector3 normal, out float depth, out Vector3 point)
        {
            normal = Vector3.zero; depth = 0; point = Vector3.zero;
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                var d = sa.WorldCenter - sb.WorldCenter;
                float dist = d.magnitude, rsum = sa.WorldRadius + sb.WorldRadius;
                if (dist > rsum + Skin) return false;
                normal = dist > 1e-5f ? d / dist : Vector3.up;
                depth = Mathf.Max(0, rsum - dist);
                point = sb.WorldCenter + normal * sb.WorldRadius;
                return true;
            }
            if (a is SphereCollider s1 && b is BoxCollider b1) return SphereBox(s1, b1, out normal, out depth, out point);
            if (a is BoxCollider b2 && b is SphereCollider s2)
            {
                bool r = SphereBox(s2, b2, out normal, out depth, out point);
                normal = -normal;
                return r;
            }
            if (a is BoxCollider ba && b is BoxCollider bb)
            {
                ba.WorldBounds(out var amin, out var amax);
                bb.WorldBounds(out var bmin, out var bmax);
                float best = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float o1 = amax[i] - bmin[i], o2 = bmax[i] - amin[i];
                    if (o1 < -Skin || o2 < -Skin) return false;
                    if (o1 < best) { best = o1; normal = Vector3.zero; normal[i] = -1; }
                    if (o2 < best) { best = o2; normal = Vector3.zero; normal[i] = 1; }
                }
                depth = Mathf.Max(0, best);
                point = (Vector3.Max(amin, bmin) + Vector3.Min(amax, bmax)) * 0.5f;
                return true;
            }
            return false;
        }

        /// <summary>normal points from the box to the sphere.</summary>
        static bool SphereBox(SphereCollider s, BoxCollider b, out Vector3 normal, out float depth, out Vector3 point)
        {
            b.WorldBounds(out var min, out var max);
            var c = s.WorldCenter; float r = s.WorldRadius;
            var p = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
            var d = c - p;
            float dist = d.magnitude;
            normal = Vector3.zero; depth = 0; point = p;
            if (dist > r + Skin) return false;
            if (dist > 1e-5f)
            {
                normal = d / dist;
                depth = Mathf.Max(0, r - dist);
                return true;
            }
            // The centre is inside the box: out through the nearest face.
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float toMin = c[i] - min[i], toMax = max[i] - c[i];
                if (toMin < best) { best = toMin; normal = Vector3.zero; normal[i] = -1; }
                if (toMax < best) { best = toMax; normal = Vector3.zero; normal[i] = 1; }
            }
            depth = best + r;
            return true;
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance,
            int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default(RaycastHit);
            var dir = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (var col in ActiveColliders())
            {
                if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
                if (col.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                float t; Vector3 n, p;
                if (col is SphereCollider sc)
                {
                    if (!SweepSphere(origin, dir, radius + sc.WorldRadius, sc.WorldCenter, out t)) continue;
                    n = (origin + dir * t - sc.WorldCenter).normalized;
                    p = sc.WorldCenter + n * sc.WorldRadius;
                }
                else if (col is BoxCollider bc)
                {
                    bc.WorldBounds(out var min, out var max);
                    // Growing the box by the radius on each axis treats its edges and corners as
                    // square. A sweep can then hit near an edge or corner earlier than in Unity,
                    // which sweeps a true sphere.
                    var e = Vector3.one * radius;
                    if (!SweepBox(origin, dir, min - e, max + e, out t, out n)) continue;
                    p = origin + dir * t - n * radius;
                }
                else continue;
                if (t > best) continue;
                best = t; found = true;
                hitInfo = new RaycastHit { point = p, normal = n, distance = t, collider = col };
            }
            return found;
        }

        static bool SweepSphere(Vector3 o, Vector3 d, float r, Vector3 c, out float t)
        {
            t = 0;
            var m = o - c;
            float bq = Vector3.Dot(m, d), cq = Vector3.Dot(m, m) - r * r;
            if (cq <= 0) return false;
            float disc = bq * bq - cq;
            if (disc < 0 || bq > 0) return false;
            t = -bq - Mathf.Sqrt(disc);
            return t >= 0;
        }

        static bool SweepBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 n)
        {
            t = 0; n = Vector3.zero;
            if (o.x > min.x && o.x < max.x && o.y > min.y && o.y < max.y && o.z > min.z && o.z < max.z) return false;
            float tmin = float.MinValue, tmax = float.MaxValue; int axis = -1; float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                float near = Mathf.Min(t1, t2), far = Mathf.Max(t1, t2);
                if (near > tmin) { tmin = near; axis = i; sign = d[i] > 0 ? -1 : 1; }
                tmax = Mathf.Min(tmax, far);
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0) return false;
            t = tmin; n[axis] = sign;
            return true;
        }
    }
}
