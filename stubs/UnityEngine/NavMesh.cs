// Stand-in for Unity's navigation: the whole world is walkable; an agent walks straight to its destination.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
        public float distance { get; internal set; }
        public bool hit { get; internal set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // This always succeeds at the source point, whatever maxDistance and mask; Unity
            // returns false when no NavMesh lies within maxDistance.
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }
    }

    public class NavMeshObstacle : Behaviour { }

    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool hasPath;
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public int walkableMask { get; set; } = -1;
        public int avoidancePriority { get; set; } = 50;
        public bool isStopped { get; set; }
        public Vector3 destination { get { return hasPath ? target : transform.position; } set { SetDestination(value); } }
        public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, target) : 0f; } }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            this.target = target; hasPath = true;
            return true;
        }
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }

        /// <summary>
        /// The agent moves at full speed in a straight line, ignoring acceleration and
        /// angularSpeed, unlike Unity's agent.
        /// </summary>
        internal void Tick(float dt)
        {
            if (!enabled || isStopped || !hasPath) return;
            var to = target - transform.position;
            float left = to.magnitude - stoppingDistance;
            if (left <= 0f) return;
            transform.position += to.normalized * Mathf.Min(speed * dt, left);
            var flat = new Vector3(to.x, 0, to.z);
            if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
