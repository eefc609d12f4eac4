// Stand-in for the Unity engine's Bounds (UnityEngine): axis-aligned box (center, extents) with
// min/max and ray intersection.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds : IEquatable<Bounds>
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 extents { get { return m_Extents; } }
        public Vector3 min { get { return m_Center - m_Extents; } }
        public Vector3 max { get { return m_Center + m_Extents; } }

        // distance: along the ray to the entry point (0 when the origin is inside the box).
        public bool IntersectRay(Ray ray, out float distance)
        {
            Vector3 o = ray.origin, d = ray.direction, mn = min, mx = max;
            double tMin = double.NegativeInfinity, tMax = double.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                double oi = o[i], di = d[i], lo = mn[i], hi = mx[i];
                if (Math.Abs(di) < 1e-12)
                {
                    if (oi < lo || oi > hi)
                    {
                        distance = 0f;
                        return false;
                    }
                }
                else
                {
                    double t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                    if (t1 > t2)
                    {
                        double tmp = t1;
                        t1 = t2;
                        t2 = tmp;
                    }
                    if (t1 > tMin) tMin = t1;
                    if (t2 < tMax) tMax = t2;
                }
            }
            if (tMax < Math.Max(tMin, 0.0))
            {
                distance = 0f;
                return false;
            }
            distance = (float)Math.Max(tMin, 0.0);
            return true;
        }

        public bool Equals(Bounds other) { return m_Center.Equals(other.m_Center) && m_Extents.Equals(other.m_Extents); }
        public override bool Equals(object other) { return other is Bounds b && Equals(b); }
        public override int GetHashCode() { return m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2); }

        public override string ToString()
        {
            return "Center: " + m_Center.ToString() + ", Extents: " + m_Extents.ToString();
        }
    }
}
