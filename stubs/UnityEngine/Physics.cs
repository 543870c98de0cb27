// Stand-in for the Unity engine's physics: rigidbodies move by their velocity each fixed step, and overlapping
// colliders raise OnTriggerEnter/OnTriggerExit (3D) and OnTriggerEnter2D / OnCollisionEnter2D (2D, with a contact
// normal). Shapes are spheres/circles and axis-aligned boxes; there is no gravity and no collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// This value is only stored; the physics step never interpolates.
        /// </summary>
        public RigidbodyInterpolation interpolation;

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public abstract class Collider2D : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    internal static class PhysicsWorld
    {
        static readonly HashSet<(Component, Component)> touching = new HashSet<(Component, Component)>();

        internal static void Step(float dt)
        {
            List<GameObject> live = EngineHost.LiveObjects().Where(g => g.activeInHierarchy).ToList();
            foreach (Rigidbody rb in live.Select(g => g.GetComponent<Rigidbody>()).Where(r => r != null))
            {
                rb.transform.position = rb.transform.position + rb.velocity * dt;
            }
            foreach (Rigidbody2D rb in live.Select(g => g.GetComponent<Rigidbody2D>()).Where(r => r != null))
            {
                rb.transform.position = rb.transform.position + (Vector3)(rb.velocity * dt);
            }

            List<Collider> c3 = live.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();
            List<Collider2D> c2 = live.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Component, Component)>();
            for (int i = 0; i < c3.Count; i++)
            {
                for (int j = i + 1; j < c3.Count; j++)
                {
                    // Here a pair needs only one trigger, and neither object needs a Rigidbody.
                    // Unity raises trigger messages only when at least one of the two objects has
                    // a Rigidbody.
                    if (c3[i].gameObject != c3[j].gameObject && (c3[i].isTrigger || c3[j].isTrigger) && Overlap(c3[i], c3[j]))
                    {
                        now.Add((c3[i], c3[j]));
                    }
                }
            }
            for (int i = 0; i < c2.Count; i++)
            {
                for (int j = i + 1; j < c2.Count; j++)
                {
                    // 2D pairs likewise need no Rigidbody2D here, unlike Unity.
                    if (c2[i].gameObject != c2[j].gameObject && Overlap2D(c2[i], c2[j])) now.Add((c2[i], c2[j]));
                }
            }

            // Only entry and exit are reported. There is no per-step OnTriggerStay or
            // OnCollisionStay as in Unity.
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Enter(pair.Item1, pair.Item2);
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
            {
                // Only 3D pairs get an exit message. 2D pairs send neither OnTriggerExit2D nor
                // OnCollisionExit2D, both of which Unity sends.
                if (pair.Item1 is Collider && pair.Item1 != null && pair.Item2 != null)
                {
                    EngineHost.SendToObject(pair.Item1.gameObject, "OnTriggerExit", pair.Item2);
                    EngineHost.SendToObject(pair.Item2.gameObject, "OnTriggerExit", pair.Item1);
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Enter(Component a, Component b)
        {
            if (a is Collider)
            {
                EngineHost.SendToObject(a.gameObject, "OnTriggerEnter", b);
                EngineHost.SendToObject(b.gameObject, "OnTriggerEnter", a);
                return;
            }
            var a2 = (Collider2D)a;
            var b2 = (Collider2D)b;
            if (a2.isTrigger || b2.isTrigger)
            {
                EngineHost.SendToObject(a.gameObject, "OnTriggerEnter2D", b2);
                EngineHost.SendToObject(b.gameObject, "OnTriggerEnter2D", a2);
                return;
            }
            Vector2 n = Normal2D(a2, b2);
            Vector2 point = (Center2D(a2) + Center2D(b2)) * 0.5f;
            EngineHost.SendToObject(a.gameObject, "OnCollisionEnter2D",
                new Collision2D { collider = b2, contacts = new[] { new ContactPoint2D { point = point, normal = n } } });
            EngineHost.SendToObject(b.gameObject, "OnCollisionEnter2D",
                new Collision2D { collider = a2, contacts = new[] { new ContactPoint2D { point = point, normal = n * -1f } } });
        }

        static float MaxScale(Transform t)
        {
            Vector3 s = t.lossyScale;
            return System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z)));
        }

        /// <summary>Two spheres by centre distance; otherwise axis-aligned half extents (a sphere as a cube).</summary>
        static bool Overlap(Collider a, Collider b)
        {
            Vector3 ca = a.transform.TransformPoint(a.center), cb = b.transform.TransformPoint(b.center);
            var sa = a as SphereCollider;
            var sb = b as SphereCollider;
            if (sa != null && sb != null)
            {
                return Vector3.Distance(ca, cb) <= sa.radius * MaxScale(a.transform) + sb.radius * MaxScale(b.transform);
            }
            Vector3 ha = HalfExtents(a), hb = HalfExtents(b);
            return System.Math.Abs(ca.x - cb.x) <= ha.x + hb.x && System.Math.Abs(ca.y - cb.y) <= ha.y + hb.y
                && System.Math.Abs(ca.z - cb.z) <= ha.z + hb.z;
        }

        static Vector3 HalfExtents(Collider c)
        {
            var s = c as SphereCollider;
            if (s != null) return Vector3.one * (s.radius * MaxScale(c.transform));
            // The box ignores the transform's rotation, so a rotated box keeps axis-aligned
            // extents. Unity's box colliders turn with their object.
            return Vector3.Scale(((BoxCollider)c).size, c.transform.lossyScale) * 0.5f;
        }

        /// <summary>
        /// This uses the transform position alone. Unity also adds the collider's offset.
        /// </summary>
        static Vector3 Center2D(Collider2D c) { return c.transform.position; }

        /// <summary>From b towards a: between circles along their centres, else along the axis of least overlap.</summary>
        static Vector2 Normal2D(Collider2D a, Collider2D b)
        {
            Vector2 d = Center2D(a) - Center2D(b);
            if (a is CircleCollider2D && b is CircleCollider2D) return d.normalized;
            Vector2 h = HalfExtents2D(a) + HalfExtents2D(b);
            float overlapX = h.x - System.Math.Abs(d.x), overlapY = h.y - System.Math.Abs(d.y);
            return overlapX < overlapY ? new Vector2(System.Math.Sign(d.x), 0) : new Vector2(0, System.Math.Sign(d.y));
        }

        static bool Overlap2D(Collider2D a, Collider2D b)
        {
            Vector3 ca = Center2D(a), cb = Center2D(b);
            var ra = a as CircleCollider2D;
            var rb = b as CircleCollider2D;
            if (ra != null && rb != null)
            {
                return ((Vector2)(ca - cb)).magnitude <= ra.radius * MaxScale(a.transform) + rb.radius * MaxScale(b.transform);
            }
            Vector2 ha = HalfExtents2D(a), hb = HalfExtents2D(b);
            return System.Math.Abs(ca.x - cb.x) <= ha.x + hb.x && System.Math.Abs(ca.y - cb.y) <= ha.y + hb.y;
        }

        static Vector2 HalfExtents2D(Collider2D c)
        {
            var r = c as CircleCollider2D;
            if (r != null) return Vector2.one * (r.radius * MaxScale(c.transform));
            Vector2 s = ((BoxCollider2D)c).size;
            return new Vector2(s.x * c.transform.lossyScale.x, s.y * c.transform.lossyScale.y) * 0.5f;
        }
    }
}
