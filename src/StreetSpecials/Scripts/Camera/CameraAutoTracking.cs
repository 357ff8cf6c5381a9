/*
 * Turns the shared camera container toward the course goal after each shot, using a two-state
 * machine that is ticked from FixedUpdate. A shot input switches to the tracking state. A player
 * spawn reloads the current hole's camera path and switches to the waiting state, which does
 * nothing until the next shot. Tracking also drops back to waiting when the path or its goal is
 * missing, or when the player drags the camera or aims the ball. Without a GameManager, Start
 * finds the player, hole and path in the scene and begins tracking at once.
 */
using UnityEngine;

public class CameraAutoTracking : FSM
{
    #region Private variables

    // FSM
    private StateAutoTracking stateAutoTracking;
    private StateWait stateWait;

    // Locals
    [SerializeField] private float lerpSpeed = 2.0f;
    [SerializeField] private float disableTime = 3.0f;
    /// <summary>
    /// Horizontal distance from the camera container to the path goal within which tracking pauses,
    /// unless the ball is in the hole.
    /// </summary>
    [SerializeField] private float disableDistance = 0.5f;

    // External managers
    private InputsManager inputsManager;

    // Player and hole objects
    private GolfPlayer player;
    private Hole currentHole;
    private CameraPath cameraPath;

    // Other locals
    private Timer timer;

    #endregion


    #region MonoBehaviour functions

    /// <summary>
    /// The states are built here so they already exist when Start or an event switches to one.
    /// </summary>
    private void Awake()
    {
        timer = new Timer(disableTime);
        stateAutoTracking = new StateAutoTracking(this);
        stateWait = new StateWait(this);
    }

    private void Start()
    {
        inputsManager = Manager<InputsManager>.Instance;
        inputsManager.InputBall.Shot += OnInputBall_Shot;

        if (StageManager.Instance != null)
        {
            // Each completed hole load refreshes the hole and camera path through InitOnNextHole.
            StageManager.Instance.AllHolesLoaded += InitOnNextHole;
        }

		if ( GameManager.Instance != null )
		{
			player = GameManager.Instance.ThePlayer;
			player.Spawned += OnPlayer_Spawn;
		}
		else
		{
			// Standalone setup: the scene's own player, hole and path are used, and tracking
			// starts immediately.
			player = FindObjectOfType<GolfPlayer>();
			currentHole = FindObjectOfType<Hole>();
			cameraPath = FindObjectOfType<CameraPath>();

			SwitchState(stateAutoTracking);
		}
    }

    /// <summary>
    /// The base FSM Update is overridden with an empty body, so states are ticked only in
    /// FixedUpdate below.
    /// </summary>
    protected override void Update()
    {
        
    }

    /// <summary>
    /// Ticking at the physics rate matches the Time.fixedDeltaTime used in the Slerp step.
    /// </summary>
    private void FixedUpdate()
    {
        if (currentState != null)
        {
            currentState.OnStateUpdate();
        }
    }

    private void OnDestroy()
    {
        if (inputsManager != null)
        {
            inputsManager.InputBall.Shot -= OnInputBall_Shot;
        }

        if (StageManager.Instance != null)
        {
            StageManager.Instance.AllHolesLoaded -= InitOnNextHole;
        }

		if ( GameManager.Instance != null )
		{
			GameManager.Instance.ThePlayer.Spawned -= OnPlayer_Spawn;
		}
    }

    #endregion


    #region Private functions

    /// <summary>
    /// Adopts the player's current hole and its child CameraPath. A failed load, a null hole, or a
    /// hole whose name equals the held one leaves both fields unchanged, so two holes with the same
    /// name count as one.
    /// </summary>
    private void InitOnNextHole( bool success )
    {
        if ( !success )
        {
            return;
        }

        Hole hole = GameManager.Instance.ThePlayer.CurrentHole;

        if (hole == null || (currentHole != null && hole.name == currentHole.name))
        {
            return;
        }

        currentHole = hole;
        cameraPath = currentHole.GetComponentInChildren<CameraPath>();       
    }

    private void OnInputBall_Shot( float power, Vector3 direction )
    {
        SwitchState(stateAutoTracking);
    }

    /// <summary>
    /// The new hole's path is set here, but the camera does not rotate until the next shot switches
    /// back to tracking.
    /// </summary>
    private void OnPlayer_Spawn( Vector3 direction )
    {
        InitOnNextHole(true);
        SwitchState(stateWait);
    }

    #endregion


    #region States

    private class StateAutoTracking : FSMState<CameraAutoTracking>
    {
        public StateAutoTracking(CameraAutoTracking owner) : base(owner) { }

        /// <summary>
        /// Checks run in this order: path and goal present, distance to goal, user drag or aim,
        /// dead zone. Rotation happens only if every check passes.
        /// </summary>
        public override void OnStateUpdate()
        {
            base.OnStateUpdate();

            if (owner.cameraPath == null || owner.cameraPath.Goal == null)
            {
                owner.SwitchState(owner.stateWait);
                return;
            }
            
            Vector3 cameraPosition = Manager<CameraManager>.Instance.CameraContainer.position;
            Vector3 goalPosition = owner.cameraPath.Goal.transform.position;

            // Limit the distance in Y axis
            cameraPosition.y = goalPosition.y;

            // Near the goal the camera holds still without leaving the state. Example: with
            // disableDistance 0.5, a container 0.3 units from the goal on the flattened plane
            // returns here, unless the ball is in the hole.
            if (Vector3.Distance(cameraPosition, goalPosition) <= owner.disableDistance && !owner.player.IsInHole)
            {
                return;
            }

            bool isDragging = owner.inputsManager.InputCameraCircle.IsDragging;
            bool isAiming = owner.inputsManager.InputBall.IsDragging;

            // A manual camera drag or aim hands control to the user; tracking resumes only after
            // the next shot.
            if (isDragging || isAiming)
            {
                owner.SwitchState(owner.stateWait);
                return;
            }

			// Stays in tracking but skips rotation while the path reports a dead zone.
			if ( owner.cameraPath.ThePlayerIsInDeadZone() )
			{
				return;
			}

			AutoTracking();
        }

        private void AutoTracking()
        {
            if (owner.currentHole == null)
            {
                return;
            }

            Transform cameraContainer = Manager<CameraManager>.Instance.CameraContainer;
            Vector3 targetDirection = Vector3.zero;

            // In the hole, the target is the direction from the hole to the path's look-at point;
            // otherwise the path derives a forward from the ball position.
            if (owner.player.IsInHole)
            {
                Vector3 holePosition = owner.currentHole.GetHolePos();
                Vector3 pointToLookAt = owner.cameraPath.GetPointToLookAtWhenInHole();
                targetDirection = (pointToLookAt - holePosition).normalized;
            }
            else
            {
                targetDirection = owner.cameraPath.GetCameraForwardFromPathTriangulation(owner.player.BallRigidbody.transform.position);
            }

            // Zeroing y keeps the container level, and normalizing afterwards restores the unit
            // length that zeroing removed.
            targetDirection.y = 0;
            targetDirection.Normalize();

            // Example: with t = 0.04, a 90° gap shrinks to about 86.4° after one tick.
            Vector3 nextForward = Vector3.Slerp(cameraContainer.forward, targetDirection, Time.fixedDeltaTime * owner.lerpSpeed);
            cameraContainer.forward = nextForward;
        }
    }
    
    /// <summary>
    /// Adds no override to the base state, so the camera stays wherever the user or the last
    /// tracking tick left it.
    /// </summary>
    private class StateWait : FSMState<CameraAutoTracking>
    {
        public StateWait(CameraAutoTracking owner) : base(owner) { }
    }
    #endregion
}
