// Stand-in for Unity's 2D physics (UnityEngine): plain bodies, circles and boxes without rotation.
// Bodies move in fixed steps of scaled time; a circle meeting a solid box bounces off it; trigger
// overlaps are reported once per entry.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float gravityScale = 1;
        internal Vector2 force;

        /// <summary>As Unity's default force mode: applied over the next step, mass 1.</summary>
        public void AddForce (Vector2 force) => this.force += force;
    }

    public class Collider2D : Behaviour {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2 (1, 1);
    }

    public class Collision2D {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    internal static class Physics2D {
        // Short enough that a ball (radius 0.15 at up to 8 units a second) never passes a wall.
        const float FixedStep = 0.01f;
        static readonly Vector2 Gravity = new Vector2 (0, -9.81f);
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)> ();
        static double pending;

        internal static void Simulate (float seconds) {
            for (pending += seconds; pending >= FixedStep - 1e-7; pending -= FixedStep) Step ();
        }

        static bool Live (Component c) => !c.dead && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        static void Step () {
            var colliders = new List<Collider2D> ();
            var bodies = new List<Rigidbody2D> ();
            foreach (GameObject go in Engine.objects)
                foreach (Component c in go.components)
                    if (c is Collider2D col && Live (col)) colliders.Add (col);
                    else if (c is Rigidbody2D rb && Live (rb)) bodies.Add (rb);

            foreach (Rigidbody2D rb in bodies) {
                rb.velocity = rb.velocity + (Gravity * rb.gravityScale + rb.force) * FixedStep;
                rb.force = Vector2.zero;
                rb.transform.position += (Vector3) (rb.velocity * FixedStep);
            }

            var now = new HashSet<(Collider2D, Collider2D)> ();
            for (int i = 0; i < colliders.Count; i++) {
                Collider2D a = colliders[i];
                Rigidbody2D body = a.GetComponent<Rigidbody2D> ();
                if (body == null) continue;
                for (int j = 0; j < colliders.Count; j++) {
                    Collider2D b = colliders[j];
                    if (b.gameObject == a.gameObject || (j < i && b.GetComponent<Rigidbody2D> () != null)) continue;
                    if (!Live (a) || !Live (b) || !Overlap (a, b)) continue;
                    bool solid = !a.isTrigger && !b.isTrigger;
                    if (solid) {
                        // Only a circle with a body against a box bounces or reports; Unity
                        // collides every solid shape pair.
                        if (!(a is CircleCollider2D c && b is BoxCollider2D box)) continue;
                        Bounce (c, body, box);
                    }
                    now.Add ((a, b));
                    if (contacts.Contains ((a, b))) continue;
                    if (solid) {
                        Engine.Send (a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
                        Engine.Send (b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
                    } else {
                        Engine.Send (a.gameObject, "OnTriggerEnter2D", b);
                        Engine.Send (b.gameObject, "OnTriggerEnter2D", a);
                    }
                }
            }
            // Pairs that part just drop out; unlike Unity, no exit or stay message is sent.
            contacts = now;
        }

        static float Radius (CircleCollider2D c) {
            Vector3 s = c.transform.lossyScale;
            return c.radius * Math.Max (Math.Abs (s.x), Math.Abs (s.y));
        }

        static Vector2 Half (BoxCollider2D b) {
            Vector3 s = b.transform.lossyScale;
            return new Vector2 (b.size.x * Math.Abs (s.x) / 2, b.size.y * Math.Abs (s.y) / 2);
        }

        static bool Overlap (Collider2D a, Collider2D b) {
            Vector2 pa = a.transform.position, pb = b.transform.position;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb) return (pa - pb).magnitude < Radius (ca) + Radius (cb);
            if (a is BoxCollider2D ba && b is BoxCollider2D bb) {
                Vector2 ha = Half (ba), hb = Half (bb);
                return Math.Abs (pa.x - pb.x) < ha.x + hb.x && Math.Abs (pa.y - pb.y) < ha.y + hb.y;
            }
            CircleCollider2D circle = a as CircleCollider2D ?? (CircleCollider2D) b;
            BoxCollider2D box = a as BoxCollider2D ?? (BoxCollider2D) b;
            Vector2 center = circle.transform.position, boxCenter = box.transform.position, half = Half (box);
            var closest = new Vector2 (Mathf.Clamp (center.x, boxCenter.x - half.x, boxCenter.x + half.x),
                Mathf.Clamp (center.y, boxCenter.y - half.y, boxCenter.y + half.y));
            return (center - closest).magnitude < Radius (circle);
        }

        /// <summary>Pushes the circle out on the axis of least overlap and mirrors its velocity there.</summary>
        static void Bounce (CircleCollider2D circle, Rigidbody2D body, BoxCollider2D box) {
            Vector2 d = (Vector2) circle.transform.position - (Vector2) box.transform.position, half = Half (box);
            float r = Radius (circle);
            float ox = half.x + r - Math.Abs (d.x), oy = half.y + r - Math.Abs (d.y);
            Vector2 v = body.velocity;
            if (ox < oy) {
                float side = Math.Sign (d.x) == 0 ? 1 : Math.Sign (d.x);
                circle.transform.position += new Vector3 (side * ox, 0, 0);
                if (v.x * side < 0) v.x = -v.x;
            } else {
                float side = Math.Sign (d.y) == 0 ? 1 : Math.Sign (d.y);
                circle.transform.position += new Vector3 (0, side * oy, 0);
                if (v.y * side < 0) v.y = -v.y;
            }
            body.velocity = v;
        }
    }
}
