// Stand-in for the Unity engine (UnityEngine): 2D physics for the table - layers, bodies, circle and box
// colliders, ball and cushion contacts, triggers and casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default";
            names[8] = "Ball";
            names[9] = "Cushion";
            names[10] = "IgnoredRaycastAIArea";
            names[11] = "BallTouch";
            names[12] = "PocketTrigger";
            names[13] = "BallInPocket";
            names[14] = "ExtendedCollider";
        }

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>The layer's number, or -1 for a name no layer has.</summary>
        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public enum ForceMode2D { Force }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        /// <summary>The body on this object or the nearest parent with one.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body) return body;
                }
                return null;
            }
        }
    }

    /// <summary>A circle centred on the object; radius is scaled by |lossyScale.x|.</summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    /// <summary>An axis-aligned box centred on the object (rotation is ignored), scaled by lossyScale.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class Rigidbody2D : Component
    {
        internal Vector2 vel;
        internal Vector2 pendingForce;
        public float mass = 1f;
        public float drag;

        /// <summary>Zero while the object is inactive (it is out of the simulation).</summary>
        public Vector2 velocity
        {
            get { return gameObject.activeInHierarchy ? vel : Vector2.zero; }
            set { vel = value; }
        }

        /// <summary>The force acts over the next step: velocity += force / mass x step.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            pendingForce += force;
        }
    }

    /// <summary>What a body met: the other collider, its object and body, and the velocity before the contact.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public Vector2 relativeVelocity { get; set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public Collider2D collider;

        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    /// <summary>
    /// Bodies are circles (balls); colliders without a body of their own are static (cushion boxes,
    /// pocket triggers). Objects and colliders are found by scanning GameObject.All.
    /// </summary>
    public static class Physics2D
    {
        /// <summary>Longest move of a body in one substep: well under a ball's radius of 0.17.</summary>
        const float MaxMove = 0.04f;
        /// <summary>Bodies this close still touch.</summary>
        const float Skin = 0.001f;
        /// <summary>A cast must reach this far into a shape to hit it, so a shape the swept circle only touches at
        /// the end of the cast or grazes is not a hit.</summary>
        const float Slop = 0.005f;
        const float Bounciness = 0.8f;
        const float RestSpeed = 0.05f;

        static readonly bool[,] ignored = new bool[32, 32];
        static HashSet<(int, int)> contacts = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        public static void ResetWorld()
        {
            Array.Clear(ignored);
            contacts.Clear();
        }

        /// <summary>One fixed step: forces, drag, moves in substeps with contacts, trigger calls, rest.</summary>
        public static void Simulate(float dt)
        {
            var bodies = new List<Rigidbody2D>();
            var circles = new List<CircleCollider2D>();
            var solids = new List<Collider2D>();
            var triggers = new List<Collider2D>();
            foreach (GameObject go in GameObject.All.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                if (body)
                {
                    bodies.Add(body);
                    circles.Add(BodyCircle(go));
                    continue;
                }
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (c && c.enabled) (c.isTrigger ? triggers : solids).Add(c);
                }
            }

            float maxSpeed = 0;
            foreach (Rigidbody2D body in bodies)
            {
                body.vel += body.pendingForce / body.mass * dt;
                body.pendingForce = Vector2.zero;
                body.vel *= 1f / (1f + dt * body.drag);
                maxSpeed = Math.Max(maxSpeed, body.vel.magnitude);
            }

            int steps = Math.Max(1, (int)Math.Ceiling(maxSpeed * dt / MaxMove));
            for (int s = 0; s < steps; s++)
            {
                Substep(bodies, circles, solids, dt / steps);
            }

            // Every step a trigger overlapping a ball tells its object; a handler may deactivate
            // objects or change layers, so each call checks again.
            foreach (Collider2D trigger in triggers)
            {
                for (int i = 0; i < bodies.Count; i++)
                {
                    if (!trigger || !trigger.enabled || !trigger.gameObject.activeInHierarchy) break;
                    if (!Takes(bodies[i], circles[i]) || Ignored(trigger, circles[i])) continue;
                    if (trigger.attachedRigidbody == bodies[i]) continue;
                    if (Distance(trigger, bodies[i].transform.position, out _, out _) < Radius(circles[i]))
                    {
                        trigger.gameObject.SendMessage("OnTriggerStay2D", circles[i]);
                    }
                }
            }

            foreach (Rigidbody2D body in bodies)
            {
                if (body.vel.magnitude < RestSpeed) body.vel = Vector2.zero;
            }
        }

        static void Substep(List<Rigidbody2D> bodies, List<CircleCollider2D> circles, List<Collider2D> solids, float dt)
        {
            foreach (Rigidbody2D body in bodies)
            {
                if (body && body.gameObject.activeInHierarchy) Move(body, body.vel * dt);
            }

            var touching = new HashSet<(int, int)>();
            for (int i = 0; i < bodies.Count; i++)
            {
                for (int j = i + 1; j < bodies.Count; j++)
                {
                    if (Takes(bodies[i], circles[i]) && Takes(bodies[j], circles[j]) && !Ignored(circles[i], circles[j]))
                    {
                        BallBall(bodies[i], circles[i], bodies[j], circles[j], touching);
                    }
                }
            }
            for (int i = 0; i < bodies.Count; i++)
            {
                foreach (Collider2D solid in solids)
                {
                    if (Takes(bodies[i], circles[i]) && solid && solid.enabled && solid.gameObject.activeInHierarchy && !Ignored(solid, circles[i]))
                    {
                        BallSolid(bodies[i], circles[i], solid, touching);
                    }
                }
            }
            contacts = touching;
        }

        /// <summary>
        /// Overlapping balls are pushed apart until they touch. Approaching balls exchange the normal parts
        /// of their velocities (equal masses); on a new contact both then get OnCollisionEnter2D, the slower
        /// first: Ball.ResolveCollision of the slower undoes the exchange and that of the faster redoes it,
        /// so one exchange is left, with the faster ball's steering last.
        /// </summary>
        static void BallBall(Rigidbody2D a, CircleCollider2D ca, Rigidbody2D b, CircleCollider2D cb, HashSet<(int, int)> touching)
        {
            Vector2 d = (Vector2)a.transform.position - (Vector2)b.transform.position;
            float dist = d.magnitude;
            float reach = Radius(ca) + Radius(cb);
            if (dist > reach + Skin) return;
            var key = Key(ca, cb);
            touching.Add(key);
            bool isNew = !contacts.Contains(key);

            Vector2 n = dist > 1e-6f ? d / dist : Vector2.right;
            if (dist < reach)
            {
                Move(a, n * ((reach - dist) / 2));
                Move(b, n * (-(reach - dist) / 2));
            }
            Vector2 va = a.vel, vb = b.vel;
            float an = Vector2.Dot(va, n), bn = Vector2.Dot(vb, n);
            if (an - bn >= 0) return;
            a.vel = va + (bn - an) * n;
            b.vel = vb + (an - bn) * n;
            if (!isNew) return;

            var toA = new Collision2D { collider = cb, relativeVelocity = va - vb };
            var toB = new Collision2D { collider = ca, relativeVelocity = vb - va };
            if (va.magnitude <= vb.magnitude)
            {
                Send(a, toA);
                Send(b, toB);
            }
            else
            {
                Send(b, toB);
                Send(a, toA);
            }
        }

        /// <summary>A ball in a static shape is pushed out and, when moving in, reflected (bounciness on the
        /// normal part); a new contact sends OnCollisionEnter2D to the ball.</summary>
        static void BallSolid(Rigidbody2D body, CircleCollider2D circle, Collider2D solid, HashSet<(int, int)> touching)
        {
            float r = Radius(circle);
            float dist = Distance(solid, body.transform.position, out _, out Vector2 n);
            if (dist > r + Skin) return;
            var key = Key(circle, solid);
            touching.Add(key);
            bool isNew = !contacts.Contains(key);

            if (dist < r) Move(body, n * (r - dist));
            Vector2 v = body.vel;
            float vn = Vector2.Dot(v, n);
            if (vn >= 0) return;
            body.vel = v - (1 + Bounciness) * vn * n;
            if (isNew) Send(body, new Collision2D { collider = solid, relativeVelocity = v });
        }

        static void Send(Rigidbody2D body, Collision2D collision)
        {
            if (body && body.gameObject.activeInHierarchy) body.gameObject.SendMessage("OnCollisionEnter2D", collision);
        }

        static void Move(Rigidbody2D body, Vector2 delta)
        {
            body.transform.position += (Vector3)delta;
        }

        /// <summary>The first enabled solid circle of a body's object: the ball's collider.</summary>
        static CircleCollider2D BodyCircle(GameObject go)
        {
            foreach (CircleCollider2D c in go.GetComponents<CircleCollider2D>())
            {
                if (c && c.enabled && !c.isTrigger) return c;
            }
            return null;
        }

        static bool Takes(Rigidbody2D body, CircleCollider2D circle)
        {
            return body && circle && circle.enabled && body.gameObject.activeInHierarchy;
        }

        static bool Ignored(Collider2D a, Collider2D b) => ignored[a.gameObject.layer, b.gameObject.layer];

        static (int, int) Key(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        static float Radius(CircleCollider2D c) => c.radius * Math.Abs(c.transform.lossyScale.x);

        static Vector2 HalfSize(BoxCollider2D box)
        {
            Vector3 scale = box.transform.lossyScale;
            return new Vector2(box.size.x * Math.Abs(scale.x), box.size.y * Math.Abs(scale.y)) / 2;
        }

        /// <summary>Signed distance from p to the collider's shape (negative inside), with the nearest point on
        /// its outline and the outward normal there.</summary>
        static float Distance(Collider2D c, Vector2 p, out Vector2 nearest, out Vector2 normal)
        {
            Vector2 centre = c.transform.position;
            if (c is CircleCollider2D circle)
            {
                Vector2 d = p - centre;
                float len = d.magnitude;
                normal = len > 1e-6f ? d / len : Vector2.right;
                nearest = centre + normal * Radius(circle);
                return len - Radius(circle);
            }
            if (!(c is BoxCollider2D box))
            {
                nearest = p;
                normal = Vector2.up;
                return float.PositiveInfinity;
            }
            Vector2 half = HalfSize(box);
            Vector2 min = centre - half, max = centre + half;
            if (p.x < min.x || p.x > max.x || p.y < min.y || p.y > max.y)
            {
                nearest = new Vector2(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y));
                Vector2 d = p - nearest;
                float len = d.magnitude;
                normal = len > 0 ? d / len : Vector2.up;
                return len;
            }
            // Inside: the nearest side.
            float left = p.x - min.x, right = max.x - p.x, down = p.y - min.y, up = max.y - p.y;
            float m = Math.Min(Math.Min(left, right), Math.Min(down, up));
            if (m == left) { normal = Vector2.left; nearest = new Vector2(min.x, p.y); }
            else if (m == right) { normal = Vector2.right; nearest = new Vector2(max.x, p.y); }
            else if (m == down) { normal = Vector2.down; nearest = new Vector2(p.x, min.y); }
            else { normal = Vector2.up; nearest = new Vector2(p.x, max.y); }
            return -m;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            return CircleCast(origin, 0, direction, distance, layerMask);
        }

        /// <summary>
        /// The first collider (triggers too) met by a circle swept from origin along direction. Colliders of
        /// inactive objects and colliders holding the origin are skipped; one already overlapping the start
        /// circle is hit at distance 0 if the cast moves into it. Normal points from the hit shape toward the
        /// circle's centre at contact; point lies on the hit shape.
        /// </summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask = -1)
        {
            var best = new RaycastHit2D();
            if (direction.sqrMagnitude < 1e-12f) return best;
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in Colliders(layerMask))
            {
                float start = Distance(c, origin, out _, out Vector2 away);
                if (start < 0) continue;
                float t;
                if (start < radius - Slop)
                {
                    if (Vector2.Dot(dir, away) >= 0) continue;
                    t = 0;
                }
                else
                {
                    float deep = Sweep(c, origin, dir, radius - Slop);
                    if (deep < 0 || deep > distance) continue;
                    t = Sweep(c, origin, dir, radius);
                    if (t < 0) t = deep;
                }
                if (best.collider != null && t >= best.distance) continue;

                Vector2 centre = origin + dir * t;
                Distance(c, centre, out Vector2 point, out Vector2 normal);
                if (radius < 1e-4f)
                {
                    // A ray: the point is where it meets the outline; the normal is read from just before it.
                    point = centre;
                    Distance(c, centre - dir * 0.001f, out _, out normal);
                }
                best = new RaycastHit2D
                {
                    point = point,
                    normal = normal,
                    distance = t,
                    collider = c,
                };
            }
            return best;
        }

        /// <summary>Every collider (triggers too) of an active object that overlaps the circle.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
        {
            var found = new List<Collider2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                if (Distance(c, point, out _, out _) < radius) found.Add(c);
            }
            return found.ToArray();
        }

        static List<Collider2D> Colliders(int layerMask)
        {
            var list = new List<Collider2D>();
            foreach (GameObject go in GameObject.All)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (c && c.enabled) list.Add(c);
                }
            }
            return list;
        }

        /// <summary>How far along the unit direction d a point from o enters the shape grown by inflate
        /// (shrunk when negative): 0 if it starts inside, -1 if it never does.</summary>
        static float Sweep(Collider2D c, Vector2 o, Vector2 d, float inflate)
        {
            Vector2 centre = c.transform.position;
            if (c is CircleCollider2D circle) return RayCircle(o, d, centre, Radius(circle) + inflate);
            if (!(c is BoxCollider2D box)) return -1;
            Vector2 half = HalfSize(box);
            if (inflate <= 0) return RayBox(o, d, centre, new Vector2(Math.Max(0, half.x + inflate), Math.Max(0, half.y + inflate)));
            // A box grown by a circle: two crossed boxes and four corner circles.
            float t = First(RayBox(o, d, centre, half + new Vector2(inflate, 0)), RayBox(o, d, centre, half + new Vector2(0, inflate)));
            for (int sx = -1; sx <= 1; sx += 2)
            {
                for (int sy = -1; sy <= 1; sy += 2)
                {
                    t = First(t, RayCircle(o, d, centre + new Vector2(sx * half.x, sy * half.y), inflate));
                }
            }
            return t;
        }

        static float First(float a, float b) => a < 0 ? b : b < 0 ? a : Math.Min(a, b);

        static float RayCircle(Vector2 o, Vector2 d, Vector2 centre, float r)
        {
            if (r <= 0) return -1;
            Vector2 m = o - centre;
            float b = Vector2.Dot(m, d);
            float c = Vector2.Dot(m, m) - r * r;
            if (c <= 0) return 0;
            if (b > 0) return -1;
            float disc = b * b - c;
            if (disc < 0) return -1;
            return -b - (float)Math.Sqrt(disc);
        }

        static float RayBox(Vector2 o, Vector2 d, Vector2 centre, Vector2 half)
        {
            float tMin = 0, tMax = float.MaxValue;
            for (int axis = 0; axis < 2; axis++)
            {
                float from = axis == 0 ? o.x - centre.x : o.y - centre.y;
                float dirPart = axis == 0 ? d.x : d.y;
                float h = axis == 0 ? half.x : half.y;
                if (Math.Abs(dirPart) < 1e-9f)
                {
                    if (Math.Abs(from) > h) return -1;
                    continue;
                }
                float t1 = (-h - from) / dirPart, t2 = (h - from) / dirPart;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return -1;
            }
            return tMin;
        }
    }
}
