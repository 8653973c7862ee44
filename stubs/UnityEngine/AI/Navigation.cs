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

        [System.NonSerialized] private bool placed, pathSet;
        [System.NonSerialized] private Vector3 target;

        // Placed on the walkable ground when it is enabled or warped, as a clone finds its own place.
        public bool isOnNavMesh => placed && isActiveAndEnabled;

        internal override void EngineOnEnable() { placed = NavMesh.SamplePosition(transform.position, out _, 1f, NavMesh.AllAreas); }

        public bool Warp(Vector3 newPosition)
        {
            placed = NavMesh.SamplePosition(newPosition, out NavMeshHit hit, 1f, NavMesh.AllAreas);
            transform.position = placed ? hit.position : newPosition;
            pathSet = false;
            return placed;
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("SetDestination: the agent is inactive or not on walkable ground.");
                return false;
            }
            this.target = NavMesh.SamplePosition(target, out NavMeshHit hit, 5f, NavMesh.AllAreas) ? hit.position : target;
            pathSet = true;
            return true;
        }

        public void ResetPath()
        {
            pathSet = false;
        }

        internal override void EngineUpdate()
        {
            float dt = Time.deltaTime;
            if (!pathSet || dt <= 0f || !isOnNavMesh) return;
            Vector3 pos = transform.position;
            Vector3 flat = target - pos;
            flat.y = 0f;
            float dist = flat.magnitude, step = Mathf.Min(speed * dt, dist - stoppingDistance);
            if (dist <= Mathf.Max(stoppingDistance, 0.001f) || step <= 0f) return;
            Vector3 next = pos + flat / dist * step;
            if (NavMesh.Ground(next, out float y)) next.y = y;
            transform.position = next;
            transform.rotation = Quaternion.LookRotation(flat / dist);
        }
    }
}
