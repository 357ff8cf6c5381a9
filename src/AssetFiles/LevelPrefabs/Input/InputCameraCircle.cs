/*
 * Rotates the camera by a circular drag around the ball's screen position. A press records the
 * touch's angle around the ball. Each pressed frame computes the angle change and forwards it to
 * CameraManager when it exceeds a threshold scaled by swipe speed. It yields to InputBall: it will
 * not start while the ball is being dragged and drops its own drag when a ball drag is active.
 * Update tracks the ball's screen point and zeroes all state while disabled.
 */
using UnityEngine;

public class InputCameraCircle : MonoBehaviour, IInputReceiver
{
    public bool IsInputEnable
    {
        // Also reads false while the start camera animation plays.
        get { return isInputEnabled && (GameManager.Instance ? !GameManager.Instance.IsStartCameraAnimationActive() : true); }
        set { isInputEnabled = value; }
    }

    public bool IsDragging;

    public float flikeringTreshold;
    public float currflikeringTreshold;
    /// <summary>
    /// Angle per unit of swipe speed below which a change is treated as jitter and ignored.
    /// </summary>
    private float currflikeringTresholdAngle = .2f;

    /// <summary>
    /// Factor from InputUtils that converts pixel distances into the units used by
    /// MinDistFromBallToAvoidCameraRotation and swipe speed.
    /// </summary>
    private float oodpi;

    private Vector2 centerBallpoint = Vector2.zero;

    private float touchAngle;
    private float lastTouchAngle;
    private float lastRotationAngle;
    private float touchSwipeSpeed;

    private Vector3 lastMousePosition;
    private Vector3 lastTouchPosition;

    private float MinDistFromBallToAvoidCameraRotation;

    private bool isInputEnabled;

    void Awake()
    {
        oodpi = InputUtils.Oodpi;
    }

    void Start()
    {
        if (InputProvider.Instance == null)
        {
            Manager<InputsManager>.Instance.gameObject.AddComponent<InputProvider>();
        }
        InputProvider.Instance.AddReceiver(this);

        // Defaults to 0 when no configuration exists, so only a touch exactly on the ball point is
        // rejected.
        MinDistFromBallToAvoidCameraRotation = ConfigurationManager.Instance ? ConfigurationManager.Instance.GeneralConfigs.GetFloatValue("MinDistFromBallToAvoidCameraRotation", 0) : 0f;
    }

    private void Update()
    {
        // se la vista camera non è attiva o non è abilitato l'input
        if (!IsInputEnable)
        {
            touchSwipeSpeed = 0;
            touchAngle = 0;
            lastTouchAngle = 0;
            IsDragging = false;
            lastRotationAngle = 0;
            return;
        }

        if (GameManager.Instance)
        {
            // The center is frozen while the ball moves, so rotation pivots on the last resting
            // position.
            if (GameManager.Instance.ThePlayer.IsMoving() == false)
            {
                centerBallpoint = Manager<CameraManager>.Instance.MainCamera.WorldToScreenPoint(Manager<CameraManager>.Instance.GameCamera.TargetPlayer.transform.position);
            }
        }
        else
        {
            centerBallpoint = Manager<CameraManager>.Instance.MainCamera.WorldToScreenPoint(Manager<CameraManager>.Instance.GameCamera.TargetPlayer.transform.position);
        }
    }

    private bool CanNotUseInput()
    {
        if (GameManager.Instance == null)
        {
            return !IsInputEnable;
        }
        return !IsInputEnable || GameManager.Instance.IsInPauseMenu || GameManager.Instance.SuddenDeathTimerEnded ||
          !(GameManager.Instance.IsPlaying() || GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingTutorial);
    }

    #region TOUCH PROVIDER


    void IInputReceiver.OnInputDown(Vector3 position)
    {
        if (CanNotUseInput())
        {
            return;
        }

        // Touches within the configured distance of the ball are left to the ball input and never
        // rotate the camera.
        float dist = Vector3.Distance(centerBallpoint, position) * oodpi;
        if (dist <= MinDistFromBallToAvoidCameraRotation)
        {
            return;
        }

        if (!Manager<InputsManager>.Instance.InputBall.IsDragging)
        {
            Vector2 p = centerBallpoint;

            if (!IsDragging)
            {
                lastTouchAngle = calculateAngleRotation(position, p);
                lastTouchPosition = position;
                touchAngle = lastTouchAngle;
                IsDragging = true;
            }
        }
    }

    void IInputReceiver.OnInputPressed(Vector3 position)
    {

        if (CanNotUseInput())
        {
            return;
        }

        if (Manager<InputsManager>.Instance.InputBall.IsDragging)
        {
            IsDragging = false;
            return;
        }

        Vector2 p = centerBallpoint;
        if (IsDragging)
        {
            touchAngle = calculateAngleRotation(position, p);
            // Speed is scaled movement times 100 per second, and the threshold is 0.2 * speed /
            // 100. Example: speed 50 needs an angle change above 0.1 degrees, and each change is
            // clamped to ±1 degree.
            touchSwipeSpeed = (position - lastTouchPosition).magnitude * oodpi * 100 / Time.deltaTime;

            float delta = lastTouchAngle - touchAngle;
            float threshold = currflikeringTresholdAngle * touchSwipeSpeed / 100;
            if (delta > threshold || delta < -threshold)
            {
                delta = Mathf.Clamp(delta, -1, 1);
                Manager<CameraManager>.Instance.UpdateCameraRotationAngle(delta, Mathf.Sign(delta), touchSwipeSpeed);
            }

            lastTouchAngle = touchAngle;

        }
        // Updated even when not dragging, so speed is always measured from the previous frame's
        // position.
        lastTouchPosition = position;
    }

    void IInputReceiver.OnInputUp(Vector3 position)
    {
        IsDragging = false;
        lastTouchPosition = position;

        touchSwipeSpeed = 0;
        touchAngle = 0;
        lastTouchAngle = 0;
        IsDragging = false;
    }

    /// <summary>
    /// Returns a signed angle in degrees (-180..180) between up and the vector from the touch to
    /// the ball. Below the ball gives 0, right gives 90 and left gives -90. Crossing directly above
    /// the ball jumps from 180 to -180, and the ±1 clamp limits the effect.
    /// </summary>
    private float calculateAngleRotation(Vector2 touchPoit, Vector2 targetPoint)
    {
        float xDelta = (touchPoit - targetPoint).x;
        float yDelta = (touchPoit - targetPoint).y;
        float nySlope = -yDelta;
        float nxSlope = -xDelta;
        Vector2 nSlope = new Vector2(nxSlope, nySlope);


        var angle = Vector2.Angle(Vector2.up, nSlope);
        if (nxSlope > 0)
        {
            angle = -angle;
        }

        return angle;
    }

    #endregion
    private void OnApplicationPause(bool paused)
    {
        IsDragging = false;

        touchSwipeSpeed = 0;
        touchAngle = 0;
        lastTouchAngle = 0;
        IsDragging = false;
    }

    /// <summary>
    /// Clears drag state without touching lastTouchPosition.
    /// </summary>
    public void ResetInputValues()
    {
        touchSwipeSpeed = 0;
        touchAngle = 0;
        lastTouchAngle = 0;
        IsDragging = false;
    }
}
