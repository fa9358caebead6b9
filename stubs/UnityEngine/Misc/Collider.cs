// Stand-in for the Unity engine: UnityEngine.Collider, BoxCollider, SphereCollider (the shapes that
// Physics.Raycast tests), and the 2D parts: Collider2D, Rigidbody2D, RigidbodyConstraints2D, Collision2D.
// There is no physics simulation: 2D bodies keep their settings and no contacts are reported.
using System;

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

    public class Collider2D : Behaviour { }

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
