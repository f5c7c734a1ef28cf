// Stand-in for UnityEngine.AI (Unity can't be had here): the plane y = 0 is the whole navmesh, with
// no obstacles, so a path is the straight line on that plane and an agent walks it at its speed.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // The nearest navmesh point is straight below or above; it counts if within maxDistance.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            if (Math.Abs(sourcePosition.y) > maxDistance)
            {
                return false;
            }
            hit.position = new Vector3(sourcePosition.x, 0f, sourcePosition.z);
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        // How far above or below the navmesh an agent may stand and still be placed on it.
        const float PlaceDistance = 2f;

        Vector3 target;
        bool hasPath;
        bool pathPending;
        bool stopped;
        float remaining;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }

        public Vector3 destination
        {
            get { return target; }
        }

        public bool isOnNavMesh
        {
            get { return isActiveAndEnabled && Math.Abs(transform.position.y) <= PlaceDistance; }
        }

        // Distance left along the path; the path of a new destination is ready from the next frame.
        public float remainingDistance
        {
            get { return remaining; }
        }

        // The next corner of the path: with no obstacles, the destination itself.
        public Vector3 steeringTarget
        {
            get { return hasPath ? target : transform.position; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            this.target = new Vector3(target.x, 0f, target.z);
            pathPending = true;
            return true;
        }

        public void Stop()
        {
            stopped = true;
        }

        public void Resume()
        {
            stopped = false;
        }

        internal override void EngineFrame(float deltaTime)
        {
            if (!isOnNavMesh)
            {
                return;
            }
            if (pathPending)
            {
                pathPending = false;
                hasPath = true;
            }
            if (!hasPath)
            {
                return;
            }
            Vector3 p = transform.position;
            float dx = target.x - p.x;
            float dz = target.z - p.z;
            float distance = (float)Math.Sqrt(dx * dx + dz * dz);
            // The agent walks on the plane (its own height is kept) and halts at stoppingDistance.
            float step = Math.Min(speed * deltaTime, distance - Math.Max(stoppingDistance, 0f));
            if (!stopped && step > 0f)
            {
                transform.position = new Vector3(p.x + dx / distance * step, p.y, p.z + dz / distance * step);
                distance -= step;
            }
            remaining = distance;
        }
    }
}
