/*
 * Turns a drag that starts near the ball on screen into a golf shot. Once registered with
 * InputProvider it gets down, pressed and up callbacks. A touch within a radius of the ball's
 * screen position starts a drag, and each pressed frame recomputes shot power and direction from
 * the pointer. Release fires the shot through a coroutine after a delay that grows with power.
 * Initialize must succeed before any callback arrives, because it sets the target ball and player
 * and registers the receiver; Update retries it each frame while input is enabled.
 */
using System.Collections;
using UnityEngine;

public class InputBall : MonoBehaviour, IInputReceiver
{
    public delegate void ShotDelegate(float power, Vector3 direction);

    public bool IsInputEnable;
    public Vector3 CurrentDirection { get; set; }

    /// <summary>
    /// Holds the squared, normalized drag power in the 0..1 range that OnInputPressed computes and
    /// OnInputUp reads.
    /// </summary>
    public float CurrentShootPower
    {
        get
        {
            return shootPowerNormalized;
        }
        set
        {
            shootPowerNormalized = value;
        }
    }
    /// <summary>
    /// Upper bound, in seconds, of the delay before a shot fires; the actual delay is interpolated
    /// by power in OnInputUp.
    /// </summary>
    public float ShotDelay = .1f;
    /// <summary>
    /// A release at or below this power fires no shot. With squared power, 0.06 needs a drag of
    /// about 0.245 of the max distance.
    /// </summary>
    public float ShotThreshold = 0.06f;
    /// <summary>
    /// Reference pixel radius around the ball's screen point that starts a drag; Awake scales it to
    /// the screen width.
    /// </summary>
    public float TouchBallAreaRadius = 100;

    /// <summary>
    /// Reference pixel drag length for full power; Awake scales it into currentMaxTouchDistance.
    /// </summary>
    public float MaxTouchDistance = 300;//default 300

    private float currentMaxTouchDistance = 300;
    public bool IsDragging;
    public bool IsShooting;

    public event ShotDelegate Shot;

    private bool isInitialized;
    private Plane ballGroundPlane;
    private ShotCursor shotCursorArrow;
    private GameObject targetBallObj;
    private GolfPlayer thePlayer;
    private float exponentialShootPower;
    private float shootPowerNormalized;
    private float currentTouchBallAreaRadius;


    /// <summary>
    /// Runs on both pause and resume, since pauseStatus is ignored; it drops any drag and pending
    /// release and hides the cursor with zero delay.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        IsDragging = false;
        canShoot = false;
        float hideDelay = 0;
        if (shotCursorArrow) shotCursorArrow.OnShoot(hideDelay);
    }

    private void Awake()
    {
        // Screens with a ratio up to 1.34 scale against a 1024 reference width, and others against
        // 750. Example: MaxTouchDistance 300 on a 1536-wide screen gives 300/1024*1536 = 450 px.
        if (InputUtils.Ratio <= 1.34)
        {
            currentMaxTouchDistance = MaxTouchDistance / 1024f * Screen.width;
            currentTouchBallAreaRadius = TouchBallAreaRadius / 1024f * Screen.width;
        }
        else
        {
            currentMaxTouchDistance = MaxTouchDistance / 750f * Screen.width;
            currentTouchBallAreaRadius = TouchBallAreaRadius / 750f * Screen.width;
        }
    }

    private void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Set by a drag frame and consumed on release, so a press and release with no pressed frame in
    /// between fires nothing.
    /// </summary>
    bool canShoot;

    private void Update()
    {
        // Runs every frame until the cursor is found, even while input is disabled.
        if (shotCursorArrow == null && thePlayer != null)
        {
            shotCursorArrow = thePlayer.gameObject.GetComponentInChildren<ShotCursor>();
        }
        if (!IsInputEnable)
        {
            return;
        }

        // Initialize returns early while the camera or its target is missing, so it is retried
        // here each enabled frame.
        if (!isInitialized)
        {
            Initialize();
        }
    }

    private void Initialize()
    {
        // An early return leaves isInitialized false so Update calls this again.
        if (Manager<CameraManager>.Instance.GameCamera == null || Manager<CameraManager>.Instance.GameCamera.TargetPlayer == null)
        {
            return;
        }
        ballGroundPlane = new Plane(Vector3.up, Manager<CameraManager>.Instance.GameCamera.TargetPlayer.transform.position);
        targetBallObj = Manager<CameraManager>.Instance.GameCamera.TargetPlayer;
        isInitialized = true;
        IsShooting = false;

        if (GameManager.Instance)
            thePlayer = GameManager.Instance.ThePlayer;
        else
            thePlayer = FindObjectOfType<GolfPlayer>();

        // AddComponent runs the new provider's Awake at once, so Instance is set before the next
        // line uses it.
        if (InputProvider.Instance == null)
        {
            Manager<InputsManager>.Instance.gameObject.AddComponent<InputProvider>();
        }
        // AddReceiver ignores duplicates, so repeated calls do not register twice.
        InputProvider.Instance.AddReceiver(this);

    }

    /// <summary>
    /// Disabling also cancels a drag in progress and any pending release.
    /// </summary>
    public void SetInputEnabled(bool enable)
    {
        IsInputEnable = enable;
        if (!IsInputEnable)
        {
            IsDragging = false;
            canShoot = false;
        }
    }

    /// <summary>
    /// The countdown checks t &gt;= 0, so even a zero delay waits one frame. IsShooting is cleared
    /// before the player shoots and the Shot event is raised.
    /// </summary>
    private IEnumerator OnShootDelayed(float shotPower, Vector3 direction, float delay)
    {
        float t = delay;

        while (t >= 0)
        {
            t -= Time.deltaTime;
            yield return null;
        }

        IsShooting = false;

        //tell ball to shoot
        thePlayer.OnShoot(shotPower, direction);

        if (Shot != null)
        {
            Shot(shotPower, direction);
        }
    }

    /// <summary>
    /// Pulls pos onto the circle of radius rad around center when it lies outside. Example: center
    /// (0,0), pos (6,8), rad 5 gives (3,4) with z 0.
    /// </summary>
    private Vector3 CircleClamp(Vector2 pos, Vector2 center, float rad)
    {
        Vector2 v = pos - center;
        float length = v.magnitude;

        if (rad < length)
        {
            Vector2 vn = v / length;
            pos = center + vn * rad;
        }

        return pos;
    }


    #region Inputs

    /// <summary>
    /// Without a GameManager only the enable flag counts. With one, input is also blocked in the
    /// pause menu, after the sudden death timer ends, and outside the playing or tutorial states.
    /// </summary>
    private bool CanNotUseInput()
    {
        if (GameManager.Instance == null)
        {
            return !IsInputEnable;
        }
        return !IsInputEnable || GameManager.Instance.IsInPauseMenu || GameManager.Instance.SuddenDeathTimerEnded ||
          !(GameManager.Instance.IsPlaying() || GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingTutorial);
    }

    void IInputReceiver.OnInputDown(Vector3 position)
    {
        if (CanNotUseInput())
        {
            return;
        }

        // Stopping a slowly moving ball happens before the CanShoot check, so a touch near the
        // ball can stop it even when no drag starts.
        Vector2 mousePos = Input.mousePosition;
        Vector2 ballScreenPos = Manager<CameraManager>.Instance.MainCamera.WorldToScreenPoint(targetBallObj.transform.position);
        float touchDistance = Vector2.Distance(ballScreenPos, mousePos);

        if (touchDistance < currentTouchBallAreaRadius)
        {
            if (thePlayer.SpeedCheckForStopForSergio())    //Check necessary for microcorrections
                thePlayer.StopMoving(false, false);
        }

        if (!thePlayer.CanShoot())
        {
            return;
        }

        // The IsDragging term lets an ongoing drag persist; OnStartDrag is sent only when a drag
        // first begins.
        if (touchDistance < currentTouchBallAreaRadius || IsDragging)
        {
            if (!thePlayer.IsMoving() && !thePlayer.IsInHole && !thePlayer.IsMagnetized &&
                !thePlayer.IsInMovingArea)
            {
                if (!IsDragging)
                {
                    shotCursorArrow.OnStartDrag();
                }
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
        Vector2 mousePos = Input.mousePosition;
        Vector2 ballScreenPos = Manager<CameraManager>.Instance.MainCamera.WorldToScreenPoint(targetBallObj.transform.position);
        float touchDistance = Vector2.Distance(ballScreenPos, mousePos);

        if (IsDragging)
        {
            // InverseLerp clamps to 0..1, and squaring gives finer control at low power. Example:
            // max 450 px and distance 225 give 0.5, so power 0.25.
            exponentialShootPower = Mathf.InverseLerp(0, currentMaxTouchDistance, touchDistance);
            shootPowerNormalized = exponentialShootPower * exponentialShootPower;

            //move shot cursor
            shotCursorArrow.UpdateSling(Input.mousePosition, ballScreenPos, touchDistance, currentMaxTouchDistance, shootPowerNormalized);

            //update shot direction
            ballGroundPlane = new Plane(Vector3.up, Manager<CameraManager>.Instance.GameCamera.TargetPlayer.transform.position);
            // The pointer is projected onto the horizontal plane through the ball. If the ray
            // misses the plane, a point 1000 units along the ray is dropped straight down onto it
            // instead. The direction runs from that point to the ball, opposite to the pull.
            Ray r = Manager<CameraManager>.Instance.MainCamera.ScreenPointToRay(Input.mousePosition);
            // If both raycasts miss, this fallback gives a zero vector, and normalizing it keeps
            // zero.
            Vector3 pOnBgPlane = targetBallObj.transform.position;
            float hitDist;
            if (ballGroundPlane.Raycast(r, out hitDist))
            {
                pOnBgPlane = r.GetPoint(hitDist);
            }
            else
            {
                Vector3 farPoint = r.GetPoint(1000);
                Ray r1 = new Ray(farPoint, Vector3.down);
                if (ballGroundPlane.Raycast(r1, out hitDist))
                {
                    pOnBgPlane = r1.GetPoint(hitDist);
                }
            }
            CurrentDirection = (targetBallObj.transform.position - pOnBgPlane).normalized;

            //reset shot status and wait to be able to shoot again
            canShoot = true;
        }
    }

    void IInputReceiver.OnInputUp(Vector3 position)
    {
        // Cleared before the input check, so a release always ends the drag, even while input is
        // blocked.
        IsDragging = false;

        if (CanNotUseInput())
        {
            return;
        }

        if (canShoot)
        {
            // While the ball still moves, canShoot stays true and a later release can still fire.
            if (!thePlayer.IsMoving())
            {
                canShoot = false;
                // Example: ShotDelay 0.1 with power 0.5 gives 0.05 s. Any power below 0.15 fires
                // without delay.
                var delayThreshold = Mathf.Lerp(0f, ShotDelay, CurrentShootPower);
                if (CurrentShootPower < 0.15f)
                    delayThreshold = 0f;
                if (shootPowerNormalized > ShotThreshold)
                {
                    StartCoroutine(OnShootDelayed(shootPowerNormalized, CurrentDirection.normalized, delayThreshold));
                    IsShooting = true;
                }
                // Runs even when the power is below the threshold and no shot starts, so the
                // cursor is always released.
                shotCursorArrow.OnShoot(delayThreshold);
            }
        }
    }

    #endregion
}
