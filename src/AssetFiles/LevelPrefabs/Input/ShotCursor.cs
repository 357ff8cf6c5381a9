using UnityEngine;

/// <summary>The aiming arrow under the ball: it points where the drag sends the ball and grows with the power.</summary>
public class ShotCursor : MonoBehaviour
{
    [SerializeField] private Transform arrow;

    private float hideAt = -1f;

    private void Awake()
    {
        arrow.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (hideAt >= 0f && Time.time >= hideAt)
        {
            hideAt = -1f;
            arrow.gameObject.SetActive(false);
        }
    }

    public void OnStartDrag()
    {
        hideAt = -1f;
        arrow.localScale = new Vector3(1f, 1f, 0f);
        arrow.gameObject.SetActive(true);
    }

    public void UpdateSling(Vector3 touchPosition, Vector2 ballScreenPosition, float distance, float maxDistance, float power)
    {
        Vector2 drag = ballScreenPosition - (Vector2)touchPosition;
        float cameraYaw = Manager<CameraManager>.Instance.MainCamera.transform.eulerAngles.y;
        float screenAngle = Mathf.Atan2(drag.x, drag.y) * Mathf.Rad2Deg;

        arrow.rotation = Quaternion.Euler(0f, cameraYaw + screenAngle, 0f);
        arrow.localScale = new Vector3(1f, 1f, Mathf.Clamp01(distance / maxDistance));
    }

    public void OnShoot(float delay)
    {
        hideAt = Time.time + delay;
    }
}
