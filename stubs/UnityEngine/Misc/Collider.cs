// Stand-in for the Unity engine: UnityEngine.Collider, BoxCollider, SphereCollider (the shapes that
// Physics.Raycast tests), and the 2D parts: Collider2D, BoxCollider2D, Rigidbody2D, RigidbodyConstraints2D,
// Collision2D. There is no physics simulation: 2D bodies keep their settings and only trigger contacts
// are reported (Triggers2D: box overlaps once a frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // Distance along the ray to the shape, or false when the ray misses it.
        internal virtual bool Intersect(Ray ray, out float distance) { distance = 0f; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        // The ray is taken into the box's own space, where the box is axis-aligned.
        internal override bool Intersect(Ray ray, out float distance)
        {
            distance = 0f;
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin);
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, min = { lo.x, lo.y, lo.z }, max = { hi.x, hi.y, hi.z };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = os[i], di = ds[i];
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < min[i] || oi > max[i]) return false;
                    continue;
                }
                float a = (min[i] - oi) / di, b = (max[i] - oi) / di;
                if (a > b) { float s = a; a = b; b = s; }
                near = Math.Max(near, a);
                far = Math.Min(far, b);
                if (near > far) return false;
            }
            if (far < 0f) return false;
            distance = Math.Max(near, 0f);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool Intersect(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 m = ray.origin - transform.TransformPoint(center);
            float b = Vector3.Dot(m, ray.direction), c = Vector3.Dot(m, m) - r * r;
            if (c > 0f && b > 0f) return false;
            float disc = b * b - c;
            if (disc < 0f) return false;
            distance = Math.Max(-b - (float)Math.Sqrt(disc), 0f);
            return true;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        // The shape's world rectangle (rotation ignored), or false for a shape without one.
        internal virtual bool Bounds(out Vector2 min, out Vector2 max) { min = max = Vector2.zero; return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
        public Vector2 offset { get; set; }

        internal override bool Bounds(out Vector2 min, out Vector2 max)
        {
            Vector2 centre = transform.TransformPoint(offset);
            Vector3 s = transform.lossyScale;
            Vector2 half = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) * 0.5f;
            min = centre - half;
            max = centre + half;
            return true;
        }
    }

    // Stand-in for the 2D physics step's trigger contacts (OnTriggerEnter2D/OnTriggerExit2D), by box overlap.
    internal static class Triggers2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // Once a frame: each pair of active 2D colliders, one a trigger, whose boxes overlap; both objects'
        // scripts hear when an overlap starts or ends.
        internal static void Step(IEnumerable<Object> live)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (Object c in live) colliders.Add((Collider2D)c);
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    if (!a.Bounds(out Vector2 amin, out Vector2 amax) || !b.Bounds(out Vector2 bmin, out Vector2 bmax)) continue;
                    if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y) continue;
                    now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            foreach (var (a, b) in now) if (!touching.Contains((a, b))) { Send(a, "OnTriggerEnter2D", b); Send(b, "OnTriggerEnter2D", a); }
            foreach (var (a, b) in touching) if (!now.Contains((a, b))) { Send(a, "OnTriggerExit2D", b); Send(b, "OnTriggerExit2D", a); }
            touching = now;
        }

        internal static void Clear() { touching.Clear(); }

        static void Send(Collider2D to, string message, Collider2D other)
        {
            if (to.destroyed || to.gameObject == null) return;
            foreach (Component c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && Messages.Has(mb, message)) Messages.Send(mb, message, other);
        }
    }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints { get; set; }
        public bool isKinematic { get; set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }
}
