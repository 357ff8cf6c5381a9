/*
 * Renders shadow casters from an orthographic camera and projects the result onto receivers. Awake
 * limits the camera to the caster layers on a white background, and makes the projector skip every
 * layer except receivers, plus the casters. Each LateUpdate finds a directional light, then either
 * lines up with it behind receiverPosition or applies a fixed local pose. It then sets the global
 * shadow colour from strength.
 */
using UnityEngine;

[RequireComponent (typeof (Camera))]
[RequireComponent (typeof (Projector))]
public class ShadowMapCamera : MonoBehaviour {
	
	public LayerMask casters;
	public LayerMask receivers;
	public Light dirLight;
	public Shader shadow;
	[Range(0,1)]
	public float strength = .5f;
	public float extraSpace = 1f;
	
	public Vector3 ProjecotrfixedRotation = new Vector3(128.714f, 136.833f, 0f);
	public Vector3 ProjecotrFixedPosition = new Vector3(1.711489f, 2.871134f, -1.824684f);
	
	protected Camera cam;
	protected Projector projector;
	protected int frameCount;
	protected Renderer[] castersList;
	public Transform receiverPosition;
	
	public bool UseLigtPosition;
	private void Awake () {
		
		if(StageManager.Instance)
		{
			StageManager.Instance.AllHolesLoaded += allHoleLoaded;
		}
		
		cam = gameObject.GetComponent<Camera>();
		cam.cullingMask = casters;
		cam.clearFlags = CameraClearFlags.SolidColor;
		cam.backgroundColor = Color.white;
		cam.orthographic = true;
		projector = gameObject.GetComponent<Projector>();
		// The inverted receiver mask skips all non-receivers; adding casters keeps objects that
		// are both from receiving their own shadow.
		projector.ignoreLayers = ~receivers | casters;
		projector.orthographic = true;
		frameCount = 0;
	}
	private void OnEnable () {
		cam.SetReplacementShader (shadow, "RenderType");
	}

	/// <summary>
	/// After a successful load, takes the environment's main light when one exists.
	/// </summary>
	public void allHoleLoaded(bool success) {
		if(!success) {
			return;
		}

		if(EnvData.CurrentEnvData) {
			dirLight = EnvData.CurrentEnvData.MainLight;
		}
	}
	private void LateUpdate () {
		if (GameManager.Instance == null)
			return;
		if (GameManager.Instance.ThePlayer.CurrentHole == null)
			return;
		// Falls back to the current hole's light when none is set.
		if (dirLight == null) { dirLight = GameManager.Instance.ThePlayer.CurrentHole.DirLight; }
		if (dirLight == null)
			return;
		
		var sun = dirLight.transform;
		if(UseLigtPosition) {
			transform.rotation = sun.rotation;
			// Backs off extraSpace along the light's forward vector from the receiver.
			transform.position = receiverPosition.position - transform.forward*extraSpace;
		}
		else {
			transform.localEulerAngles = ProjecotrfixedRotation;
			transform.localPosition = ProjecotrFixedPosition;
		}
		
		// Shadow colour darkens as strength rises: 0.5 gives mid grey, 1 gives black.
		Shader.SetGlobalColor ("_ShadowColor", Color.white * (1 - strength));
	}
}
