// A plain stand-in for the Unity engine: 2D physics on axis-aligned boxes (bodies, colliders, casts, triggers, distance joints).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum CollisionDetectionMode2D { Discrete, Continuous }

    public class Rigidbody2D : Component
    {
        [NonSerialized] internal Vector2 force;

        public RigidbodyType2D bodyType { get; set; }
        public Vector2 linearVelocity { get; set; }
        /// <summary>
        /// Nothing in the stub's physics step reads angularVelocity, freezeRotation or
        /// collisionDetectionMode, so bodies never rotate and moves are not swept; in Unity these
        /// drive rotation and continuous collision.
        /// </summary>
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public bool freezeRotation { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 value, ForceMode2D mode = ForceMode2D.Force)
        {
            // A force acts in the next step; an impulse changes the velocity at once.
            if (mode == ForceMode2D.Force)
                force += value;
            else
                linearVelocity += value / mass;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public Bounds bounds => Boxes().Aggregate((a, b) => Encapsulate(a, b));

        internal abstract IEnumerable<Bounds> Boxes();
        internal bool IsLive => isActiveAndEnabled;

        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance)
        {
            Rigidbody2D body = attachedRigidbody;
            RaycastHit2D[] hits = Physics2D.Hits(bounds.center, bounds.size, direction, distance,
                c => c != this && (body == null || c.attachedRigidbody != body) && (contactFilter.useTriggers || !c.isTrigger)
                    && (!contactFilter.useLayerMask || Physics2D.InLayers(c, contactFilter.layerMask))).Take(results.Length).ToArray();
            hits.CopyTo(results, 0);
            return hits.Length;
        }

        private static Bounds Encapsulate(Bounds a, Bounds b)
        {
            Vector3 min = new Vector3(Math.Min(a.min.x, b.min.x), Math.Min(a.min.y, b.min.y));
            Vector3 max = new Vector3(Math.Max(a.max.x, b.max.x), Math.Max(a.max.y, b.max.y));
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }

        internal override IEnumerable<Bounds> Boxes()
        {
            yield return new Bounds(transform.position + (Vector3)offset, size);
        }
    }

    public struct ContactFilter2D
    {
        public bool useTriggers, useLayerMask;
        public LayerMask layerMask;

        public void SetLayerMask(LayerMask mask)
        {
            layerMask = mask;
            useLayerMask = true;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public class Joint2D : Behaviour
    {
        public bool enableCollision { get; set; }
    }

    public class DistanceJoint2D : Joint2D
    {
        public Vector2 connectedAnchor { get; set; }
        /// <summary>
        /// The stub's step never reads this flag and always holds the body at distance from
        /// connectedAnchor; in Unity, auto-configuration sets distance from the bodies' current
        /// separation.
        /// </summary>
        public bool autoConfigureDistance { get; set; } = true;
        public float distance { get; set; } = 1f;
    }

    public static class Physics2D
    {
        private const float Skin = 1e-4f;
        /// <summary>
        /// Fixed and read-only in this stub; Unity exposes Physics2D.gravity as a settable
        /// project-wide value.
        /// </summary>
        public static readonly Vector2 gravity = new Vector2(0f, -9.81f);
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => touching.Clear();
        internal static IEnumerable<Collider2D> Live() => Object.FindObjectsByType<Collider2D>(FindObjectsSortMode.None).Where(c => c.IsLive);

        /// <summary>
        /// Empty in this stub because every query reads transform positions directly; in Unity it
        /// pushes pending transform changes into the physics world.
        /// </summary>
        public static void SyncTransforms() { }

        internal static bool InLayers(Collider2D collider, int layerMask) => ((1 << collider.gameObject.layer) & layerMask) != 0;

        /// <summary>
        /// The angle argument is ignored, so the box is always axis-aligned; Unity rotates the cast
        /// box by angle degrees.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
            => Hits(origin, size, direction, distance, c => InLayers(c, layerMask)).FirstOrDefault();

        // The nearest hit on each collider that passes the filter, nearest first.
        internal static IEnumerable<RaycastHit2D> Hits(Vector2 center, Vector2 size, Vector2 direction, float distance, Func<Collider2D, bool> filter)
            => Live().Where(filter).Select(c => Sweep(center, size, direction, distance, c)).Where(h => h.collider != null).OrderBy(h => h.distance);

        /// <summary>
        /// The angle argument is ignored here as well; Unity tests a box rotated by angle.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
            => Live().FirstOrDefault(c => InLayers(c, layerMask) && c.Boxes().Any(b => Overlaps(new Bounds(point, size), b)));

        // Where a box pushed along direction, up to distance, first touches one of the collider's boxes.
        internal static RaycastHit2D Sweep(Vector2 center, Vector2 size, Vector2 direction, float distance, Collider2D collider)
        {
            RaycastHit2D best = default;
            Vector2 dir = direction.normalized, half = size * 0.5f;
            foreach (Bounds box in collider.Boxes())
            {
                Vector2 min = (Vector2)box.min - half, max = (Vector2)box.max + half;
                float enter = float.NegativeInfinity, exit = distance;
                Vector2 normal = -dir;
                bool missed = false;
                for (int axis = 0; axis < 2 && !missed; axis++)
                {
                    float o = axis == 0 ? center.x : center.y, d = axis == 0 ? dir.x : dir.y;
                    float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                    if (Math.Abs(d) < 1e-8f)
                    {
                        missed = o <= lo + Skin || o >= hi - Skin;
                        continue;
                    }
                    float t1 = ((d > 0f ? lo : hi) - o) / d, t2 = ((d > 0f ? hi : lo) - o) / d;
                    if (t1 > enter)
                    {
                        enter = t1;
                        normal = axis == 0 ? new Vector2(-Math.Sign(d), 0f) : new Vector2(0f, -Math.Sign(d));
                    }
                    exit = Math.Min(exit, t2);
                }
                if (missed || enter > exit || enter < -Skin && !Overlaps(new Bounds(center, size), box))
                    continue;
                float t = Math.Max(0f, enter);
                if (best.collider != null && t >= best.distance)
                    continue;
                Vector2 at = center + dir * t;
                Vector2 point = new Vector2(Mathf.Clamp(at.x, box.min.x, box.max.x), Mathf.Clamp(at.y, box.min.y, box.max.y));
                best = new RaycastHit2D { collider = collider, distance = t, normal = enter < -Skin ? -dir : normal, point = point };
            }
            return best;
        }

        internal static bool Overlaps(Bounds a, Bounds b)
            => a.min.x < b.max.x - Skin && b.min.x < a.max.x - Skin && a.min.y < b.max.y - Skin && b.min.y < a.max.y - Skin;

        // One step: forces and gravity, distance joints, moves stopped by solid colliders, then trigger messages.
        internal static void Simulate(float dt)
        {
            Collider2D[] live = Live().ToArray();
            foreach (Rigidbody2D body in Object.FindObjectsByType<Rigidbody2D>(FindObjectsSortMode.None))
            {
                if (body.bodyType == RigidbodyType2D.Static)
                    continue;
                Vector2 velocity = body.linearVelocity;
                if (body.bodyType == RigidbodyType2D.Dynamic)
                    velocity += (gravity * body.gravityScale + body.force / body.mass) * dt;
                body.force = Vector2.zero;
                DistanceJoint2D joint = body.GetComponent<DistanceJoint2D>();
                if (joint != null && joint.isActiveAndEnabled)
                {
                    Vector2 next = body.position + velocity * dt, rope = next - joint.connectedAnchor;
                    velocity = (joint.connectedAnchor + rope.normalized * joint.distance - body.position) / dt;
                }
                Collider2D own = body.gameObject.components.OfType<Collider2D>().FirstOrDefault(c => c.IsLive && !c.isTrigger);
                if (body.bodyType == RigidbodyType2D.Dynamic && own != null)
                {
                    Bounds[] solid = live.Where(c => !c.isTrigger && c.attachedRigidbody != body).SelectMany(c => c.Boxes()).ToArray();
                    velocity.x = Move(body, own, solid, velocity.x * dt, 0) / dt;
                    velocity.y = Move(body, own, solid, velocity.y * dt, 1) / dt;
                }
                else
                    body.position += velocity * dt;
                body.linearVelocity = velocity;
            }
            SendTriggers(live);
        }

        private static float Move(Rigidbody2D body, Collider2D own, Bounds[] solid, float delta, int axis)
        {
            Bounds self = own.bounds;
            foreach (Bounds box in solid)
            {
                if (Overlaps(self, box))
                    continue;
                bool across = axis == 0
                    ? self.min.y < box.max.y - Skin && box.min.y < self.max.y - Skin
                    : self.min.x < box.max.x - Skin && box.min.x < self.max.x - Skin;
                if (!across)
                    continue;
                float selfMin = axis == 0 ? self.min.x : self.min.y, selfMax = axis == 0 ? self.max.x : self.max.y;
                float boxMin = axis == 0 ? box.min.x : box.min.y, boxMax = axis == 0 ? box.max.x : box.max.y;
                if (delta > 0f && selfMax <= boxMin + Skin)
                    delta = Math.Min(delta, boxMin - selfMax);
                else if (delta < 0f && selfMin >= boxMax - Skin)
                    delta = Math.Max(delta, boxMax - selfMin);
            }
            body.position += axis == 0 ? new Vector2(delta, 0f) : new Vector2(0f, delta);
            return delta;
        }

        private static void SendTriggers(Collider2D[] live)
        {
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if ((a.isTrigger || b.isTrigger) && (bodyA != null || bodyB != null) && bodyA != bodyB
                        && a.Boxes().Any(x => b.Boxes().Any(y => Overlaps(x, y))))
                        now.Add((a, b));
                }
            foreach (var pair in now)
                SendPair(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray())
                SendPair(pair, "OnTriggerExit2D");
            touching = now;
        }

        private static void SendPair((Collider2D a, Collider2D b) pair, string message)
        {
            if (pair.a.IsLive)
                Engine.SendToObject(pair.a.gameObject, message, pair.b);
            if (pair.b.IsLive)
                Engine.SendToObject(pair.b.gameObject, message, pair.a);
        }
    }
}
