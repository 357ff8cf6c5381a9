using UnityEngine;

public class CameraDeadZone : MonoBehaviour
{
	public float Radius;
	
    // Checks if a position is inside this dead zone area
    public bool IsInArea(Vector3 position)
    {
        // The boundary is inclusive, and the distance is full 3D, so height counts.
        return Vector3.Distance(this.transform.position, position) <= this.Radius;
    }
}
