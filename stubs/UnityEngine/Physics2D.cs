// Stand-in for the Unity engine: 2D physics of axis-aligned boxes. Bodies fall under gravity and
// are pushed out of solid colliders; contacts that begin send OnCollisionEnter2D/OnTriggerEnter2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        internal virtual (Vector2 min, Vector2 max) Bounds => (transform.position, transform.position);

        internal bool Holds(Vector2 p)
        {
            var (min, max) = Bounds;
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        public Vector2 offset { get; set; }

        /// <summary>
        /// Ignores the transform's scale and rotation, which Unity applies to the box.
        /// </summary>
        internal override (Vector2 min, Vector2 max) Bounds
        {
            get
            {
                Vector2 c = transform.position + (Vector3)offset;
                return (new Vector2(c.x - size.x / 2, c.y - size.y / 2), new Vector2(c.x + size.x / 2, c.y + size.y / 2));
            }
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }

        internal Collision2D(GameObject other) { gameObject = other; }
    }

    public static class Physics2D
    {
        const float Gravity = -9.81f, Epsilon = 0.01f;
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        public static Collider2D OverlapPoint(Vector2 point) => Colliders().FirstOrDefault(c => c.Holds(point));

        // Overlap of two boxes on each axis: positive where they overlap, 0 where they touch.
        static (float x, float y) Overlap(Collider2D a, Collider2D b)
        {
            var (amin, amax) = a.Bounds;
            var (bmin, bmax) = b.Bounds;
            return (Math.Min(amax.x, bmax.x) - Math.Max(amin.x, bmin.x), Math.Min(amax.y, bmax.y) - Math.Max(amin.y, bmin.y));
        }

        internal static void Step(float dt)
        {
            List<Rigidbody2D> bodies = Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>())
                .Where(b => b != null).OrderBy(b => b.transform.position.y).ToList();
            foreach (Rigidbody2D body in bodies)
            {
                body.velocity += new Vector2(0, Gravity * body.gravityScale * dt);
                body.transform.position += (Vector3)(body.velocity * dt);
            }

            // A body is pushed out of static colliders and of the bodies below it, already settled.
            List<Collider2D> colliders = Colliders();
            List<Collider2D> solid = colliders.Where(c => !c.isTrigger).ToList();
            var settled = new HashSet<GameObject>(solid.Select(c => c.gameObject).Where(o => o.GetComponent<Rigidbody2D>() == null));
            foreach (Rigidbody2D body in bodies)
            {
                settled.Add(body.gameObject);
                foreach (Collider2D own in solid.Where(c => c.gameObject == body.gameObject))
                    foreach (Collider2D other in solid.Where(c => c.gameObject != body.gameObject && settled.Contains(c.gameObject)))
                    {
                        var (ox, oy) = Overlap(own, other);
                        if (ox <= Epsilon || oy <= Epsilon) continue;
                        Vector2 ownMin = own.Bounds.min, otherMin = other.Bounds.min;
                        if (ox < oy)
                        {
                            body.transform.position += new Vector3(ownMin.x < otherMin.x ? -ox : ox, 0, 0);
                            body.velocity = new Vector2(0, body.velocity.y);
                        }
                        else
                        {
                            body.transform.position += new Vector3(0, ownMin.y < otherMin.y ? -oy : oy, 0);
                            body.velocity = new Vector2(body.velocity.x, 0);
                        }
                    }
            }

            // In contact: overlapping or sharing an edge of some length; corners alone do not count.
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null)) continue;
                    var (ox, oy) = Overlap(a, b);
                    if (ox > -Epsilon && oy > -Epsilon && (ox > Epsilon || oy > Epsilon)) now.Add((a, b));
                }
            List<(Collider2D, Collider2D)> begun = now.Where(p => !contacts.Contains(p)).ToList();
            contacts.Clear();
            contacts.UnionWith(now);
            // Only beginnings are sent; Unity also sends Stay and Exit messages.
            foreach (var (a, b) in begun)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.SendAll(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.SendAll(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Engine.SendAll(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.gameObject));
                    Engine.SendAll(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.gameObject));
                }
            }
        }
    }
}
