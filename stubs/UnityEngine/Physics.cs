// Stand-in for UnityEngine's 2D physics: boxes and circles, a circle cast against them by layer
// mask, and bodies that fall and fly. A body with a circle stops where it meets a solid collider,
// loses its speed into it and both get OnCollisionEnter2D; entering and leaving a trigger sends
// OnTriggerEnter2D and OnTriggerExit2D. The host may send these messages itself (UnityHost.Collide).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static string LayerToName(int layer) => UnityHost.layerNames[layer] ?? "";
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public float gravityScale = 1;
        /// <summary>
        /// A kinematic body does not move at all in this stub; in Unity a kinematic Rigidbody2D
        /// still moves by its velocity and only ignores gravity and forces.
        /// </summary>
        public bool isKinematic;
        public Vector2 velocity;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);

        readonly HashSet<Collider2D> _triggers = new HashSet<Collider2D>();

        internal void Simulate(float dt)
        {
            if (isKinematic || !gameObject.activeInHierarchy) return;
            velocity += Physics2D.gravity * gravityScale * dt;
            var move = velocity * dt;
            var circle = GetComponent<CircleCollider2D>();
            // Only a body with a CircleCollider2D collides here; any other body passes through
            // every collider, where Unity would also stop box and other shapes.
            if (!circle)
            {
                transform.position += (Vector3)move;
                return;
            }
            var radius = circle.radius * Math.Abs(transform.lossyScale.x);
            var hit = Physics2D.Cast(transform.position, radius, move, move.magnitude, c => !c.isTrigger && c.gameObject != gameObject);
            transform.position += (Vector3)(hit ? move.normalized * hit.distance : move);
            foreach (var trigger in UnityHost.colliders.Where(c => c.isTrigger && c.isActiveAndEnabled).ToList())
            {
                var inside = trigger.Overlaps(transform.position, radius);
                if (inside != _triggers.Contains(trigger))
                {
                    if (inside) _triggers.Add(trigger); else _triggers.Remove(trigger);
                    UnityHost.Trigger(circle, trigger, inside);
                }
            }
            if (!hit) return;
            // Only the part of the velocity into the surface is removed, so the body slides on
            // with no friction or bounce, unlike Unity, which applies the physics material's
            // friction.
            velocity -= hit.normal * Vector2.Dot(velocity, hit.normal);
            UnityHost.Collide(circle, hit.collider, hit.normal);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>
        /// The offset is added unscaled and unrotated, while Unity applies the transform's scale
        /// and rotation to it; the box and circle shapes here also ignore rotation.
        /// </summary>
        protected Vector2 center => (Vector2)transform.position + offset;

        // Where a circle of this radius, moving from origin along dir (normalized), first touches this collider.
        internal abstract bool Cast(Vector2 origin, float radius, Vector2 dir, out float distance, out Vector2 normal);

        internal bool Overlaps(Vector2 point, float radius) => Cast(point, radius, Vector2.right, out var d, out _) && d == 0;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        // The box grown by the radius (square corners), crossed by slabs.
        internal override bool Cast(Vector2 origin, float radius, Vector2 dir, out float distance, out Vector2 normal)
        {
            var scale = transform.lossyScale;
            var half = new Vector2(Math.Abs(size.x * scale.x) / 2 + radius, Math.Abs(size.y * scale.y) / 2 + radius);
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            normal = -dir;
            for (var axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x - center.x : origin.y - center.y, d = axis == 0 ? dir.x : dir.y, h = axis == 0 ? half.x : half.y;
                distance = 0;
                if (Math.Abs(d) < 1e-6f)
                {
                    if (Math.Abs(o) > h) return false;
                    continue;
                }
                float t1 = (-h - o) / d, t2 = (h - o) / d;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tMin)
                {
                    tMin = t1;
                    normal = axis == 0 ? new Vector2(-Math.Sign(d), 0) : new Vector2(0, -Math.Sign(d));
                }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            distance = Math.Max(tMin, 0);
            if (tMin < 0) normal = -dir;
            return tMax > 0;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool Cast(Vector2 origin, float castRadius, Vector2 dir, out float distance, out Vector2 normal)
        {
            // Only the x scale sizes the circle, where Unity uses the larger of the x and y
            // scales.
            var r = radius * Math.Abs(transform.lossyScale.x) + castRadius;
            var m = origin - center;
            float b = Vector2.Dot(m, dir), c = m.sqrMagnitude - r * r, disc = b * b - c;
            distance = Math.Max(0, -b - Mathf.Sqrt(Math.Max(disc, 0)));
            normal = (origin + dir * distance - center).normalized;
            return disc >= 0 && (c < 0 || b < 0);
        }
    }

    public class ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        readonly ContactPoint2D[] contacts;

        public Collision2D(Collider2D collider, Vector2 normal)
        {
            this.collider = collider;
            contacts = new[] { new ContactPoint2D { normal = normal } };
        }

        public ContactPoint2D GetContact(int index) => contacts[index];
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Vector2 normal;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, radius, direction, distance, c => (layerMask & (1 << c.gameObject.layer)) != 0);

        internal static RaycastHit2D Cast(Vector2 origin, float radius, Vector2 direction, float distance, Func<Collider2D, bool> filter)
        {
            var dir = direction.normalized;
            var best = new RaycastHit2D();
            foreach (var col in UnityHost.colliders.Where(c => c.isActiveAndEnabled && filter(c)).ToList())
                if (col.Cast(origin, radius, dir, out var d, out var n) && d <= distance && (!best || d < best.distance))
                    best = new RaycastHit2D { collider = col, distance = d, normal = n };
            return best;
        }
    }
}
