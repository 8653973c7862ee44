// Stand-in for the engine's physics (UnityEngine): plain box colliders, raycasts, trigger messages, rigidbodies and the character controller.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // A world-space oriented box: centre, three unit axes and the half extents along them.
    internal struct PhysBox
    {
        public Vector3 c, ax, ay, az, h;
        public Vector3 Axis(int i) => i == 0 ? ax : i == 1 ? ay : az;
        public Vector3 Extent => new Vector3(
            Mathf.Abs(ax.x) * h.x + Mathf.Abs(ay.x) * h.y + Mathf.Abs(az.x) * h.z,
            Mathf.Abs(ax.y) * h.x + Mathf.Abs(ay.y) * h.y + Mathf.Abs(az.y) * h.z,
            Mathf.Abs(ax.z) * h.x + Mathf.Abs(ay.z) * h.y + Mathf.Abs(az.z) * h.z);
        public Vector3 Min => c - Extent;
        public Vector3 Max => c + Extent;

        public static PhysBox Make(Transform t, Vector3 center, Vector3 size, bool upright)
        {
            Vector3 s = LossyScale(t);
            Quaternion r = t.rotation;
            Vector3 half = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
            return new PhysBox
            {
                c = t.position + r * Vector3.Scale(center, s),
                ax = upright ? Vector3.right : r * Vector3.right,
                ay = upright ? Vector3.up : r * Vector3.up,
                az = upright ? Vector3.forward : r * Vector3.forward,
                h = half
            };
        }

        public static Vector3 LossyScale(Transform t)
        {
            Vector3 s = Vector3.one;
            for (Transform p = t; p != null; p = p.parent) s = Vector3.Scale(s, p.localScale);
            return s;
        }

        public static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
            const float e = 1e-4f;
            return amin.x < bmax.x - e && amax.x > bmin.x + e && amin.y < bmax.y - e && amax.y > bmin.y + e
                && amin.z < bmax.z - e && amax.z > bmin.z + e;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Collider() { Physics.Hook(); }
        internal override bool EngineEnabled => enabled;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual PhysBox Box => PhysBox.Make(transform, Vector3.zero, Vector3.one, false);

        // Takes part in queries and triggers: enabled, alive, active, and its body (if any) detects collisions.
        internal bool Live
        {
            get
            {
                if (!enabled || this == null || !gameObject.activeInHierarchy) return false;
                Rigidbody rb = attachedRigidbody;
                return rb == null || rb.detectCollisions;
            }
        }

        // Moves by itself (so it can set off triggers): a rigidbody, or a character controller here or above.
        internal bool Dynamic => attachedRigidbody != null || this is CharacterController || GetComponentInParent<CharacterController>() != null;

        internal bool InHierarchyOf(Transform root)
        {
            for (Transform p = transform; p != null; p = p.parent) if (p == root) return true;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override PhysBox Box => PhysBox.Make(transform, center, size, false);
    }

    // Ground: a huge slab whose top is at the object's height.
    public class TerrainCollider : Collider
    {
        /// <summary>
        /// Unity's TerrainCollider follows the terrain heightmap. Here the ground is always flat,
        /// and the object's rotation and scale are ignored.
        /// </summary>
        internal override PhysBox Box => new PhysBox
        {
            c = transform.position + new Vector3(0, -50f, 0),
            ax = Vector3.right, ay = Vector3.up, az = Vector3.forward,
            h = new Vector3(100000f, 50f, 100000f)
        };
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public Vector3 moveDirection;
    }

    // An upright capsule, treated as a box (radius across, height up).
    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        public Vector3 center = new Vector3(0, 1f, 0);
        public float stepOffset = 0.3f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override PhysBox Box
        {
            get
            {
                Vector3 s = PhysBox.LossyScale(transform);
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
                float hh = Mathf.Max(height * Mathf.Abs(s.y) * 0.5f, r);
                return new PhysBox
                {
                    c = transform.position + transform.rotation * Vector3.Scale(center, s),
                    ax = Vector3.right, ay = Vector3.up, az = Vector3.forward,
                    h = new Vector3(r, hh, r)
                };
            }
        }

        /// <summary>
        /// Unity's CharacterController.Move returns CollisionFlags, but this one returns nothing.
        /// There is no slope limit or skin width here, so only stepOffset shapes the movement.
        /// </summary>
        public void Move(Vector3 motion)
        {
            if (!enabled || this == null || !gameObject.activeInHierarchy) return;
            Transform t = transform;
            var solids = Physics.LiveColliders()
                .Where(c => !c.isTrigger && !c.InHierarchyOf(t))
                .Select(c => { PhysBox b = c.Box; return (col: c, min: b.Min, max: b.Max); }).ToList();
            PhysBox box = Box;
            Vector3 min = box.Min, max = box.Max, moved = Vector3.zero;
            // Sunk a little into something (placed into the ground): pushed up onto its top first.
            foreach (var o in solids)
            {
                float sink = o.max.y - min.y;
                if (sink > 0f && sink <= stepOffset && PhysBox.Overlap(min, max, o.min, o.max)) { min.y += sink; max.y += sink; moved.y += sink; }
            }
            bool below = false;
            var touched = new List<(Collider col, Vector3 dir)>();
            // A side hit reports the move's level direction, a floor or ceiling hit the vertical one.
            Vector3 level = new Vector3(motion.x, 0f, motion.z).normalized;
            foreach (int axis in new[] { 0, 2, 1 })
            {
                float d = motion[axis];
                if (d == 0f) continue;
                float allowed = Blocked(solids, min, max, axis, d, out var blocker);
                if (blocker.col != null && axis != 1)
                {
                    // Step up onto a low obstacle if the raised box fits.
                    float rise = blocker.max.y - min.y;
                    if (rise > 0f && rise <= stepOffset)
                    {
                        Vector3 umin = min, umax = max;
                        umin.y += rise; umax.y += rise;
                        if (!solids.Any(o => PhysBox.Overlap(umin, umax, o.min, o.max) && !PhysBox.Overlap(min, max, o.min, o.max))
                            && Blocked(solids, umin, umax, axis, d, out var b2) == d)
                        {
                            min = umin; max = umax; moved.y += rise; allowed = d; blocker = b2;
                        }
                    }
                }
                if (blocker.col != null)
                {
                    touched.Add((blocker.col, axis == 1 ? new Vector3(0f, Mathf.Sign(d), 0f) : level));
                    if (axis == 1 && d < 0) below = true;
                }
                min[axis] += allowed; max[axis] += allowed; moved[axis] += allowed;
            }
            if (!below && motion.y <= 0f)
            {
                Vector3 pmin = min, pmax = max;
                pmin.y -= 0.05f; pmax.y = min.y;
                below = solids.Any(o => PhysBox.Overlap(pmin, pmax, o.min, o.max) && !PhysBox.Overlap(min, max, o.min, o.max));
            }
            t.position = t.position + moved;
            isGrounded = below;
            velocity = Time.deltaTime > 0f ? moved / Time.deltaTime : Vector3.zero;

            var sent = new HashSet<Collider>();
            foreach (var (col, dir) in touched)
            {
                if (!sent.Add(col) || col == null || this == null || !gameObject.activeInHierarchy) continue;
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit
                {
                    collider = col, moveDirection = dir
                }, SendMessageOptions.DontRequireReceiver);
            }
        }

        // How far the box may move along one axis before it meets a solid it is not already inside.
        static float Blocked(List<(Collider col, Vector3 min, Vector3 max)> solids, Vector3 min, Vector3 max, int axis, float d,
            out (Collider col, Vector3 min, Vector3 max) blocker)
        {
            blocker = default;
            float allowed = d;
            Vector3 smin = min, smax = max;
            smin[axis] = Mathf.Min(min[axis], min[axis] + d);
            smax[axis] = Mathf.Max(max[axis], max[axis] + d);
            foreach (var o in solids)
            {
                if (PhysBox.Overlap(min, max, o.min, o.max) || !PhysBox.Overlap(smin, smax, o.min, o.max)) continue;
                float a = d > 0 ? Mathf.Max(0f, o.min[axis] - max[axis]) : Mathf.Min(0f, o.max[axis] - min[axis]);
                if (Mathf.Abs(a) < Mathf.Abs(allowed)) { allowed = a; blocker = o; }
            }
            return allowed;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;
        public Vector3 velocity;
        private Vector3 pendingAcceleration;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float m = mass > 0f ? mass : 1f;
            // ForceMode.Acceleration has no case here, so such a force is dropped silently. Unity
            // applies it as an acceleration that ignores mass.
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / m; break;
                case ForceMode.Impulse: velocity += force / m; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }

        /// <summary>
        /// Unity's Rigidbody also applies drag and angular velocity and resolves collisions. This
        /// step only moves the body by its velocity and then lands it on the ground.
        /// </summary>
        internal override void EngineFixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            if (isKinematic) { pendingAcceleration = Vector3.zero; return; }
            velocity += pendingAcceleration * dt;
            pendingAcceleration = Vector3.zero;
            if (useGravity) velocity += new Vector3(0, Physics.GravityY * dt, 0);
            Transform t = transform;
            Vector3 step = velocity * dt;
            if (step.sqrMagnitude == 0f) return;
            t.position = t.position + step;
            if (detectCollisions && velocity.y <= 0f) RestOnGround(step);
        }

        // No collision response beyond this: a falling body with a solid collider stops on the top of a solid below it,
        // and sliding on it slows with plain friction.
        private void RestOnGround(Vector3 step)
        {
            Transform root = transform;
            var own = GetComponentsInChildren<Collider>().Where(c => c.Live && !c.isTrigger && c.attachedRigidbody == this).ToList();
            if (own.Count == 0) return;
            Vector3 min = own[0].Box.Min, max = own[0].Box.Max;
            foreach (var c in own) { min = Vector3.Min(min, c.Box.Min); max = Vector3.Max(max, c.Box.Max); }
            float oldBottom = min.y - step.y, best = float.NegativeInfinity;
            foreach (var c in Physics.LiveColliders())
            {
                if (c.isTrigger || c.InHierarchyOf(root)) continue;
                PhysBox b = c.Box;
                Vector3 bmin = b.Min, bmax = b.Max;
                if (bmin.x >= max.x || bmax.x <= min.x || bmin.z >= max.z || bmax.z <= min.z) continue;
                if (bmax.y >= min.y && bmax.y <= oldBottom + 1e-3f && bmax.y > best) best = bmax.y;
            }
            if (float.IsNegativeInfinity(best)) return;
            transform.position = transform.position + new Vector3(0, best - min.y, 0);
            velocity.y = 0f;
            Vector3 flat = new Vector3(velocity.x, 0, velocity.z);
            float slow = 0.6f * -Physics.GravityY * Time.fixedDeltaTime;
            flat = flat.magnitude <= slow ? Vector3.zero : flat - flat.normalized * slow;
            velocity = new Vector3(flat.x, 0, flat.z);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        /// <summary>
        /// Gravity is a fixed constant here and only pulls down. Unity exposes Physics.gravity as a
        /// vector that can be set.
        /// </summary>
        internal const float GravityY = -9.81f;

        /// <summary>
        /// There is no queryTriggerInteraction parameter, so trigger colliders are always hit, as
        /// with Unity's default setting.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = CastAll(origin, direction, maxDistance, layerMask, null);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        /// <summary>
        /// Hits are copied nearest first here, and any past results.Length are dropped. Unity's
        /// RaycastNonAlloc does not sort its results.
        /// </summary>
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = CastAll(ray.origin, ray.direction, maxDistance, layerMask, null);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var list = new List<Collider>();
            foreach (var c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                PhysBox b = c.Box;
                Vector3 d = position - b.c, q = b.c;
                for (int i = 0; i < 3; i++) q += b.Axis(i) * Mathf.Clamp(Vector3.Dot(d, b.Axis(i)), -b.h[i], b.h[i]);
                if ((q - position).sqrMagnitude <= radius * radius) list.Add(c);
            }
            return list.ToArray();
        }


        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers)
        {
            var q = new PhysBox
            {
                c = center, ax = orientation * Vector3.right, ay = orientation * Vector3.up, az = orientation * Vector3.forward,
                h = new Vector3(Mathf.Abs(halfExtents.x), Mathf.Abs(halfExtents.y), Mathf.Abs(halfExtents.z))
            };
            return LiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && BoxesOverlap(q, c.Box)).ToArray();
        }

        // ---- stand-in internals ----

        // Separating-axis test for two oriented boxes; touching faces do not overlap.
        internal static bool BoxesOverlap(PhysBox a, PhysBox b)
        {
            var axes = new List<Vector3>();
            for (int i = 0; i < 3; i++) { axes.Add(a.Axis(i)); axes.Add(b.Axis(i)); }
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    Vector3 x = Vector3.Cross(a.Axis(i), b.Axis(j));
                    if (x.sqrMagnitude > 1e-8f) axes.Add(x.normalized);
                }
            Vector3 d = b.c - a.c;
            foreach (Vector3 l in axes)
            {
                float ra = 0f, rb = 0f;
                for (int i = 0; i < 3; i++)
                {
                    ra += Mathf.Abs(Vector3.Dot(a.Axis(i), l)) * a.h[i];
                    rb += Mathf.Abs(Vector3.Dot(b.Axis(i), l)) * b.h[i];
                }
                if (Mathf.Abs(Vector3.Dot(d, l)) >= ra + rb - 1e-4f) return false;
            }
            return true;
        }

        private static bool hooked;
        private static HashSet<(Collider a, Collider b)> touching = new HashSet<(Collider a, Collider b)>(new PairComparer());

        internal static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Engine.AfterFixedStep += StepTriggers;
            Engine.BeforeUpdate += StepMouse;
            Engine.SceneUnloaded += () => { touching.Clear(); hovered = null; };
        }

        // OnMouseEnter/Exit/Down go to the collider under the pointer's ray from the main camera.
        private static Collider hovered;

        private static void StepMouse()
        {
            Camera cam = Camera.main;
            Collider now = null;
            if (cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit)) now = hit.collider;
            if (now != hovered)
            {
                if (hovered != null) hovered.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                if (now != null) now.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
                hovered = now;
            }
            // Only OnMouseEnter, OnMouseExit and OnMouseDown are sent. Unity also sends
            // OnMouseOver, OnMouseUp, OnMouseUpAsButton and OnMouseDrag.
            if (now != null && Input.GetMouseButtonDown(0)) now.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        }

        // (a, b) and (b, a) are the same pair; colliders compare by reference.
        private class PairComparer : IEqualityComparer<(Collider a, Collider b)>
        {
            public bool Equals((Collider a, Collider b) x, (Collider a, Collider b) y) =>
                (ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b)) || (ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a));
            public int GetHashCode((Collider a, Collider b) p) =>
                System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.a) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.b);
        }

        internal static List<Collider> LiveColliders() => Engine.Live<Collider>().Where(c => c.Live).ToList();

        // Every collider the ray enters (not those it starts inside), nearest first.
        internal static List<RaycastHit> CastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, Func<Collider, bool> filter)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f) return hits;
            foreach (var c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (filter != null && !filter(c))) continue;
                if (RayBox(origin, dir, c.Box, out float t, out Vector3 n) && t <= maxDistance)
                    hits.Add(new RaycastHit { point = origin + dir * t, normal = n, distance = t, collider = c });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        private static bool RayBox(Vector3 o, Vector3 d, PhysBox b, out float tHit, out Vector3 normal)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            tHit = 0f; normal = Vector3.zero;
            Vector3 p = b.c - o;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = b.Axis(i);
                float e = Vector3.Dot(axis, p), f = Vector3.Dot(axis, d), h = b.h[i];
                if (Mathf.Abs(f) > 1e-9f)
                {
                    float t1 = (e - h) / f, t2 = (e + h) / f;
                    Vector3 n1 = -axis * Mathf.Sign(f);
                    if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                    if (t1 > tmin) { tmin = t1; normal = n1; }
                    if (t2 < tmax) tmax = t2;
                    if (tmin > tmax || tmax < 0f) return false;
                }
                else if (-e - h > 0f || -e + h < 0f) return false;
            }
            if (tmin < 0f) return false;
            tHit = tmin;
            return true;
        }

        private static void StepTriggers()
        {
            var cols = LiveColliders();
            var info = cols.Select(c => { PhysBox b = c.Box; return (col: c, box: b, min: b.Min, max: b.Max, dyn: c.Dynamic, rb: c.attachedRigidbody); }).ToList();
            var now = new HashSet<(Collider a, Collider b)>(new PairComparer());
            for (int i = 0; i < info.Count; i++)
                for (int j = i + 1; j < info.Count; j++)
                {
                    var a = info[i]; var b = info[j];
                    if (!(a.col.isTrigger || b.col.isTrigger) || !(a.dyn || b.dyn)) continue;
                    if (a.col.gameObject == b.col.gameObject || (a.rb != null && a.rb == b.rb)) continue;
                    if (!PhysBox.Overlap(a.min, a.max, b.min, b.max) || !BoxesOverlap(a.box, b.box)) continue;
                    now.Add((a.col, b.col));
                }
            var before = touching;
            touching = now;
            foreach (var p in before)
                if (!now.Contains(p)) { Send(p.a, p.b, "OnTriggerExit"); Send(p.b, p.a, "OnTriggerExit"); }
            foreach (var p in now)
            {
                string msg = before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(p.a, p.b, msg);
                Send(p.b, p.a, msg);
            }
        }

        // To the collider's object, and to its rigidbody's object when that is another one.
        private static void Send(Collider self, Collider other, string msg)
        {
            if (self == null) return;
            GameObject go = self.gameObject;
            if (go != null && go.activeInHierarchy) go.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
            if (self == null) return;
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy)
                rb.gameObject.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
