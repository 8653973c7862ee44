// Stand-in for the engine's navigation (UnityEngine.AI): the walkable ground is the top of static solid colliders; agents walk straight to their destination on it.
using System.Linq;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
        public bool hit;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            var hits = Physics.CastAll(sourcePosition + Vector3.up * maxDistance, Vector3.down, maxDistance * 2f, Physics.AllLayers, Walkable);
            float best = float.PositiveInfinity;
            foreach (var h in hits)
            {
                float d = (h.point - sourcePosition).magnitude;
                if (h.normal.y <= 0.1f || d > maxDistance || d >= best) continue;
                best = d;
                hit = new NavMeshHit { position = h.point, hit = true };
            }
            return hit.hit;
        }

        // Baked ground: solid colliders that never move by themselves (no rigidbody, controller or agent).
        internal static bool Walkable(Collider c) =>
            !c.isTrigger && !(c is CharacterController) && c.attachedRigidbody == null && c.GetComponentInParent<NavMeshAgent>() == null;

        // The ground under a point, looking from a little above it (so the agent steps over low things and walks
        // under roofs it is not on).
        internal static bool Ground(Vector3 p, out float y)
        {
            var hits = Physics.CastAll(p + Vector3.up * 0.5f, Vector3.down, 50f, Physics.AllLayers, Walkable);
            var h = hits.FirstOrDefault(x => x.normal.y > 0.1f);
            y = h.collider != null ? h.point.y : p.y;
            return h.collider != null;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updateRotation = true;
        public bool isStopped;

        private bool placeChecked, placed, pathSet;
        private Vector3 target;

        public bool isOnNavMesh
        {
            get
            {
                if (!placeChecked) { placeChecked = true; placed = NavMesh.SamplePosition(transform.position, out _, 1f, NavMesh.AllAreas); }
                return placed && isActiveAndEnabled;
            }
        }

        public bool hasPath => pathSet;
        public Vector3 destination { get => pathSet ? target : transform.position; set => SetDestination(value); }
        public Vector3 velocity { get; private set; }

        public float remainingDistance
        {
            get
            {
                if (!pathSet) return 0f;
                Vector3 d = target - transform.position;
                return new Vector3(d.x, 0, d.z).magnitude;
            }
        }

        // A clone finds its own place and has no path.
        internal override void CopyFrom(Component src, System.Func<object, object> remap) { placeChecked = false; pathSet = false; }

        public bool Warp(Vector3 newPosition)
        {
            placeChecked = true;
            placed = NavMesh.SamplePosition(newPosition, out NavMeshHit hit, 1f, NavMesh.AllAreas);
            transform.position = placed ? hit.position : newPosition;
            pathSet = false;
            velocity = Vector3.zero;
            return placed;
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            this.target = NavMesh.SamplePosition(target, out NavMeshHit hit, 5f, NavMesh.AllAreas) ? hit.position : target;
            pathSet = true;
            return true;
        }

        public void ResetPath()
        {
            pathSet = false;
            velocity = Vector3.zero;
        }

        internal override void EngineUpdate()
        {
            float dt = Time.deltaTime;
            velocity = Vector3.zero;
            if (!pathSet || isStopped || dt <= 0f || !isOnNavMesh) return;
            Vector3 pos = transform.position;
            Vector3 flat = target - pos;
            flat.y = 0f;
            float dist = flat.magnitude, step = Mathf.Min(speed * dt, dist - stoppingDistance);
            if (dist <= Mathf.Max(stoppingDistance, 0.001f) || step <= 0f) return;
            Vector3 next = pos + flat / dist * step;
            if (NavMesh.Ground(next, out float y)) next.y = y;
            transform.position = next;
            if (updateRotation) transform.rotation = Quaternion.LookRotation(flat / dist);
            velocity = (next - pos) / dt;
        }
    }
}
