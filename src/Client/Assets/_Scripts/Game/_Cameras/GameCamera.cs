using UnityEngine;

/// <summary>The gameplay camera: its container follows and turns around the target ball.</summary>
public class GameCamera : MonoBehaviour
{
    public GameObject TargetPlayer { get; private set; }
    public CameraFollow CameraPosition { get; private set; }
    public CameraRotator CameraRotator { get; private set; }

    public void InitializeGameplayCamera(GameObject target)
    {
        TargetPlayer = target;
        // from its place behind and above the container (at the ball), the camera looks down at the ball, as the scene set it
        transform.localRotation = Quaternion.LookRotation(-transform.localPosition);

        GameObject container = transform.parent != null ? transform.parent.gameObject : gameObject;

        CameraPosition = container.GetComponent<CameraFollow>();
        if (CameraPosition == null)
        {
            CameraPosition = container.AddComponent<CameraFollow>();
        }
        CameraPosition.Target = target.transform;
        CameraPosition.CanMove = true;
        CameraPosition.SnapInstantly = true;

        CameraRotator = container.GetComponent<CameraRotator>();
        if (CameraRotator == null)
        {
            CameraRotator = container.AddComponent<CameraRotator>();
        }
        CameraRotator.Target = target.transform;
    }
}
