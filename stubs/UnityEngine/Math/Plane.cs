// Stand-in for the Unity engine: Plane (maths written from the game's calls).
using System;

namespace UnityEngine
{
    // The points p with Dot(normal, p) + distance == 0; normal is a unit vector.
    public struct Plane
    {
        Vector3 planeNormal;
        float planeDistance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            planeNormal = inNormal.normalized;
            planeDistance = -Vector3.Dot(planeNormal, inPoint);
        }

        public Vector3 normal { get { return planeNormal; } set { planeNormal = value; } }
        public float distance { get { return planeDistance; } set { planeDistance = value; } }

        // True when the ray meets the plane in front of its origin; enter is the distance along
        // the ray (negative when the plane lies behind, 0 when the ray runs parallel to it).
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, planeNormal);
            float toPlane = -Vector3.Dot(ray.origin, planeNormal) - planeDistance;
            if (Mathf.Approximately(along, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = toPlane / along;
            return enter > 0f;
        }

        public override string ToString()
        {
            return "(normal:" + planeNormal + ", distance:" + planeDistance.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + ")";
        }
    }
}
