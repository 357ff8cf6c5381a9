// Stand-in for the Unity engine: Bounds (maths written from the game's calls).
using System;

namespace UnityEngine
{
    // Axis-aligned box: center plus half-size (extents).
    public struct Bounds : IEquatable<Bounds>
    {
        Vector3 boxCenter;
        Vector3 boxExtents;

        public Bounds(Vector3 center, Vector3 size)
        {
            boxCenter = center;
            boxExtents = size * 0.5f;
        }

        public Vector3 center { get { return boxCenter; } set { boxCenter = value; } }
        public Vector3 extents { get { return boxExtents; } set { boxExtents = value; } }
        public Vector3 size { get { return boxExtents * 2f; } set { boxExtents = value * 0.5f; } }
        public Vector3 min { get { return boxCenter - boxExtents; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return boxCenter + boxExtents; } set { SetMinMax(min, value); } }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            boxExtents = (max - min) * 0.5f;
            boxCenter = min + boxExtents;
        }

        // Inclusive of the faces.
        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x
                && point.y >= lo.y && point.y <= hi.y
                && point.z >= lo.z && point.z <= hi.z;
        }

        public bool Intersects(Bounds bounds)
        {
            Vector3 lo = min, hi = max, otherLo = bounds.min, otherHi = bounds.max;
            return lo.x <= otherHi.x && hi.x >= otherLo.x
                && lo.y <= otherHi.y && hi.y >= otherLo.y
                && lo.z <= otherHi.z && hi.z >= otherLo.z;
        }

        // The point itself when inside, else the nearest point of the box.
        public Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return new Vector3(
                Mathf.Clamp(point.x, lo.x, hi.x),
                Mathf.Clamp(point.y, lo.y, hi.y),
                Mathf.Clamp(point.z, lo.z, hi.z));
        }

        // Slab test. distance is where the ray enters the box (negative when it starts inside).
        public static bool operator ==(Bounds a, Bounds b) { return a.boxCenter == b.boxCenter && a.boxExtents == b.boxExtents; }
        public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }

        public bool Equals(Bounds other) { return boxCenter.Equals(other.boxCenter) && boxExtents.Equals(other.boxExtents); }
        public override bool Equals(object other) { return other is Bounds b && Equals(b); }
        public override int GetHashCode() { return boxCenter.GetHashCode() ^ (boxExtents.GetHashCode() << 2); }

        public override string ToString() { return "Center: " + boxCenter + ", Extents: " + boxExtents; }
    }
}
