using UnityEngine;

/// <summary>
/// The main camera's clip planes through a match (near the ball while aiming, far while the ball flies, the
/// whole hole from the air) and the sun's direction the server gives for the match.
/// </summary>
public class CameraPlanesManager : MonoBehaviour
{
    public static CameraPlanesManager Instance { get; private set; }

    public float AimingFarPlane = 150f;
    public float ShotFarPlane = 400f;
    public float AerealFarPlane = 800f;

    public Vector3 LightDirection { get; private set; }

    private float defaultFarPlane = -1f;
    private bool hasLightDirection;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if (StageManager.Instance != null)
        {
            StageManager.Instance.AllHolesLoaded += OnAllHolesLoaded;
        }
    }

    private void OnDestroy()
    {
        if (StageManager.Instance != null)
        {
            StageManager.Instance.AllHolesLoaded -= OnAllHolesLoaded;
        }
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void OnLightDirection(Vector3 direction)
    {
        LightDirection = direction;
        hasLightDirection = direction != Vector3.zero;
        ApplyLightDirection();
    }

    public void OnGameStarted()
    {
        SetFarPlane(AimingFarPlane);
    }

    public void OnShotTaken()
    {
        SetFarPlane(ShotFarPlane);
    }

    public void OnShotTakenLuckyShot()
    {
        SetFarPlane(ShotFarPlane);
    }

    public void OnStopMoving()
    {
        SetFarPlane(AimingFarPlane);
    }

    public void OnHoleCompleted()
    {
        SetFarPlane(AerealFarPlane);
    }

    public void OnGameEnded()
    {
        if (defaultFarPlane > 0f)
        {
            SetFarPlane(defaultFarPlane);
        }
    }

    private void OnAllHolesLoaded(bool success)
    {
        if (success)
        {
            ApplyLightDirection();
            SetFarPlane(AimingFarPlane);
        }
    }

    private void ApplyLightDirection()
    {
        if (hasLightDirection && EnvData.CurrentEnvData != null)
        {
            EnvData.CurrentEnvData.MainLight.transform.rotation = Quaternion.LookRotation(LightDirection);
        }
    }

    private void SetFarPlane(float farPlane)
    {
        Camera camera = Manager<CameraManager>.Instance != null ? Manager<CameraManager>.Instance.MainCamera : Camera.main;
        if (camera == null)
        {
            return;
        }
        if (defaultFarPlane < 0f)
        {
            defaultFarPlane = camera.farClipPlane;
        }
        camera.farClipPlane = farPlane;
    }
}
