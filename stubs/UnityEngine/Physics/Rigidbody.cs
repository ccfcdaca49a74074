// Stand-in for the Unity engine (UnityEngine.Rigidbody, CharacterController, ControllerColliderHit, CollisionFlags, ForceMode): bodies keep their values (no simulation); the character controller moves its transform, stopped by colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5,
    }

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
        FreezeAll = 126,
    }

    public enum RigidbodyInterpolation
    {
        None = 0,
        Interpolate = 1,
        Extrapolate = 2,
    }

    /// <summary>A physics body: its settings and velocities are kept; nothing integrates them.</summary>
    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public Vector3 velocity { get; set; }

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        /// <summary>Changes the kept velocity as the force mode says (no simulation runs it).</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Unlike Unity, which queues a force and applies it at the next physics step, every
            // mode here changes velocity at once, so reading velocity right after the call already
            // shows the change; with Force, 10 units, mass 2 and fixedDeltaTime 0.02 add 10 *
            // (0.02 / 2) = 0.1, and a mass of 0 counts as 1.
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (dt / (mass == 0f ? 1f : mass)); break;
                case ForceMode.Acceleration: velocity += force * dt; break;
                case ForceMode.Impulse: velocity += force / (mass == 0f ? 1f : mass); break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4,
        CollidedSides = 1,
        CollidedAbove = 2,
        CollidedBelow = 4,
    }

    /// <summary>What a CharacterController.Move ran into.</summary>
    public class ControllerColliderHit
    {
        internal ControllerColliderHit(CharacterController controller, Collider collider, Vector3 point, Vector3 normal, Vector3 moveDirection, float moveLength)
        {
            this.controller = controller;
            this.collider = collider;
            this.point = point;
            this.normal = normal;
            this.moveDirection = moveDirection;
            this.moveLength = moveLength;
        }

        public CharacterController controller { get; }
        public Collider collider { get; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
        public Vector3 point { get; }
        public Vector3 normal { get; }
        public Vector3 moveDirection { get; }
        public float moveLength { get; }
    }

    /// <summary>
    /// An upright capsule moved by Move: it walks until a collider blocks it (steps lower than
    /// stepOffset are ignored sideways), stands on what is below it, and reports isGrounded.
    /// </summary>
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float stepOffset { get; set; } = 0.3f;
        public float skinWidth { get; set; } = 0.08f;
        public float minMoveDistance { get; set; } = 0.001f;

        public bool isGrounded { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override Bounds ComputeBounds() => PhysicsMath.CapsuleBounds(this, center, radius, height, 1);

        internal override bool IntersectRay(Ray ray, float maxDistance, out float distance, out Vector3 normal, out int triangleIndex)
        {
            triangleIndex = -1;
            PhysicsMath.CapsuleWorld(this, center, radius, height, 1, out Vector3 a, out Vector3 b, out float r);
            return PhysicsMath.RayCapsule(ray.origin, ray.direction, a, b, r, out distance, out normal);
        }

        internal override Vector3 ClosestPointCore(Vector3 position)
        {
            PhysicsMath.CapsuleWorld(this, center, radius, height, 1, out Vector3 a, out Vector3 b, out float r);
            return PhysicsMath.ClosestOnCapsule(position, a, b, r);
        }

        /// <summary>Nearest blocking hit of a ray from the given point, ignoring this controller and triggers.</summary>
        private bool Probe(Vector3 from, Vector3 dir, float dist, out RaycastHit hit)
        {
            foreach (var h in Physics.Cast(from, dir, dist, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore, this))
            {
                if (h.collider.gameObject == gameObject) continue;
                hit = h;
                return true;
            }
            hit = default;
            return false;
        }

        public CollisionFlags Move(Vector3 motion)
        {
            Transform t = transform;
            var hits = new List<ControllerColliderHit>();
            CollisionFlags flags = CollisionFlags.None;
            Vector3 start = t.position;

            PhysicsMath.CapsuleWorld(this, center, radius, height, 1, out Vector3 lowC, out Vector3 highC, out float r);
            Vector3 mid = (lowC + highC) * 0.5f;
            float halfH = (highC.y - lowC.y) * 0.5f + r;
            float footY = mid.y - halfH;
            Vector3 offset = Vector3.zero;

            // Sideways: rays at the middle, just above the step height and near the head.
            Vector3 side = new Vector3(motion.x, 0f, motion.z);
            float sideLen = side.magnitude;
            if (sideLen > minMoveDistance)
            {
                Vector3 dir = side / sideLen;
                float allowed = sideLen;
                // Obstacles are found only by these three rays from the capsule's axis, not by
                // sweeping the whole capsule as Unity does, so anything off the centre line or
                // between these heights is missed; an obstacle lower than the step ray is passed
                // through at the same height, where Unity would lift the controller onto it.
                float[] heights = { mid.y, Math.Min(mid.y, footY + stepOffset + 0.01f), Math.Max(mid.y, mid.y + halfH - Math.Min(r, halfH) * 0.5f) };
                foreach (float y in heights)
                {
                    var from = new Vector3(mid.x, y, mid.z);
                    if (Probe(from, dir, sideLen + r + skinWidth, out RaycastHit hit))
                    {
                        float can = Math.Max(0f, hit.distance - r - skinWidth);
                        if (can < allowed)
                        {
                            allowed = can;
                            flags |= CollisionFlags.Sides;
                            hits.Add(new ControllerColliderHit(this, hit.collider, hit.point, hit.normal, dir, sideLen));
                        }
                    }
                }
                // The move stops at the nearest blocking hit and the rest of it is dropped,
                // whereas Unity's controller slides the remainder along the surface it meets.
                offset += dir * allowed;
            }

            // Up or down from the (moved) middle.
            Vector3 probeFrom = mid + offset;
            if (motion.y < 0f)
            {
                float fall = -motion.y;
                if (Probe(probeFrom, Vector3.down, halfH + fall + skinWidth, out RaycastHit hit))
                {
                    float can = Math.Max(0f, hit.distance - halfH);
                    if (can <= fall + skinWidth)
                    {
                        offset.y -= Math.Min(can, fall);
                        flags |= CollisionFlags.Below;
                        hits.Add(new ControllerColliderHit(this, hit.collider, hit.point, hit.normal, Vector3.down, fall));
                    }
                    else offset.y -= fall;
                }
                else offset.y -= fall;
            }
            else if (motion.y > 0f)
            {
                float rise = motion.y;
                if (Probe(probeFrom, Vector3.up, halfH + rise + skinWidth, out RaycastHit hit))
                {
                    float can = Math.Max(0f, hit.distance - halfH - skinWidth);
                    offset.y += Math.Min(can, rise);
                    if (can < rise)
                    {
                        flags |= CollisionFlags.Above;
                        hits.Add(new ControllerColliderHit(this, hit.collider, hit.point, hit.normal, Vector3.up, rise));
                    }
                }
                else offset.y += rise;
            }
            else if (Probe(probeFrom, Vector3.down, halfH + skinWidth * 2f, out RaycastHit ground))
            {
                flags |= CollisionFlags.Below;
            }

            t.position = start + offset;
            collisionFlags = flags;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            float dt = Time.deltaTime;
            velocity = dt > 0f ? offset / dt : Vector3.zero;

            foreach (var h in hits)
                gameObject.SendMessage("OnControllerColliderHit", h, SendMessageOptions.DontRequireReceiver);
            return flags;
        }
    }
}
