// Stand-in for the Unity engine: colliders, the shapes Physics queries answer from. A box is taken
// as axis-aligned in world space (rotation ignored), a sphere is scaled by the largest axis.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        // Where the ray origin + t*dir (dir normalized) first enters this shape grown by radius;
        // NaN when it misses or starts inside.
        internal virtual float Enter(Vector3 origin, Vector3 dir, float radius) => float.NaN;

        // Distance from the point to the shape (0 inside).
        internal virtual float DistanceTo(Vector3 p) => float.PositiveInfinity;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        void Bounds(out Vector3 c, out Vector3 half)
        {
            Vector3 s = transform.lossyScale;
            c = transform.TransformPoint(center);
            half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2f;
        }

        internal override float DistanceTo(Vector3 p)
        {
            Bounds(out Vector3 c, out Vector3 h);
            Vector3 d = new Vector3(Math.Max(Math.Abs(p.x - c.x) - h.x, 0), Math.Max(Math.Abs(p.y - c.y) - h.y, 0), Math.Max(Math.Abs(p.z - c.z) - h.z, 0));
            return d.magnitude;
        }

        internal override float Enter(Vector3 o, Vector3 dir, float radius)
        {
            Bounds(out Vector3 c, out Vector3 h);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x - c.x : i == 1 ? o.y - c.y : o.z - c.z;
                float di = i == 0 ? dir.x : i == 1 ? dir.y : dir.z;
                float hi = (i == 0 ? h.x : i == 1 ? h.y : h.z) + radius;
                if (Math.Abs(di) < 1e-9f)
                {
                    if (Math.Abs(oi) > hi) return float.NaN;
                    continue;
                }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmin <= tmax && tmin >= 0 ? tmin : float.NaN;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }

        internal override float DistanceTo(Vector3 p) => Math.Max(Vector3.Distance(p, transform.TransformPoint(center)) - WorldRadius, 0);

        internal override float Enter(Vector3 o, Vector3 dir, float r)
        {
            Vector3 m = o - transform.TransformPoint(center);
            float rr = WorldRadius + r;
            float b = Vector3.Dot(m, dir), c = m.sqrMagnitude - rr * rr;
            if (c <= 0) return float.NaN;
            float disc = b * b - c;
            if (b > 0 || disc < 0) return float.NaN;
            return -b - (float)Math.Sqrt(disc);
        }
    }
}
