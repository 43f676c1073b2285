// Stand-in for Unity's 2D physics: rigidbodies move by their velocity and linear drag, box
// colliders report trigger and collision starts and ends, and a point raycast finds the newest
// collider under a point. No forces and no collision response. Not Unity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float drag, angularDrag = 0.05f, mass = 1f;
    }

    public class Collider2D : Behaviour {
        public bool isTrigger;
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = Vector2.one;
    }

    public struct ContactPoint2D {
        public Vector2 point;
    }

    public class Collision2D {
        readonly ContactPoint2D contact;
        internal Collision2D(Collider2D other, Vector2 point) { collider = other; contact = new ContactPoint2D { point = point }; }
        public Collider2D collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        /// <summary>
        /// Always one contact, at the centre of the overlap box, whereas Unity reports the real
        /// contact points.
        /// </summary>
        public int contactCount { get { return 1; } }
        public ContactPoint2D GetContact(int index) { return contact; }
    }

    public struct RaycastHit2D {
        public Collider2D collider;
    }

    public static class Physics2D {
        public static bool queriesHitTriggers = true;
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        /// <summary>With a zero direction: the newest collider containing the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) {
            // The direction is ignored and only the point is tested, and the collider with the
            // highest id wins. Unity casts along the direction.
            BoxCollider2D hit = Colliders().Where(c => (queriesHitTriggers || !c.isTrigger) && Contains(c, origin)).LastOrDefault();
            return new RaycastHit2D { collider = hit };
        }

        internal static void Clear() { touching.Clear(); }

        static List<BoxCollider2D> Colliders() {
            List<BoxCollider2D> list = new List<BoxCollider2D>();
            foreach (GameObject go in Engine.LiveObjects())
                if (go.activeInHierarchy) list.AddRange(go.components.OfType<BoxCollider2D>().Where(c => c.enabled));
            return list.OrderBy(c => c.id).ToList();
        }

        static bool HasBody(Component c) { return c.GetComponentInParent<Rigidbody2D>() != null; }

        /// <summary>World box: centre and size, turned by the z rotation.</summary>
        static (Vector2, Vector2) Box(BoxCollider2D c) {
            float radians = c.transform.eulerAngles.z * Mathf.Deg2Rad;
            float cos = System.Math.Abs((float) System.Math.Cos(radians)), sin = System.Math.Abs((float) System.Math.Sin(radians));
            Vector2 size = new Vector2(c.size.x * cos + c.size.y * sin, c.size.x * sin + c.size.y * cos);
            float sr = (float) System.Math.Sin(radians), cr = (float) System.Math.Cos(radians);
            Vector2 offset = new Vector2(c.offset.x * cr - c.offset.y * sr, c.offset.x * sr + c.offset.y * cr);
            return ((Vector2) c.transform.position + offset, size);
        }

        static bool Contains(BoxCollider2D c, Vector2 p) {
            (Vector2 centre, Vector2 size) = Box(c);
            return System.Math.Abs(p.x - centre.x) <= size.x / 2 && System.Math.Abs(p.y - centre.y) <= size.y / 2;
        }

        internal static void Step(float dt) {
            foreach (GameObject go in Engine.LiveObjects()) {
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                if (!body || !go.activeInHierarchy) continue;
                // No gravity is applied, whereas a Unity Rigidbody2D has a gravity scale of 1 by
                // default.
                go.transform.position += (Vector3) (body.velocity * dt);
                body.velocity = body.velocity * (1f / (1f + body.drag * dt));
            }
            List<BoxCollider2D> colliders = Colliders();
            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            List<(BoxCollider2D, BoxCollider2D, Vector2)> started = new List<(BoxCollider2D, BoxCollider2D, Vector2)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || (!HasBody(a) && !HasBody(b))) continue;
                    (Vector2 ca, Vector2 sa) = Box(a);
                    (Vector2 cb, Vector2 sb) = Box(b);
                    if (System.Math.Abs(ca.x - cb.x) >= (sa.x + sb.x) / 2 || System.Math.Abs(ca.y - cb.y) >= (sa.y + sb.y) / 2) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) started.Add((a, b, Centre(ca, sa, cb, sb)));
                }
            }
            List<(BoxCollider2D, BoxCollider2D)> ended = touching.Where(p => !now.Contains(p) && Live(p.Item1) && Live(p.Item2)).ToList();
            touching = now;
            foreach ((BoxCollider2D a, BoxCollider2D b, Vector2 point) in started) {
                if (a.isTrigger || b.isTrigger) {
                    SendAll(a, "OnTriggerEnter2D", b);
                    SendAll(b, "OnTriggerEnter2D", a);
                } else {
                    SendAll(a, "OnCollisionEnter2D", new Collision2D(b, point));
                    SendAll(b, "OnCollisionEnter2D", new Collision2D(a, point));
                }
            }
            // Only triggers get exit messages; colliding pairs get no OnCollisionExit2D here,
            // unlike in Unity.
            foreach ((BoxCollider2D a, BoxCollider2D b) in ended) {
                if (a.isTrigger || b.isTrigger) {
                    SendAll(a, "OnTriggerExit2D", b);
                    SendAll(b, "OnTriggerExit2D", a);
                }
            }
        }

        static bool Live(BoxCollider2D c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

        static Vector2 Centre(Vector2 ca, Vector2 sa, Vector2 cb, Vector2 sb) {
            float left = System.Math.Max(ca.x - sa.x / 2, cb.x - sb.x / 2), right = System.Math.Min(ca.x + sa.x / 2, cb.x + sb.x / 2);
            float bottom = System.Math.Max(ca.y - sa.y / 2, cb.y - sb.y / 2), top = System.Math.Min(ca.y + sa.y / 2, cb.y + sb.y / 2);
            return new Vector2((left + right) / 2, (bottom + top) / 2);
        }

        static void SendAll(Component target, string message, object argument) {
            if (!Live((BoxCollider2D) target)) return;
            foreach (Component c in target.gameObject.components.ToList())
                if (c is MonoBehaviour b && b.awoken && b.enabled && !b.destroyed) Engine.Send(b, message, argument);
        }
    }
}
