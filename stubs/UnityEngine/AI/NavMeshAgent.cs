// Stand-in for Unity's NavMeshAgent: no navigation mesh; each frame the agent walks straight toward its destination
// at speed (scaled time) and stops at stoppingDistance from it. Paths are never pending and always complete.
using System;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
    }

    public class NavMeshAgent : Behaviour
    {
        private Vector3 _destination;
        private bool _hasPath;
        private float _remaining;
        // The agent's own position: the transform follows it while updatePosition is on.
        private Vector3 _position;

        public float speed { get; set; } = 3.5f;

        public float acceleration { get; set; } = 8f;

        public float stoppingDistance { get; set; }

        public bool updatePosition { get; set; } = true;

        public bool pathPending => false;

        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;

        public Vector3 destination
        {
            get => _destination;
            set
            {
                _destination = value;
                _hasPath = true;
                _remaining = Vector3.Distance(updatePosition ? transform.position : _position, value);
            }
        }

        public float remainingDistance => _hasPath ? _remaining : 0f;

        // Moves the agent there at once and drops its path.
        public bool Warp(Vector3 newPosition)
        {
            _position = newPosition;
            transform.position = newPosition;
            _hasPath = false;
            return true;
        }

        private void OnEnable()
        {
            _position = transform.position;
        }

        private void Update()
        {
            if (updatePosition)
            {
                _position = transform.position;
            }
            if (!_hasPath)
            {
                return;
            }
            Vector3 toGo = _destination - _position;
            float distance = toGo.magnitude;
            float step = speed * Time.deltaTime;
            if (distance - stoppingDistance <= step)
            {
                if (distance > stoppingDistance)
                {
                    Move(toGo / distance, distance - stoppingDistance);
                }
                _remaining = Math.Min(distance, stoppingDistance);
            }
            else
            {
                Move(toGo / distance, step);
                _remaining = distance - step;
            }
        }

        private void Move(Vector3 direction, float length)
        {
            _position += direction * length;
            if (updatePosition)
            {
                transform.position = _position;
                if (direction.x != 0f || direction.z != 0f)
                {
                    transform.rotation = Quaternion.LookRotation(new Vector3(direction.x, 0f, direction.z));
                }
            }
        }
    }
}
