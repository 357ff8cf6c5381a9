// Stand-in for the Unity engine: Rect (maths written from the game's calls).
using System;
using System.Globalization;

namespace UnityEngine
{
    // Axis-aligned 2D rectangle from (x, y) with width and height.
    public struct Rect : IEquatable<Rect>
    {
        float xPos;
        float yPos;
        float w;
        float h;

        public Rect(float x, float y, float width, float height)
        {
            xPos = x;
            yPos = y;
            w = width;
            h = height;
        }

        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

        public float x { get { return xPos; } set { xPos = value; } }
        public float y { get { return yPos; } set { yPos = value; } }
        public float width { get { return w; } set { w = value; } }
        public float height { get { return h; } set { h = value; } }

        public Vector2 position { get { return new Vector2(xPos, yPos); } set { xPos = value.x; yPos = value.y; } }
        public Vector2 size { get { return new Vector2(w, h); } set { w = value.x; h = value.y; } }
        public Vector2 center { get { return new Vector2(xPos + w / 2f, yPos + h / 2f); } }

        public float xMin { get { return Math.Min(xPos, xPos + w); } }
        public float xMax { get { return Math.Max(xPos, xPos + w); } }
        public float yMin { get { return Math.Min(yPos, yPos + h); } }
        public float yMax { get { return Math.Max(yPos, yPos + h); } }

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public static bool operator ==(Rect a, Rect b) { return a.Equals(b); }
        public static bool operator !=(Rect a, Rect b) { return !a.Equals(b); }

        public bool Equals(Rect other) { return xPos.Equals(other.xPos) && yPos.Equals(other.yPos) && w.Equals(other.w) && h.Equals(other.h); }
        public override bool Equals(object other) { return other is Rect r && Equals(r); }
        public override int GetHashCode() { return xPos.GetHashCode() ^ (w.GetHashCode() << 2) ^ (yPos.GetHashCode() >> 2) ^ (h.GetHashCode() >> 1); }

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(x:" + xPos.ToString("F2", c) + ", y:" + yPos.ToString("F2", c) + ", width:" + w.ToString("F2", c) + ", height:" + h.ToString("F2", c) + ")";
        }
    }
}
