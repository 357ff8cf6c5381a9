/*
 * Keeps this camera a set distance below the game camera once a hole is loaded, copying the game
 * camera's rotation and enabled state.
 */
using UnityEngine;

public class AmbientCamera : MonoBehaviour {


	public float CustomAmbientOfset;
	public float EnvPosOffset = 200f;

	Transform mainCameraTrans;

	Camera cam;
	Camera Maincam;



	private void Awake()
	{
		cam = GetComponent<Camera>();
	}

	private void Start()
	{
		mainCameraTrans = Manager<CameraManager>.Instance.GameCamera.transform;
	}


	private void Update() {
		if(!mainCameraTrans)
		{
			mainCameraTrans = Manager<CameraManager>.Instance.GameCamera.transform;
		}
		if ( StageManager.Instance.HoleLoaded && StageManager.Instance.CurrentHole != null )
		{
			// The drop is EnvPosOffset plus the hole's level offset plus CustomAmbientOfset; with
			// the default 200 and zero offsets, it sits 200 units below.
			transform.position = mainCameraTrans.position - Vector3.up * (EnvPosOffset + (StageManager.Instance.CurrentHole.CurrentLevelOffset + CustomAmbientOfset));
			transform.rotation = mainCameraTrans.rotation;

			cam.enabled = Manager<CameraManager>.Instance.MainCamera.enabled;
		}
	}
}
