// Stand-in for the Unity engine: Ray (maths written from the game's calls).
using System;

namespace UnityEngine
{
    // Half-line from origin along a unit direction.
    public struct Ray
    {
        Vector3 rayOrigin;
        Vector3 rayDirection;

        public Ray(Vector3 origin, Vector3 direction)
        {
            rayOrigin = origin;
            rayDirection = direction.normalized;
        }

        public Vector3 origin { get { return rayOrigin; } set { rayOrigin = value; } }
        public Vector3 direction { get { return rayDirection; } set { rayDirection = value.normalized; } }

        public Vector3 GetPoint(float distance) { return rayOrigin + rayDirection * distance; }

        public override string ToString() { return "Origin: " + rayOrigin + ", Dir: " + rayDirection; }
    }
}
