using UnityEngine;

/// <summary>
/// Rotates the object towards the camera that's render the scene
/// </summary>
public class BillboardObject : MonoBehaviour 
{
	private Transform cam;

	private void Update()
	{
		// The camera is looked up lazily and retried each frame until one is found.
		if(cam == null)
			cam = Manager<CameraManager>.Instance.MainCamera.transform;

		if(cam == null)
			return;

		// -Vector3.back is forward, so the object faces along the camera's forward with the
		// camera's up, parallel to the view plane.
		Vector3 lookTarget = this.transform.position + cam.rotation * -Vector3.back;
		Vector3 upVector		 = cam.rotation * Vector3.up;
		this.transform.LookAt(lookTarget, upVector);
	}
}
