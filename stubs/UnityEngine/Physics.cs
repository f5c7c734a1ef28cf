// Stand-in for Unity's physics (Unity can't be had here): colliders as world-space boxes (AABB),
// Rigidbody motion under gravity and forces with no collision response, trigger enter/exit and
// collision enter messages, Physics.Raycast/OverlapSphere, and the frustum test of GeometryUtility.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>
        /// Gravity here is a fixed downward constant, unlike Unity, where Physics.gravity is a
        /// settable Vector3 that scripts can change.
        /// </summary>
        const float gravity = -9.81f;

        // Pairs that overlapped at the last step (key: the two collider ids) and whether they are triggers.
        static readonly Dictionary<long, bool> touching = new Dictionary<long, bool>();

        internal static void Reset()
        {
            touching.Clear();
        }

        // Nearest box entered along the ray within maxDistance; boxes that contain the origin are
        // not hit; trigger colliders are hit too.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
            {
                return false;
            }
            bool hit = false;
            float nearest = maxDistance;
            foreach (Collider c in ActiveColliders())
            {
                Bounds b = c.bounds;
                if (b.Contains(origin))
                {
                    continue;
                }
                float t;
                Vector3 normal;
                if (b.IntersectRay(origin, dir, out t, out normal) && t <= nearest)
                {
                    nearest = t;
                    hit = true;
                    hitInfo.hitPoint = origin + dir * t;
                    hitInfo.hitNormal = normal;
                    hitInfo.hitCollider = c;
                    hitInfo.distance = t;
                }
            }
            return hit;
        }

        // Colliders whose box is within radius of the point.
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in ActiveColliders())
            {
                if (Vector3.Distance(c.ClosestPointOnBounds(position), position) <= radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        static List<Collider> ActiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                foreach (Component c in go.components)
                {
                    Collider col = c as Collider;
                    if ((object)col != null && !col.destroyed)
                    {
                        list.Add(col);
                    }
                }
            }
            return list;
        }

        // One physics step: Rigidbody motion, then trigger enter/exit and collision enter.
        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                foreach (Component c in go.components)
                {
                    Rigidbody rb = c as Rigidbody;
                    if ((object)rb != null && !rb.destroyed)
                    {
                        rb.Integrate(dt);
                    }
                }
            }

            List<Collider> colliders = ActiveColliders();
            HashSet<long> seen = new HashSet<long>();
            List<Action> messages = new List<Action>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody;
                    Rigidbody rb = b.attachedRigidbody;
                    if ((object)a.gameObjectRef == (object)b.gameObjectRef || ((object)ra != null && (object)ra == (object)rb))
                    {
                        continue;
                    }
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    seen.Add(key);
                    Bounds ba = a.bounds;
                    Bounds bb = b.bounds;
                    bool overlap = ba.Intersects(bb);
                    bool wasTrigger;
                    bool was = touching.TryGetValue(key, out wasTrigger);
                    // Only enter and exit are tracked here; Unity also sends OnTriggerStay and
                    // OnCollisionStay on each step while a pair keeps touching, which this stub
                    // never does.
                    if (overlap && !was)
                    {
                        // A trigger pair reports here even when neither collider has a Rigidbody,
                        // whereas Unity sends trigger messages only when at least one of the two
                        // has one.
                        if (a.isTrigger || b.isTrigger)
                        {
                            touching[key] = true;
                            messages.Add(() => Tell(a, "OnTriggerEnter", b));
                            messages.Add(() => Tell(b, "OnTriggerEnter", a));
                        }
                        else if ((object)ra != null || (object)rb != null)
                        {
                            touching[key] = false;
                            Collision ca = new Collision(b, Contact(ba, bb));
                            Collision cb = new Collision(a, Contact(bb, ba));
                            messages.Add(() => Tell(a, "OnCollisionEnter", ca));
                            messages.Add(() => Tell(b, "OnCollisionEnter", cb));
                        }
                    }
                    else if (!overlap && was)
                    {
                        touching.Remove(key);
                        // Solid pairs that separate get no message in this stub; Unity sends
                        // OnCollisionExit for them.
                        if (wasTrigger)
                        {
                            messages.Add(() => Tell(a, "OnTriggerExit", b));
                            messages.Add(() => Tell(b, "OnTriggerExit", a));
                        }
                    }
                }
            }
            // Pairs with a collider that is gone or inactive are dropped without a message.
            foreach (long key in new List<long>(touching.Keys))
            {
                if (!seen.Contains(key))
                {
                    touching.Remove(key);
                }
            }
            foreach (Action m in messages)
            {
                m();
            }
        }

        // To the scripts on the collider's object, and on its Rigidbody's object if that is another one.
        static void Tell(Collider self, string method, object value)
        {
            if (self.destroyed)
            {
                return;
            }
            GameObject go = self.gameObjectRef;
            Messages.Send(go, method, value, true);
            Rigidbody rb = self.attachedRigidbody;
            if ((object)rb != null && (object)rb.gameObjectRef != (object)go)
            {
                Messages.Send(rb.gameObjectRef, method, value, true);
            }
        }

        // One contact in the middle of the overlap; the normal points from the other box toward this one
        // along the axis of least overlap.
        static ContactPoint Contact(Bounds self, Bounds other)
        {
            Vector3 lo = new Vector3(Math.Max(self.min.x, other.min.x), Math.Max(self.min.y, other.min.y), Math.Max(self.min.z, other.min.z));
            Vector3 hi = new Vector3(Math.Min(self.max.x, other.max.x), Math.Min(self.max.y, other.max.y), Math.Min(self.max.z, other.max.z));
            Vector3 depth = hi - lo;
            Vector3 d = self.center - other.center;
            Vector3 normal;
            if (depth.y <= depth.x && depth.y <= depth.z)
            {
                normal = new Vector3(0f, d.y < 0f ? -1f : 1f, 0f);
            }
            else if (depth.x <= depth.z)
            {
                normal = new Vector3(d.x < 0f ? -1f : 1f, 0f, 0f);
            }
            else
            {
                normal = new Vector3(0f, 0f, d.z < 0f ? -1f : 1f);
            }
            ContactPoint cp = new ContactPoint();
            cp.contactPoint = (lo + hi) * 0.5f;
            cp.contactNormal = normal;
            return cp;
        }

        internal static float Gravity
        {
            get { return gravity; }
        }
    }

    public class Collider : Component
    {
        static int nextId;

        // Each collider its own id, also in a clone (not copied by Instantiate).
        [NonSerialized]
        internal readonly int id = ++nextId;

        public bool isTrigger { get; set; }

        // World-space box around the collider.
        public Bounds bounds
        {
            get { return WorldBounds(); }
        }

        // The point of the box nearest to position (position itself when inside).
        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds b = bounds;
            Vector3 lo = b.min;
            Vector3 hi = b.max;
            return new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
        }

        // The Rigidbody on this object or the nearest ancestor.
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.parentRef)
                {
                    Rigidbody rb = t.gameObjectRef.GetComponent<Rigidbody>();
                    if ((object)rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        // The collider's box in local space; the default is a unit box.
        internal virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.one;
        }

        internal virtual Bounds WorldBounds()
        {
            Vector3 center;
            Vector3 size;
            LocalBox(out center, out size);
            Transform t = transform;
            Vector3 h = size * 0.5f;
            Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 hi = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                Vector3 p = t.TransformPoint(corner);
                lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
                hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
            }
            return new Bounds((lo + hi) * 0.5f, hi - lo);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = size;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        internal override Bounds WorldBounds()
        {
            // The sphere's box is centred on the transform position; Unity's SphereCollider also
            // has a center offset, which this stub lacks.
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return new Bounds(transform.position, new Vector3(r * 2f, r * 2f, r * 2f));
        }
    }

    // The stand-in Mesh carries no vertices, so a mesh collider is a unit box.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    // A capsule of radius and height, treated as a box; Move displaces the transform with no
    // collision resolution.
    public class CharacterController : Collider
    {
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;

        /// <summary>
        /// Unity's Move collides with the world and returns CollisionFlags; here it returns
        /// nothing.
        /// </summary>
        public void Move(Vector3 motion)
        {
            transform.position = transform.position + motion;
        }

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = Vector3.zero;
            s = new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f);
        }
    }

    /// <summary>
    /// Unity also has Acceleration and VelocityChange modes, which this stub lacks.
    /// </summary>
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1
    }

    public class Rigidbody : Component
    {
        Vector3 force = Vector3.zero;

        public Vector3 velocity { get; set; } = Vector3.zero;

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        // Force acts over the next step; Impulse changes the velocity at once.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Mass is not used here: Unity divides Force and Impulse by the body's mass, so this
            // acts as a body of mass 1.
            if (mode == ForceMode.Impulse)
            {
                velocity = velocity + force;
            }
            else
            {
                this.force = this.force + force;
            }
        }

        // A push away from the centre that falls off to nothing at the radius; upwardsModifier lifts
        // by treating the centre as that much lower.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            Vector3 pos = transform.position;
            float dist = Vector3.Distance(pos, explosionPosition);
            if (explosionRadius > 0f && dist > explosionRadius)
            {
                return;
            }
            float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            Vector3 dir = (pos - (explosionPosition - new Vector3(0f, upwardsModifier, 0f))).normalized;
            AddForce(dir * (explosionForce * falloff), ForceMode.Force);
        }

        /// <summary>
        /// Position changes with no collision response, whereas Unity's solver keeps solid bodies
        /// from passing through each other. Gravity acts on every body, with no useGravity,
        /// isKinematic or drag setting as in Unity.
        /// </summary>
        internal void Integrate(float dt)
        {
            Vector3 v = velocity + force * dt;
            v.y += Physics.Gravity * dt;
            force = Vector3.zero;
            velocity = v;
            transform.position = transform.position + v * dt;
        }
    }

    // Passed to OnCollisionEnter.
    public class Collision
    {
        /// <summary>
        /// Unity's Collision exposes the other collider, gameObject, rigidbody and relativeVelocity
        /// publicly; here only contacts is public.
        /// </summary>
        internal readonly Collider other;
        readonly ContactPoint[] contactPoints;

        internal Collision(Collider other, ContactPoint contact)
        {
            this.other = other;
            contactPoints = new ContactPoint[] { contact };
        }

        public ContactPoint[] contacts
        {
            get { return contactPoints; }
        }
    }

    public struct ContactPoint
    {
        internal Vector3 contactPoint;
        internal Vector3 contactNormal;

        public Vector3 normal
        {
            get { return contactNormal; }
        }
    }

    // Default (no hit): collider, transform and rigidbody are null.
    public struct RaycastHit
    {
        internal Vector3 hitPoint;
        internal Vector3 hitNormal;
        internal Collider hitCollider;
        internal float distance;

        public Vector3 point
        {
            get { return hitPoint; }
        }

        public Vector3 normal
        {
            get { return hitNormal; }
        }

        public Collider collider
        {
            get { return hitCollider; }
        }

        // The Rigidbody's transform when the collider has one, else the collider's.
        public Transform transform
        {
            get
            {
                if ((object)hitCollider == null)
                {
                    return null;
                }
                Rigidbody rb = hitCollider.attachedRigidbody;
                return (object)rb != null ? rb.transform : hitCollider.transform;
            }
        }

        public Rigidbody rigidbody
        {
            get { return (object)hitCollider == null ? null : hitCollider.attachedRigidbody; }
        }
    }

    // Axis-aligned box.
    public struct Bounds
    {
        internal Vector3 center;
        internal Vector3 extents;

        internal Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        internal Vector3 min
        {
            get { return center - extents; }
        }

        internal Vector3 max
        {
            get { return center + extents; }
        }

        internal bool Contains(Vector3 p)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
        }

        internal bool Intersects(Bounds o)
        {
            Vector3 alo = min, ahi = max, blo = o.min, bhi = o.max;
            return alo.x <= bhi.x && blo.x <= ahi.x && alo.y <= bhi.y && blo.y <= ahi.y && alo.z <= bhi.z && blo.z <= ahi.z;
        }

        // Slab test for a unit direction: distance to the entry point and the face normal there.
        internal bool IntersectRay(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { dir.x, dir.y, dir.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            float tNear = float.NegativeInfinity;
            float tFar = float.PositiveInfinity;
            int axis = 0;
            float sign = 1f;
            distance = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    s = 1f;
                }
                if (t1 > tNear)
                {
                    tNear = t1;
                    axis = i;
                    sign = s;
                }
                tFar = Math.Min(tFar, t2);
            }
            if (tNear > tFar || tNear < 0f)
            {
                return false;
            }
            distance = tNear;
            normal = axis == 0 ? new Vector3(sign, 0f, 0f) : axis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
            return true;
        }
    }

    // Points p with Dot(normal, p) + distance >= 0 are on the inner side.
    public struct Plane
    {
        internal Vector3 normal;
        internal float distance;

        internal Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }
    }

    public static class GeometryUtility
    {
        // Left, right, bottom, top, near and far planes of the camera's view, normals pointing inward.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 o = t.position;
            Vector3 f = t.forward;
            Vector3 r = t.right;
            Vector3 u = t.up;
            float tanV = (float)Math.Tan(camera.fieldOfView * Math.PI / 360.0);
            float tanH = tanV * camera.aspect;
            return new Plane[]
            {
                new Plane(r + f * tanH, o),
                new Plane(-r + f * tanH, o),
                new Plane(u + f * tanV, o),
                new Plane(-u + f * tanV, o),
                new Plane(f, o + f * camera.nearClipPlane),
                new Plane(-f, o + f * camera.farClipPlane)
            };
        }

        // True when the box is inside or crosses every plane.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane p in planes)
            {
                Vector3 e = bounds.extents;
                float reach = Math.Abs(p.normal.x) * e.x + Math.Abs(p.normal.y) * e.y + Math.Abs(p.normal.z) * e.z;
                if (Vector3.Dot(p.normal, bounds.center) + p.distance + reach < 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
