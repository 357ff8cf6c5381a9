/*
 * Keeps this object at the target's position plus a fixed offset while CanMove is set. FixedUpdate
 * eases toward that point, or jumps there once when SnapInstantly is set and then clears the flag.
 * Update also places it exactly every frame while camSnapped is true.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	public Transform Target;
	public bool CanMove;
    public bool SnapInstantly;
    public bool camSnapped;
	public float CamSpeed = 6;

	[SerializeField]
	float OffsetX;
	[SerializeField]
	float OffsetY;
	[SerializeField]
	float OffsetZ;
    Vector3 originalPosition;

    void Update()
    {
        if (Target == null)
        {
            return;
        }

        if (!CanMove)
        {
            return;
        }

        if (camSnapped)
        {
            float x = OffsetX + Target.position.x;
            float y = OffsetY + Target.position.y;
            float z = OffsetZ + Target.position.z;
            Vector3 newCamPos = new Vector3(x, y, z);
            transform.position = newCamPos;
        }
    }

    void FixedUpdate()
    {


        if (Target == null)
        {
            return;
        }

        if (!CanMove)
        {
            return;
        }

        float x = OffsetX + Target.position.x;
        float y = OffsetY + Target.position.y;
        float z = OffsetZ + Target.position.z;
        Vector3 newCamPos = new Vector3(x, y, z);

        if (SnapInstantly)
        {
            transform.position = newCamPos;
            SnapInstantly = false;
            return;
        }
        // The factor is CamSpeed/60 per fixed step; with CamSpeed 6, each step covers 10% of the
        // remaining gap.
        transform.position = Vector3.Lerp(transform.position, newCamPos, 1.0f / 60.0f * CamSpeed);
    }

}
