// A stand-in for the game engine (UnityEngine): colliders as axis-aligned boxes, rays, the camera's
// rays and straight-line agents. It simulates no bodies.
using System;

namespace UnityEngine
{
    public abstract class Collider : Behaviour
    {
        public bool isTrigger;
        internal abstract Vector3 Offset { get; }
        internal abstract Vector3 Size { get; }
        /// <summary>
        /// The bounds ignore the transform's rotation and scale, unlike Unity, where a collider
        /// turns and scales with its transform.
        /// </summary>
        internal Vector3 Min => transform.position + Offset - Size / 2;
        internal Vector3 Max => transform.position + Offset + Size / 2;

        internal bool Overlaps(Collider other)
        {
            Vector3 min = Min, max = Max, otherMin = other.Min, otherMax = other.Max;
            for (int i = 0; i < 3; i++)
                if (min[i] >= otherMax[i] || otherMin[i] >= max[i]) return false;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 Offset => center;
        internal override Vector3 Size => size;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;
        internal override Vector3 Offset => center;
        /// <summary>
        /// The capsule is treated as its bounding box, unlike Unity, whose capsule has rounded
        /// ends, so rays and overlaps also count its corners.
        /// </summary>
        internal override Vector3 Size => new Vector3(2 * radius, height, 2 * radius);
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1;
        public Vector3 velocity;
    }

    public struct Ray
    {
        internal Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            foreach (GameObject o in Engine.world)
                if (o.activeSelf && (layerMask & 1 << o.layer) != 0)
                    foreach (Component c in o.components)
                        if (c is Collider collider && collider.enabled && Enters(ray, collider, out float t)
                            && t <= maxDistance && (hit.collider == null || t < hit.distance))
                            hit = new RaycastHit { point = ray.origin + ray.direction * t, distance = t, collider = collider };
            return hit.collider != null;
        }

        // Where the ray enters the box, by its three slabs; a ray that starts inside enters nothing.
        static bool Enters(Ray ray, Collider box, out float enter)
        {
            enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            Vector3 min = box.Min, max = box.Max;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (d == 0)
                {
                    if (o < min[i] || o > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return enter >= 0 && enter <= exit;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float h = MathF.Tan(fieldOfView * MathF.PI / 360), aspect = (float)Screen.width / Screen.height;
            var d = new Vector3((2 * pos.x / Screen.width - 1) * h * aspect, (2 * pos.y / Screen.height - 1) * h, 1);
            // The ray starts at the camera's own position, unlike Unity, whose screen rays start
            // on the near clip plane.
            return new Ray(transform.position, transform.rotation * d);
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        Vector3? goal;

        public Vector3 destination
        {
            get => goal ?? transform.position;
            set => goal = value;
        }

        public bool SetDestination(Vector3 target)
        {
            // Every target is accepted and true is returned, unlike Unity, which gives false when
            // no path can be requested.
            goal = target;
            return true;
        }

        internal void Move(float deltaTime)
        {
            Vector3 way = destination - transform.position;
            float step = speed * deltaTime;
            transform.position = way.magnitude <= step ? destination : transform.position + way.normalized * step;
        }
    }
}
