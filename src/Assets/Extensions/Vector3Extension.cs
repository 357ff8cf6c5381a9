using UnityEngine;

public static class Vector3Extension
{
	/// <summary>The point of segment a-b nearest to this point; r is how far along the segment it lies (0 at a, 1 at b).</summary>
	public static Vector3 GetSpPoint(this Vector3 point, Vector3 a, Vector3 b, out float r)
	{
		Vector3 ab = b - a;
		float sqrLength = ab.sqrMagnitude;
		r = sqrLength > 0f ? Mathf.Clamp01(Vector3.Dot(point - a, ab) / sqrLength) : 0f;
		return a + ab * r;
	}
}
