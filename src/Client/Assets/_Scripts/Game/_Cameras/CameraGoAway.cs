/*
 * Each physics step, this moves the main camera in or out along its local direction depending on
 * how high the ball is above whatever lies below it. It casts a ray straight down from the ball.
 * If the ball is more than the minimum distance above the surface, the camera is pushed outward,
 * with the length of its local position capped at 5. Otherwise the camera heads back to
 * OriginalMainCameraLocalPosition, which CameraManager.Initialize fills in, and it moves further
 * out along that vector while a shot is being dragged. The step is skipped while the ball is in
 * the hole or the camera is in the Aereal state. The camera then eases toward the target.
 */
using UnityEngine;

public class CameraGoAway : MonoBehaviour
{
    public Vector3 OriginalMainCameraLocalPosition;

    private GolfPlayer golfPlayer;
    private CameraManager cameraManager;

    private Vector3 cameraTargetLocalPosition;

    [SerializeField] private float maxAdditiveDistanceFromBall = 1f;
    [SerializeField] private float minRaycastDistanceThreshold = 1f;
    [SerializeField] private float maxRaycastDistanceThreshold = 5f;
    [SerializeField] private float lerpSpeed = 7f;

    private void Start()
    {
        golfPlayer = GameManager.Instance.ThePlayer;
        cameraManager = Manager<CameraManager>.Instance;
    }

    private void FixedUpdate()
    {
        if (golfPlayer.IsInHole || Manager<CameraManager>.Instance.GetGameCameraState() == CameraManager.GameplaycameraState.Aereal)
        {
            return;
        }

        var position = golfPlayer.BallRigidbody.transform.position;
        var ray = new Ray(position, Vector3.down);
        RaycastHit hit;
        var cam = cameraManager.MainCamera;

        if (Physics.Raycast(ray, out hit))
        {
            if (hit.distance > minRaycastDistanceThreshold)
            {
                // The distance is mapped to a 0..1 weight. With min 1 and max 5, a ball 3 units up
                // gives t = 0.5. Anything 5 or more gives 1.
                var t = Mathf.InverseLerp(minRaycastDistanceThreshold, maxRaycastDistanceThreshold,
                    Mathf.Clamp(
                        hit.distance,
                        minRaycastDistanceThreshold,
                        maxRaycastDistanceThreshold));
                t = Mathf.Clamp01(t);

                // The push is added to the camera's current local position, not the stored one. So
                // while the ball stays high, each step pushes further out until the length cap of
                // 5 stops it. With t 0.5 and a maximum of 1, each step adds 0.5 units along the
                // camera's direction.
                var adds =
                    cam.transform.localPosition.normalized *
                    maxAdditiveDistanceFromBall * t;
                cameraTargetLocalPosition = cam.transform.localPosition + adds;
                // Clamp cam position
                cameraTargetLocalPosition = Vector3.ClampMagnitude(cameraTargetLocalPosition, 5f);
            }
            else
            {
                if (Manager<InputsManager>.Instance.InputBall.IsDragging)
                {
                    // The push scales with shot power. With a maximum of 1 and power 1, the offset
                    // is 0.2 times the original vector, so the target is 1.2 times the original.
                    var offset = OriginalMainCameraLocalPosition * maxAdditiveDistanceFromBall * 0.2f * Manager<InputsManager>.Instance.InputBall.CurrentShootPower;
                    cameraTargetLocalPosition = OriginalMainCameraLocalPosition + offset;
                }
                else
                {
                    cameraTargetLocalPosition = OriginalMainCameraLocalPosition;
                }
            }
        }
        else
        {
            cameraTargetLocalPosition = OriginalMainCameraLocalPosition;
        }

        // The blend factor is lerpSpeed times the fixed step. With 7 and 0.02 that is 0.14, so
        // each step closes 14% of the remaining gap.
        if (cam.transform.localPosition != cameraTargetLocalPosition)
        {
            cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, cameraTargetLocalPosition,
                lerpSpeed * Time.fixedDeltaTime);
        }
        else
        {
            cam.transform.localPosition = cameraTargetLocalPosition;
        }
    }
}
