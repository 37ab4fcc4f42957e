// Stand-in for the Unity engine (UnityEngine): plain 2D physics. Bodies move by their velocity and
// gravity each fixed step; box and circle colliders overlap as axis-aligned boxes; a pair where one
// collider has a Rigidbody2D gets OnTriggerEnter2D (one is a trigger) or OnCollisionEnter2D, and a
// dynamic body is pushed out of a solid collider.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (isKinematic) return;
            velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        protected abstract Vector2 LocalSize { get; }
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var size = LocalSize;
                // Bounds ignore the transform's rotation, so a rotated box still overlaps as an
                // axis-aligned box. Unity's BoxCollider2D rotates with its transform.
                return new Bounds(transform.position + Vector3.Scale(offset, s), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        protected override Vector2 LocalSize { get { return size; } }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// Overlap tests treat the circle as its bounding square, so two circles touching only at
        /// their corners still collide here. Unity tests the true circle.
        /// </summary>
        protected override Vector2 LocalSize { get { return new Vector2(radius * 2f, radius * 2f); } }
    }

    public sealed class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Vector2 relativeVelocity { get; internal set; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step(float dt)
        {
            var objects = Engine.SceneObjects(false).ToList();
            foreach (var body in objects.SelectMany(g => g.GetComponents<Rigidbody2D>()))
            {
                if (!body.isKinematic) body.velocity += gravity * body.gravityScale * dt;
                body.transform.position += (Vector3)(body.velocity * dt);
            }
            var colliders = objects.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || !a.bounds.Intersects(b.bounds)) continue;
                    if (!a.isTrigger && !b.isTrigger) { Separate(a, ra, b, rb); Separate(b, rb, a, ra); }
                    now.Add((a, b));
                    // Only enter messages are sent, once per new pair. Unity also sends
                    // OnTriggerStay2D, OnTriggerExit2D, OnCollisionStay2D and OnCollisionExit2D.
                    if (contacts.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Notify(a, "OnTriggerEnter2D", b);
                        Notify(b, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        var relative = (rb == null ? Vector2.zero : rb.velocity) - (ra == null ? Vector2.zero : ra.velocity);
                        Notify(a, "OnCollisionEnter2D", new Collision2D { collider = b, relativeVelocity = relative });
                        Notify(b, "OnCollisionEnter2D", new Collision2D { collider = a, relativeVelocity = -relative });
                    }
                }
            contacts = now;
        }

        /// <summary>Pushes a dynamic body out of a solid collider along the shallower axis and stops it on that axis.</summary>
        static void Separate(Collider2D a, Rigidbody2D ra, Collider2D b, Rigidbody2D rb)
        {
            // Only a dynamic body is pushed, and only out of a static or kinematic collider. Two
            // dynamic bodies stay overlapped here, while Unity's solver pushes both apart.
            if (ra == null || ra.isKinematic || (rb != null && !rb.isKinematic)) return;
            Bounds x = a.bounds, y = b.bounds;
            if (!x.Intersects(y)) return;
            float dx = x.center.x < y.center.x ? y.min.x - x.max.x : y.max.x - x.min.x;
            float dy = x.center.y < y.center.y ? y.min.y - x.max.y : y.max.y - x.min.y;
            var v = ra.velocity;
            if (Mathf.Abs(dy) <= Mathf.Abs(dx))
            {
                ra.transform.position += new Vector3(0, dy, 0);
                if (v.y * dy < 0) ra.velocity = new Vector2(v.x, 0);
            }
            else
            {
                ra.transform.position += new Vector3(dx, 0, 0);
                if (v.x * dx < 0) ra.velocity = new Vector2(0, v.y);
            }
        }

        static void Notify(Collider2D c, string message, object arg)
        {
            if (!c || !c.gameObject.activeInHierarchy) return;
            Engine.SendToObject(c.gameObject, message, arg);
            var body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject) Engine.SendToObject(body.gameObject, message, arg);
        }
    }
}
