/*
 * Switches a 3D camera, a menu object and a boxes root between menu, playing and open-box states.
 * Start records the camera's field of view, which the menu state restores and the open-box state
 * scales.
 */
using UnityEngine;

public class Elements3D : MonoBehaviour
{
	[SerializeField] GameObject Menu;
	[SerializeField] GameObject BoxesRoot;
	[SerializeField] GameObject OpenBoxes3DElementsPrefab;
	public Camera Cam;

	[HideInInspector] public OpenBoxes3DElements Boxes3DElements;

	float fovDefault;
	float openBoxFovCoeff;

	void Start()
	{
		fovDefault = Cam.fieldOfView;
	}

	public void OnGameMenuEnter()
	{
		Menu.SetActive(true);
		BoxesRoot.SetActive(false);
		Manager<UICamera3DManager>.Instance.OnMain();
		Cam.gameObject.SetActive(true);
		Cam.fieldOfView = fovDefault;
	}

	public void OnMenuExit()
	{
		Cam.gameObject.SetActive(false);
	}

	public void OnPlayingEnter()
	{
		Cam.gameObject.SetActive(false);
		Menu.SetActive(false);
		BoxesRoot.SetActive(false);
	}

	public void OnOpenBoxEnter()
	{
		Cam.gameObject.SetActive(true);
		float minAspect = 0.56f;
		// Below an aspect of 0.56 the view is widened in proportion: aspect 0.5 gives 0.56 / 0.5 =
		// 1.12, so a 60 degree field becomes 67.2.
		openBoxFovCoeff = Cam.aspect < minAspect ? minAspect / Cam.aspect : 1f;
		Cam.fieldOfView = fovDefault * openBoxFovCoeff;

		Menu.SetActive(false);
		BoxesRoot.SetActive(true);

		if(BoxesRoot.transform.childCount == 0)
			Boxes3DElements = Instantiate(OpenBoxes3DElementsPrefab, BoxesRoot.transform).GetComponent<OpenBoxes3DElements>();
	}

}
