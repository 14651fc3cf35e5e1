// Stand-in for Unity 5's NavMeshAgent: with no NavMesh here, an agent walks straight to its
// destination at its speed each frame, on a flat floor at its own height, turning to face where it
// goes.
using System;

namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        // Unity's default angularSpeed, in degrees per second.
        const float TurnSpeed = 120f;

        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updateRotation = true;

        [NonSerialized]
        Vector3 target;
        [NonSerialized]
        bool pathSet;
        [NonSerialized]
        Vector3 currentVelocity;

        /// <summary>
        /// Setting it starts a path to the point of the floor the agent walks on (flat here, at the
        /// agent's height) below or above it; the agent must be active and enabled.
        /// </summary>
        public Vector3 destination
        {
            get { return target; }
            set
            {
                if (!isActiveAndEnabled)
                {
                    Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                    return;
                }
                target = new Vector3(value.x, go.transform.position.y, value.z);
                pathSet = true;
            }
        }

        public Vector3 velocity
        {
            get { return currentVelocity; }
            set { currentVelocity = value; }
        }

        public bool hasPath
        {
            get { return pathSet; }
        }

        public void ResetPath()
        {
            pathSet = false;
        }

        internal override void OnEngineDisable()
        {
            pathSet = false;
            currentVelocity = Vector3.zero;
        }

        internal override void OnEngineAnimate()
        {
            if (!pathSet)
            {
                currentVelocity = Vector3.zero;
                return;
            }
            Transform t = go.transform;
            Vector3 toTarget = target - t.position;
            float distance = toTarget.magnitude;
            float dt = Time.deltaTime;
            float step = Mathf.Min(speed * dt, distance - stoppingDistance);
            if (step > 0f)
            {
                Vector3 heading = toTarget / distance;
                t.position += heading * step;
                currentVelocity = dt > 0f ? heading * (step / dt) : Vector3.zero;
                Vector3 flat = new Vector3(heading.x, 0f, heading.z);
                if (updateRotation && flat.sqrMagnitude > 1e-8f)
                {
                    t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(flat), TurnSpeed * dt);
                }
            }
            else
            {
                currentVelocity = Vector3.zero;
            }
            if (Vector3.Distance(t.position, target) <= stoppingDistance + 1e-4f)
            {
                pathSet = false;
                currentVelocity = Vector3.zero;
            }
        }
    }
}
