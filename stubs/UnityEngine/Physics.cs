// Stand-in for the game engine's physics, plain: axis-aligned boxes (rotation ignored), bodies of mass 1 moved
// by gravity, drag and velocity and pushed out of solid boxes by the shortest way back; contact and
// trigger messages on start and end of a touch. A body standing on a solid box loses horizontal speed to
// friction each step (default material: dynamic friction 0.6 x |gravity| x dt, down to zero). Written from the
// game's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public float drag;
        public bool useGravity = true;
        /// <summary>
        /// Stored but never read by Step or Move, so a frozen axis still moves in this stub, unlike
        /// Unity, which holds each frozen position or rotation axis.
        /// </summary>
        public RigidbodyConstraints constraints;

        public Vector3 velocity { get; set; }
        /// <summary>
        /// Kept as set and never applied: bodies do not turn in this stub, whereas Unity rotates a
        /// body by its angular velocity.
        /// </summary>
        public Vector3 angularVelocity { get; set; }

        public void AddForce(Vector3 force)
        {
            velocity += force * Time.fixedDeltaTime;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual bool GetBox(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
            return false;
        }

        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool GetBox(out Vector3 min, out Vector3 max)
        {
            var c = transform.TransformPoint(center);
            var s = transform.lossyScale;
            var half = new Vector3(Mathf.Abs(s.x * size.x), Mathf.Abs(s.y * size.y), Mathf.Abs(s.z * size.z)) * 0.5f;
            min = c - half;
            max = c + half;
            return true;
        }
    }

    /// <summary>
    /// Only the other collider and its body are given in this stub; Unity's Collision also carries
    /// contact points, impulse and relative velocity.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    /// <summary>
    /// No surface normal is filled in this stub, unlike Unity's RaycastHit.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        private const float Touch = 1e-4f;
        private const float DynamicFriction = 0.6f;
        private static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        private static readonly HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        internal static void Clear()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            contacts.Clear();
            triggers.Clear();
        }

        internal static void Step(float dt)
        {
            var live = Engine.colliders.Where(c => c.Live).ToList();
            var bodyOf = live.ToDictionary(c => c, c => c.attachedRigidbody);
            var nowContacts = new HashSet<(Collider, Collider)>();
            var nowTriggers = new HashSet<(Collider, Collider)>();
            foreach (var body in Engine.bodies.ToArray())
            {
                if (body.destroyed || !body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                var own = live.Where(c => bodyOf[c] == body).ToList();
                var others = live.Where(c => bodyOf[c] != body).ToList();
                Move(body, own, others, dt);
                foreach (var mine in own)
                {
                    foreach (var other in others)
                    {
                        if (!Touching(mine, other))
                        {
                            continue;
                        }
                        (mine.isTrigger || other.isTrigger ? nowTriggers : nowContacts).Add((mine, other));
                    }
                }
            }
            Notify(contacts, nowContacts, false);
            Notify(triggers, nowTriggers, true);
        }

        private static void Move(Rigidbody body, List<Collider> own, List<Collider> others, float dt)
        {
            var v = body.velocity;
            if (body.useGravity)
            {
                v += gravity * dt;
            }
            v *= Mathf.Clamp01(1f - body.drag * dt);
            var step = v * dt;
            body.transform.position += step;
            var solids = own.Where(c => !c.isTrigger).ToList();
            bool standing = false;
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (var other in others)
                {
                    if (other.isTrigger)
                    {
                        continue;
                    }
                    foreach (var mine in solids)
                    {
                        if (!mine.GetBox(out var aMin, out var aMax) || !other.GetBox(out var bMin, out var bMax))
                        {
                            continue;
                        }
                        var overlap = Vector3.Min(aMax, bMax) - Vector3.Max(aMin, bMin);
                        if (overlap.x <= 0 || overlap.y <= 0 || overlap.z <= 0)
                        {
                            continue;
                        }
                        // The way out is the shortest push along an axis on which the boxes were apart before
                        // the step, back to the side the body came from (any axis when none was), so a fast or
                        // thin body is not pushed through.
                        int axis = -1;
                        float distance = 0f;
                        bool apart = false;
                        for (int candidate = 0; candidate < 3; candidate++)
                        {
                            float back = aMax[candidate] - bMin[candidate];
                            float forth = bMax[candidate] - aMin[candidate];
                            bool fromBelow = aMax[candidate] - step[candidate] <= bMin[candidate] + Touch;
                            bool fromAbove = aMin[candidate] - step[candidate] >= bMax[candidate] - Touch;
                            bool wasApart = fromBelow || fromAbove;
                            float d = fromBelow ? -back : fromAbove ? forth : (back < forth ? -back : forth);
                            if (axis < 0 || (wasApart && !apart) || (wasApart == apart && Mathf.Abs(d) < Mathf.Abs(distance)))
                            {
                                axis = candidate;
                                distance = d;
                                apart = wasApart;
                            }
                        }
                        float side = Mathf.Sign(distance);
                        var push = Vector3.zero;
                        push[axis] = distance;
                        body.transform.position += push;
                        if (v[axis] * side < 0)
                        {
                            v[axis] = 0;
                        }
                        standing |= axis == 1 && side > 0;
                    }
                }
            }
            float speed = new Vector3(v.x, 0f, v.z).magnitude;
            if (standing && speed > 0f)
            {
                float slowed = Mathf.Max(0f, speed - DynamicFriction * Mathf.Abs(gravity.y) * dt) / speed;
                v.x *= slowed;
                v.z *= slowed;
            }
            body.velocity = v;
        }

        private static bool Touching(Collider a, Collider b)
        {
            if (!a.GetBox(out var aMin, out var aMax) || !b.GetBox(out var bMin, out var bMax))
            {
                return false;
            }
            var overlap = Vector3.Min(aMax, bMax) - Vector3.Max(aMin, bMin);
            return overlap.x > -Touch && overlap.y > -Touch && overlap.z > -Touch;
        }

        /// <summary>
        /// Only Enter and Exit messages come from here: unlike Unity, this stub sends no
        /// OnCollisionStay or OnTriggerStay while a pair keeps touching.
        /// </summary>
        private static void Notify(HashSet<(Collider, Collider)> before, HashSet<(Collider, Collider)> now, bool trigger)
        {
            foreach (var pair in before)
            {
                if (!now.Contains(pair) && pair.Item1.Live && pair.Item2.Live)
                {
                    Send(pair, trigger, "Exit");
                }
            }
            foreach (var pair in now)
            {
                if (!before.Contains(pair))
                {
                    Send(pair, trigger, "Enter");
                }
            }
            before.Clear();
            before.UnionWith(now);
        }

        private static void Send((Collider a, Collider b) pair, bool trigger, string phase)
        {
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            Deliver(pair.a.gameObject, message, trigger ? (object)pair.b : new Collision { collider = pair.b, rigidbody = pair.b.attachedRigidbody });
            Deliver(pair.b.gameObject, message, trigger ? (object)pair.a : new Collision { collider = pair.a, rigidbody = pair.a.attachedRigidbody });
        }

        private static void Deliver(GameObject target, string message, object argument)
        {
            if (target.destroyed || !target.activeInHierarchy)
            {
                return;
            }
            foreach (var b in target.GetComponents<MonoBehaviour>())
            {
                if (b.awoken)
                {
                    Engine.Send(b, message, argument);
                }
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            bool hit = false;
            foreach (var c in Engine.colliders)
            {
                if (!c.Live || !c.GetBox(out var min, out var max) || Inside(ray.origin, min, max))
                {
                    continue;
                }
                if (Slab(ray, min, max, out float distance) && distance <= best)
                {
                    best = distance;
                    hit = true;
                    hitInfo = new RaycastHit { collider = c, distance = distance, point = ray.origin + ray.direction * distance };
                }
            }
            return hit;
        }

        private static bool Inside(Vector3 p, Vector3 min, Vector3 max)
        {
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        }

        private static bool Slab(Ray ray, Vector3 min, Vector3 max, out float distance)
        {
            float near = 0f, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = ray.origin[axis], d = ray.direction[axis];
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < min[axis] || o > max[axis])
                    {
                        distance = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }
}
