/*
 * Drives one golf ball in a match: the local player, a bot (any instance whose MonkeyAgent is
 * enabled), or a remote opponent moved by network messages. An Initialize call sets identity and
 * type, and MoveToSpawnPoint places the ball on the current hole, which is looked up by
 * holeCounter. OnShoot turns power and direction into a rigidbody velocity and sends it out.
 * Update then waits for the ball to slow and calls StopMoving, which freezes the rigidbody and
 * reports the resting position. The rigidbody's kinematic and gravity flags serve as the shared
 * moving-or-stopped state that IsMoving, CanShoot and Update read. OnReachHole and
 * UpdateHoleCounter close a hole and advance to the next, while a 0.2 s timer keeps the path
 * distance used for ranking up to date.
 */
using UnityEngine;
using golf.matches;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Nearly all physics and state changes go through ballRigidbody, and ballCollision supplies the
/// terrain flags, so both must be set up (Awake, Start) before the public methods are used.
/// </summary>
public class GolfPlayer : MonoBehaviour {

  public enum PlayerTypes {
    Player,
    Opponent
  }

  /// <summary>
  /// World-unit threshold used by Move: for a ball that is neither the local player nor a bot and
  /// is not in the hole, a received position at least this far away is jumped to with MoveInstantly
  /// before the new velocity is applied.
  /// </summary>
  private const float SNAP_DISTANCE = 1.5f;
  private const float SEND_POSITION_RATE = 0.3f;
  public BallPowerHandler BallPowerHandler;

  public uint ID { get; set; }
  public string longUserId { get; private set; }
  /// <summary>
  /// Reset to 0 by the initializers and UpdateHoleCounter, and increased by OnShoot and
  /// OnShootFromNetwork; a value of 1 when the hole is reached selects the hole-in-one sound and
  /// flyer.
  /// </summary>
  public int  ShotsCount { get { return shotsCount; } }
  public int StartPositionID { get; private set; }
  public LayerMask AccuracyRayCastLayerMask;

  public string UserId { get; private set; }
  public string Nickname { get; private set; }
    public bool IsPlaying { get; private set; }
    public bool IsInHole { get; private set; }
    /// <summary>
    /// StopMoving sets the kinematic flag and the shot and Move paths clear it, so true here means
    /// the ball is frozen at rest.
    /// </summary>
    public bool IsKinematic { get { return ballRigidbody.isKinematic; } }

    public bool IsRespawning { get; private set; }

    /// <summary>
    /// These forward to ballCollision, which is only assigned in Start, so they must not be read
    /// before Start has run.
    /// </summary>
    public float SlopeAngle { get { return ballCollision.SlopeAngle; } }
    public TerrainType TerrainType { get { return ballCollision.TerrainType; } }
  public TerrainType PrevTerrainType { get { return ballCollision.PrevTerrainType; } }
  public bool IsOnGround { get { return ballCollision.IsOnGround; } }
  public bool WasOnGround { get { return ballCollision.WasOnGround; } }
  public bool IsOnSand { get { return ballCollision.IsOnSand; } }
  public bool WasOnSand { get { return ballCollision.WasOnSand; } }
  public bool IsOnIce { get { return ballCollision.IsOnIce; } }
  public bool WasOnIce { get { return ballCollision.WasOnIce; } }
  public bool IsOnGrass { get { return ballCollision.IsOnGrass; } }
  public bool WasOnGrass { get { return ballCollision.WasOnGrass; } }
  public bool CameFromHeaven { get { return ballCollision.CameFromHeaven; } }
  public ShadowManager ShadowManager { get; private set; }

  public golf.ownership_info.level_type BotLevel { get; private set; }

    /// <summary>
    /// The hole is found by using holeCounter as its id, so after two UpdateHoleCounter calls this
    /// returns CurrentHoleById(2); it is null when StageManager is not a valid object.
    /// </summary>
    public Hole CurrentHole { get {
            if (GameUtils.IsValidObject(StageManager.Instance)) {
                return StageManager.Instance.CurrentHoleById(HoleCounter);
            }
            return null;
        } }

    public int HoleCounter { get { return holeCounter; } }

    /// <summary>
    /// On the first hole holeCounter is 0, so the index would be -1 and null is returned;
    /// OnReachHole uses this for remote players in rush mode.
    /// </summary>
    public Hole PrevHole {
        get {
            if (GameUtils.IsValidObject(StageManager.Instance)) {
                if ((HoleCounter - 1) >= 0) {
                    return StageManager.Instance.CurrentHoleById(HoleCounter - 1);
                }
            }
            return null;
        }
    }

    public bool IsMagnetized { get { return isMagnetized; } }
    public bool IsInMovingArea { get { return isInMovingArea; } }

    public float BallRadius { get; private set; }

    public Rigidbody BallRigidbody { get { return ballRigidbody; } }

    public event Action<Vector3> Spawned;
    public event Action<int> RankChanged;
    public event Action<int> ScoreChanged;
  public event Action Stopped;
    public event Action BeginHoleReached;
    public event Action EndHoleReached;
    public event Action Shot;

    /// <summary>
    /// Nickname is only set by InitializeOpponentData, so the local player falls back to UserId.
    /// </summary>
    public string PlayerDisplayName { get { return string.IsNullOrEmpty(Nickname) ? UserId : Nickname; } }

    [HeaderAttribute("Shoot parameter")]
    public float PowMultiplier = 34.2f;
    /// <summary>
    /// Distance ahead of the ball along the shot direction where CalculateShotSlope takes its
    /// second ground sample.
    /// </summary>
    public float ShotAngleCalcDistance = 0.1f;

    public Vector3 CurrentVelocity { get; private set; }

    [SerializeField] private Rigidbody ballRigidbody;
    [SerializeField] private Transform ballContainer;
    [SerializeField] private Transform shotCursorContainer;
    [HeaderAttribute(" ")]
    public PlayerUiObject uiObjects;
    [SerializeField] private MeshRenderer BallMesh;

  public LayerMask GroundLayer;
  public LayerMask GodRayMask;

  public bool hasReachHoleDelayed = false;

  /// <summary>
  /// Until an initializer runs this holds the first enum member, Player, so IsPlayer is true for
  /// any non-bot instance at that point, including in Start.
  /// </summary>
  private PlayerTypes playerType;
  private bool lastHoleCompleted = false;
  private int holeCounter;
  /// <summary>
  /// Match time (the same units as GetMatchTime, converted to seconds with 0.001) recorded by
  /// UpdateHoleCounter; standard mode measures each hole's time from it.
  /// </summary>
  private float matchTimeFromStartHole;
  /// <summary>
  /// Seconds. In rush mode OnReachHole overwrites it with the whole match time, while in standard
  /// mode it adds up the time of each hole.
  /// </summary>
  public float HoleInTime = 0.0f;
  private int currentPoints;
  private int shotsCount;
  /// <summary>
  /// Ball position captured right after each local or bot shot; the respawn methods return the ball
  /// here.
  /// </summary>
  private Vector3 lastSavedPos;
  
  private float sendPositionTimer;

  private BallCollision ballCollision;
  private BallPhysics ballPhysics;
  /// <summary>
  /// Time.time of the last OnShoot, read by RecentlyShot.
  /// </summary>
  private float startShootTime;

  private bool isMagnetized;
  private bool isInMovingArea;

  /// <summary>
  /// Gates ResetTrails, so a ball whose graphics are hidden does not get its trail switched back
  /// on.
  /// </summary>
  private bool isPlayerVisible = true;

    public bool LastHoleCompleted { get { return lastHoleCompleted; } }

    public TrailRenderer trailRenderer;
    public GameObject trailsContainer;

    private ShotTrajectoryHandler shotTrajectoryHandler;
    private ShotTrajectoryPreviewParabolic shotTrajectoryPreviewParabolic;

    public ClubStatHandler PlayerClubStatHandler;

    private Coroutine respawnRoutine;

    /// <summary>
    /// Handle for the delayed aerial camera switch; it is stopped when a new hole is assigned or
    /// the ending hole is reached, so the camera does not change late.
    /// </summary>
    private Coroutine OnReachHoleDelayedCoroutine;

    /// <summary>
    /// Countdown in seconds for a deferred teleport: above 0 means one is pending, and -1 means
    /// none. MoveInstantly, OnShoot and RespawnToPosition set it to -1, which cancels any pending
    /// move.
    /// </summary>
    private float moveAfterTime = 0;
    private Vector3 posToMoveAfter;

  /// <summary>
  /// Raised through SetRank, which also fires RankChanged.
  /// </summary>
  public int CurrentRank = 6;

    /// <summary>
    /// Set when the ball reaches the hole and cleared again by SetTotalScore.
    /// </summary>
    public bool shouldntUpdateRank;

    /// <summary>
    /// Estimated path length to the goal from ComputeDistanceOnCurrentGraph; positive infinity
    /// after initialization and after the ball reaches the hole.
    /// </summary>
    public float DistanceFromGoal;
    public Vector3 PositionOnGraph;

    /// <summary>
    /// Accumulates deltaTime so UpdateRanking does its graph work only every 0.2 s.
    /// </summary>
    private float updateRankTimer = 0;
    /// <summary>
    /// Direction passed to Spawned listeners; it is taken from the spawn point's forward on hole
    /// assignment and from the camera's forward at each shot.
    /// </summary>
    private Vector3 lastLookDirection;

    private MonkeyAgent monkeyAgent;

    /// <summary>
    /// Bots read a separate constants asset, so thresholds such as MaxSlopeForRolling, the rush
    /// speed threshold and the accuracy-help angles can differ for them.
    /// </summary>
    GameConstantsSO gameConstantsSO {
        get {
            if (IsBot()) {
                return GameConstants.Instance.GameConstantsSOForMonkeys;
            } else {
                return GameConstants.Instance.GameConstantsSO;
            }
        }
    }


    public CheckBallStuck CheckBallStuck { get; private set; }

    public int TotalScore { get; private set; }

    public bool FirstTime { get; set; }

    private void Awake()
    {
        // Inactive children are included for the trajectory objects because SetShotTrajectory
        // switches their GameObjects on and off.
        shotTrajectoryHandler = GetComponentInChildren<ShotTrajectoryHandler>(true);
        shotTrajectoryPreviewParabolic = GetComponentInChildren<ShotTrajectoryPreviewParabolic>(true);
        BallPowerHandler = GetComponentInChildren<BallPowerHandler>(true);
        ShadowManager = GetComponentInChildren<ShadowManager>(true);
        PlayerClubStatHandler = GetComponentInChildren<ClubStatHandler>();

        // The radius is read once here and later used by StopMoving's ground snap.
        BallRadius = GetComponentInChildren<SphereCollider>().radius;
        // May be absent; IsBot then reports false.
        monkeyAgent = GetComponent<MonkeyAgent>();
        CheckBallStuck = GetComponent<CheckBallStuck>();
    }

    private void Start() {
        // Both components live on the rigidbody's GameObject rather than on this one.
        ballCollision = ballRigidbody.GetComponent<BallCollision>();
        ballPhysics = ballRigidbody.GetComponent<BallPhysics>();

        // Only a non-bot local player listens for hole assignment here; other players subscribe in
        // OnReachEndingHole.
        if (IsPlayer() && StageManager.Instance != null) {
            StageManager.Instance.CurrentHoleAssigned += OnStageManager_CurrentHoleAssigned;
        }

        ResetAll();
    }

    private void Update() {
        bool isCurrentlyMoving = IsMoving();
        // Example: MoveInstantlyAfter(p, 0.5) counts down over about half a second of frames, then
        // sets the timer to -1 so it fires only once and teleports with forceStop false.
        if (moveAfterTime > 0) {
            moveAfterTime -= Time.deltaTime;
                
            if (moveAfterTime <= 0) {
                moveAfterTime = -1;
                MoveInstantly(posToMoveAfter, false);
            }
        }

        // Auto-stop for local or bot balls: slower than the IsMoving threshold, grounded, still in
        // the dynamic gravity state and not respawning. StopMoving can still decline (steep slope,
        // moving area, magnet), so this check repeats every frame until the stop happens.
        if (IsPlayerOrBot() && !isCurrentlyMoving && ballCollision.IsOnGround &&
            ballRigidbody.useGravity && !IsRespawning) {
            StopMoving();
        }

    // In rush mode ranking stops once this ball is in the hole, while every other state keeps
    // updating it.
    if (GameUtils.IsValidObject(GameManager.Instance)) {
        bool executeFlag = false;
        if(GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush){
            executeFlag = !IsInHole;
        }else{
            executeFlag = true;
        }

        if (executeFlag) {
            UpdateRanking();
        }
    }



  }

  private void OnDestroy()
  {
        // Removing a handler that was never added is a no-op for C# events, so this is done
        // without knowing whether this instance subscribed.
        if (StageManager.Instance != null)
        {
            StageManager.Instance.CurrentHoleAssigned -= OnStageManager_CurrentHoleAssigned;
        }
    }

  #region INITIALIZE


  /// <summary>
  /// Sets the Shot trajectory line mode.
  /// </summary>
  /// <param name="type"></param>
  public void SetShotTrajectory(ShotTrajectoryType type)
  {
      // Opponents and bots never show a shot preview, so both objects are hidden whatever type is
      // asked for.
      if (!IsPlayer())
      {
        shotTrajectoryHandler.gameObject.SetActive(false);
        shotTrajectoryPreviewParabolic.gameObject.SetActive(false);
        return;
      }

      // Simple and Parabolic show exactly one of the two previews; any other value leaves both as
      // they were.
      switch (type)
      {
          case ShotTrajectoryType.Simple:
                shotTrajectoryHandler.gameObject.SetActive(true);
              shotTrajectoryPreviewParabolic.gameObject.SetActive(false);
              break;
          case ShotTrajectoryType.Parabolic:
              shotTrajectoryHandler.gameObject.SetActive(false);
                shotTrajectoryPreviewParabolic.gameObject.SetActive(true);
              break;
          default:
              break;
      }
  }

  /// <summary>
  /// Initializes the player.
  /// </summary>
  /// <param name="id">Identifier.</param>
  /// <param name="userId">User identifier.</param>
  public void InitializeThePlayer(uint id, string userId) {
    IsPlaying = true;
    ID = id;
    UserId = userId;
    // The long id comes from the local PlayerData, not from the arguments.
    longUserId = PlayerData.Instance.CoreDetails.Id;
    playerType = PlayerTypes.Player;

        holeCounter = 0;
        matchTimeFromStartHole = 0;
        lastHoleCompleted = false;
        HoleInTime = 0;
        DistanceFromGoal = float.PositiveInfinity;
        // Any pending respawn is cancelled so a new match does not start with a teleport from the
        // previous one.
        IsRespawning = false;
        if (respawnRoutine != null)
        {
            StopCoroutine(respawnRoutine);
            respawnRoutine = null;
        }
        if (IsPlayer())
        {
            CheckBallStuck.enabled = true;
        }


        shotsCount = 0;
        TotalScore = 0;

        // Listeners are told the score is 0 and the rank is 1 so their displays reset with the
        // player.
        if (ScoreChanged != null) {
            ScoreChanged(TotalScore);
        }
        if(RankChanged != null){
            RankChanged(1);
        }

        if (IsPlayer() && StageManager.Instance != null) {
            StageManager.Instance.CurrentHoleAssigned += OnStageManager_CurrentHoleAssigned;
        }

        InitializePlayerTrailTrail();
        SetGraphicElementsEnabled(true);

        // Applies a configured mipmap bias (default 0) to the ball texture; any exception, such as
        // a missing material, texture or config, is swallowed so initialization still finishes.
        try {
            BallMesh.materials[0].mainTexture.mipMapBias = ConfigurationManager.Instance.GeneralConfigs.GetFloatValue("BallMipmapLevelIngame", 0f);
        } catch (Exception) {
        }
        
  }

  public void InvokeSpawnedEvent() {
    // Raises Spawned with the stored look direction without moving the ball.
    Spawned(lastLookDirection);        
  }
  /// <summary>
  /// Initializes the opponent.
  /// </summary>
  /// <param name="id">Identifier.</param>
  /// <param name="nickname">Nickname.</param>
  /// <param name="resetHoleCounter"></param>
    public void InitializeOpponentData(uint id, string nickname, bool resetHoleCounter, string longUserId = "") {
        // Unlike InitializeThePlayer, this leaves HoleInTime, DistanceFromGoal and respawn state
        // untouched, and when resetHoleCounter is false holeCounter keeps its value, so
        // CurrentHole continues from the same hole.
        this.longUserId = longUserId;
        IsPlaying = true;
    ID = id;
    Nickname = nickname;
    playerType = PlayerTypes.Opponent;

    gameObject.SetActive(true);

        matchTimeFromStartHole = 0;
        lastHoleCompleted = false;
        shotsCount = 0;
        TotalScore = 0;

        if (resetHoleCounter) {
      holeCounter = 0;
    }

    InitializePlayerTrailTrail();

    // Disable shot cursor
    shotCursorContainer.gameObject.SetActive(false);
  }


  #endregion


    /// <summary>
    /// Used to prepare for a new match. sets stuff to it's initial values.
    /// </summary>
    public void ResetAll() {
        // Only bot control is switched off here, and only when GameManager is a valid object.
        if (GameUtils.IsValidObject(GameManager.Instance)) {
        DisableBotAI();
    }
  }

  #region EVENT HANDLING


    /// <summary>
    /// Callback for when we spawn the player on a new hole.
    /// </summary>
    /// <param name="success">If set to <c>true</c> the action was successful.</param>
    private void OnStageManager_CurrentHoleAssigned(bool success) {
        // On success the spawn point's facing becomes the direction reported by the next Spawned
        // event.
        if (success && CurrentHole != null) {
            SpawnPoint spawnPos = CurrentHole.GetSpawnPoint(StartPositionID);
            lastLookDirection = spawnPos.transform.forward;
        }

        // A pending aerial-camera switch from the previous hole is cancelled whether or not the
        // assignment succeeded.
        if (OnReachHoleDelayedCoroutine != null) {
            StopCoroutine(OnReachHoleDelayedCoroutine);
            OnReachHoleDelayedCoroutine = null;
        }
    }



    /// <summary>
    /// Determines if the player is moving.
    /// </summary>
    /// <returns><c>true</c> if this instance is moving; otherwise, <c>false</c>.</returns>
    public bool IsMoving() {
        // A kinematic ball never counts as moving.
        bool isKinematic = ballRigidbody.isKinematic;
        bool pastMinMovement;

        // The minimum speed depends on the slope: at 0.3 units/s a ball on flat ground counts as
        // stopped (Update may stop it), while on any slope above 0 it is still moving, since the
        // limit there is 0.1.
        if(ballCollision.SlopeAngle > 0){
            pastMinMovement = (ballRigidbody.velocity.magnitude >= 0.1f);
        }else{
            pastMinMovement = (ballRigidbody.velocity.magnitude >= 0.45f);
        }

        return !isKinematic && pastMinMovement;
    }
    /// <summary>
    /// Determines if the ball is slow enough on the ground to accept input in rush mode.
    /// </summary>
    /// <returns><c>true</c> if input can be accepted; otherwise, <c>false</c>.</returns>
    public bool SpeedCheckForStopForSergio()
    {
        if(!IsOnGround)  //if the player is falling from the hole, the input is not accepted by default
            return false;

        // True only in PlayingRush, at or below SpeedThresholdForInputEnableOnTapInRush, not
        // rising (y velocity ≤ 0) and on flat ground.
        if (GameUtils.IsValidObject(GameManager.Instance)) {
            if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush) {
                if (ballRigidbody.velocity.magnitude <= gameConstantsSO.SpeedThresholdForInputEnableOnTapInRush) {
                    if (ballRigidbody.velocity.y <= 0 && SlopeAngle <= 0f && IsOnGround) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Called by the local player.
    /// Stops the player from moving.
    /// </summary>
    public void StopMoving(bool forceStop = false, bool forceGround = true) {
        // Without forceStop, the stop is declined and the method returns silently while the ball
        // is on a slope above MaxSlopeForRolling (unless respawning or on sand), inside a moving
        // area or magnetized.
        if (!forceStop) {
            //if the ball is on a steep slope, do not stop it yet
            if(SlopeAngle > gameConstantsSO.MaxSlopeForRolling && !IsRespawning && !IsOnSand){
                return;
            }

            if (isInMovingArea)
                return;

            if (IsMagnetized)
                return;
        }

        // Local player only: a 0.1-radius sphere is cast down up to BallRadius on the Ground
        // layer, and the centre is set one radius from the hit along the surface normal. Example:
        // flat ground hit at y = 0 with radius 0.05 puts the centre at y = 0.05.
        if(forceGround && IsPlayer()) {
            Rigidbody playerRigibody = BallRigidbody;
            RaycastHit hit;
            Ray ray = new Ray(playerRigibody.transform.position, Vector3.down);
            bool doHit = Physics.SphereCast(ray, 0.1f, out hit, BallRadius, LayerMask.GetMask(new string[] { "Ground" }), QueryTriggerInteraction.Ignore);
            if (doHit) {
                Vector3 normalHit = hit.normal * BallRadius;

                Vector3 newPos = hit.point + normalHit;
                playerRigibody.transform.position = newPos;
            }
        }


        // The stop is reported only when gravity is still on, so calling this again on a ball that
        // is already frozen sends nothing. The position is sent as "x_y_z" with two decimals in
        // the invariant culture, so (1.234, 0.5, -3) becomes "1.23_0.50_-3.00" whatever the device
        // locale.
        if (IsPlayerOrBot() && ballRigidbody.useGravity && !isMagnetized) {
            string value = string.Empty;
            value += ballRigidbody.transform.position.x.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + "_";
            value += ballRigidbody.transform.position.y.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + "_";
            value += ballRigidbody.transform.position.z.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
            OnStopMoving.Send(ID.ToString() + string.Empty, value);
        }

        // This frozen state is what IsMoving, IsKinematic and Update's auto-stop read as stopped;
        // spin kept by BallPhysics is cleared as well.
        ballRigidbody.useGravity = false;
        ballRigidbody.isKinematic = true;
        ballRigidbody.velocity = Vector3.zero;
        ballPhysics.AngularVelocity = Vector3.zero;

        if (Stopped != null) {
            Stopped();
        }

        // Camera planes are updated only for the local player.
        if (IsPlayer() && GameUtils.IsValidObject(CameraPlanesManager.Instance)) {
            CameraPlanesManager.Instance.OnStopMoving();
        }
    }

    /// <summary>
    /// Moves the player.
    /// </summary>
    /// <param name="velocity">Velocity.</param>
    /// <param name="position">Position.</param>
    /// <param name="rtt">Rtt.</param>
    public void Move(Vector3 velocity, Vector3 position, float rtt = -1f) {
        float distance = Vector3.Distance(position, ballRigidbody.position);

        // Remote balls that drifted too far are snapped first; the snap calls StopMoving, and the
        // lines below then release the body again with the received velocity.
        if (!IsPlayerOrBot() && !IsInHole && distance >= SNAP_DISTANCE) {
            MoveInstantly(position);
        }

        // A ball that is not playing may still be snapped but gets no velocity.
        if (!IsPlaying) {
            return;
        }

        ballRigidbody.isKinematic = false;
        ballRigidbody.useGravity = true;

        ballRigidbody.velocity = velocity;
    }

    public void MoveInstantlyAfter(Vector3 position, float time) {
        // A second call replaces the pending position and timer; Update performs the move.
        posToMoveAfter = position;
        moveAfterTime = time;
    }

    public void MoveInstantly(Vector3 position, bool forceStop = false) {
        // The trail is cleared before the jump so no streak is drawn across the teleport, and any
        // deferred move is cancelled.
        disableTrail();
        moveAfterTime = -1;
        ballRigidbody.transform.position = position;
        StopMoving(forceStop, true);
    }

    public void SetStartPosition(int spawnPointIndex) {
        StartPositionID = spawnPointIndex;

        // Negative indices fall back to the first spawn point, so -1 becomes 0.
        if (StartPositionID < 0) {
            StartPositionID = 0;
        }
    }

    public void ResetLastHoleCompleted() {
        lastHoleCompleted = false;
    }
    #endregion

    #region IS CHECKS
    public bool IsOpponent() {
        return (playerType == PlayerTypes.Opponent);
    }

    public bool IsPlayer() {
        // Bot status comes only from an enabled MonkeyAgent, so a Player-type instance with AI
        // enabled is a bot: IsPlayer is false and IsPlayerOrBot is true.
        return (playerType == PlayerTypes.Player && !IsBot());
    }

    public bool IsPlayerOrBot() {
        return (playerType == PlayerTypes.Player || IsBot());
    }

    public bool IsBot() {
        return monkeyAgent != null && monkeyAgent.enabled;
    }
    #endregion

    /// <summary>
    /// Does nothing unless the current hole exists and has a spawn point for StartPositionID.
    /// </summary>
    public void MoveToSpawnPoint() {
        SpawnPoint spawnPos = null;

        if (CurrentHole != null) {
            spawnPos = CurrentHole.GetSpawnPoint (StartPositionID);
        }

        if (spawnPos == null) {
            return;
        }

        ShadowManager.Enable();

        hasReachHoleDelayed = false;

        // Clears every hole and attraction flag and shows the ball again, since reaching a hole
        // hid it.
        isMagnetized = false;
        isInMovingArea = false;
        IsInHole = false;
        ballContainer.gameObject.SetActive(true);
        ballContainer.eulerAngles = Vector3.zero;

        //removed collision on start hole
        SphereCollider col = GetComponentInChildren<SphereCollider>();
        // The collider is off during placement, and the ray starts 100 units above the spawn point
        // and goes down against GodRayMask, so the ball lands one radius above the first surface
        // found. If nothing is hit, an error is logged and the spawn point itself plus the radius
        // is used.
        col.enabled = false;
        Vector3 radiusOffset = new Vector3(0, col.radius, 0);

        Vector3 offsetUp = new Vector3(0f, 100f, 0f);
        RaycastHit hit;
        Ray ray = new Ray(spawnPos.transform.position + offsetUp, Vector3.down);
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, GodRayMask, QueryTriggerInteraction.Ignore))
        {
            
            ballRigidbody.transform.position = hit.point + radiusOffset;
        }
        else
        {
            Debug.LogError("God Raycast FAILED!");
            ballRigidbody.transform.position = spawnPos.transform.position + radiusOffset;
        }

        col.enabled = true;



        // Velocity is cleared before the unforced StopMoving below, which also snaps the local
        // player to the ground.
        ballRigidbody.velocity = Vector3.zero;
    if (Spawned != null) {
      Spawned(lastLookDirection);
    }

    if (IsPlayerOrBot()) {
      if (IsPlayer()) {
          // Only the local player's camera is snapped and switched back to gameplay; other balls
          // that are not bots refresh their trail reference instead.
          Manager<CameraManager>.Instance.GameCamera.CameraPosition.SnapInstantly = true;
          Manager<CameraManager>.Instance.SetGameCameraState(CameraManager.GameplaycameraState.Gameplay);
      }
    } else {
      InitializePlayerTrailTrail();
    }

    StopMoving();

    // The trail is restored a moment after the teleport. Invoke finds the method by its string
    // name, so renaming ResetTrails would silently stop this call.
    Invoke("ResetTrails", 0.01f);
  }

  public void InitializePlayerTrailTrail()
  {
    // Uses the first TrailRenderer under trailsContainer and keeps the old reference when none is
    // found.
    TrailRenderer tr = trailsContainer.GetComponentInChildren<TrailRenderer>();
    if (tr != null)
    {
      trailRenderer = tr;
    }
  }

  private void ResetTrails()
  {
    
    // Clears the recorded points before re-enabling so the trail restarts at the ball's current
    // position; hidden balls are skipped.
    if (trailRenderer != null && isPlayerVisible) {
      trailRenderer.Clear();
      trailRenderer.enabled = true;
      trailRenderer.gameObject.SetActive(true);
    }
  }

  private void disableTrail()
  {
        // Unlike ResetTrails this ignores visibility; it is called before every teleport.
        if (trailRenderer != null)
        {
            trailRenderer.Clear();
            trailRenderer.enabled = false;

            trailRenderer.gameObject.SetActive(false);
        }
    }
    #region NETWORKING



    private void UpdateSendMovement()
    {
    }

    /// <summary>
    /// Called when we reach the hole.
    /// </summary>
    public void OnReachHole(Hole fromHole = null) {

        // A hole passed in overrides CurrentHole as the hole being completed.
        Hole hole = CurrentHole;
        if (fromHole != null) {
            hole = fromHole;
        }

        if (BeginHoleReached != null) {
            BeginHoleReached();
        }

        // The flags and shadow are updated before the GameManager check, so they change even when
        // the method returns early there, leaving IsInHole false and the ball visible.
        shouldntUpdateRank = true;
        lastHoleCompleted = true;

        if(ShadowManager != null){
            ShadowManager.Disable();
        }

        if (!GameUtils.IsValidObject(GameManager.Instance)) {
            return;
        }

        // Rush keeps the whole match time in seconds (83500 → 83.5). Standard adds the time since
        // UpdateHoleCounter, so 150000 − 120000 adds 30 seconds.
        if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush) {
            HoleInTime = (GameManager.Instance.GetMatchTime()) * 0.001f;
        }
        else if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard) {
            float timeDiff = (GameManager.Instance.GetMatchTime() - matchTimeFromStartHole) * 0.001f;
            HoleInTime += timeDiff;
        }

        if (IsPlayer()) {
            GolfAnalytics.Instance.OnHoleReached();
        }


        // For a remote player in rush mode the effect plays at PrevHole, and lucky-shot mode plays
        // no effect at all.
        Hole effectHole = null;
        if ( (GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush) && !IsPlayerOrBot())
        {
            effectHole = PrevHole;
        }
        else {
            effectHole = hole;
        }

        if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingLuckyShot) {
            effectHole = null;
        }

        if (effectHole != null)
        {
            List<CustomizationItemData> itemsList = null;

            try
            {
                // Opponent customization is indexed by this player's ID. Any exception while
                // looking up or playing the effect is logged and does not stop the rest of the
                // method. Optimized instances skip the effect.
                if (IsPlayer())
                {
                    itemsList = Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(1).GetEquippedItemsOfType(6);
                }
                else
                {
                    itemsList = Manager<GolfOpponentsCustomizationManager>.Get().opponentCustomizationManagers[(int)ID].GetCustomizationHandlerForSlot(1).GetEquippedItemsOfType(6);
                }

                if(!Optimized && itemsList != null)
                {
                    if (itemsList.Count > 0)
                    {
                        EffectsManager.Instance.AddEffect(itemsList[0].OtherModel.apparence, effectHole.GetHolePos(), 1f, itemsList[0].OtherModel.duration, true);
                    }
                }

               

            }
            catch (Exception e)
            {
                Debug.LogError("problem with Hole Effect " + e.ToString());
            }
        }

        // The 0.9 dimmer applies only to the local "hole_in" sound; remote 3D sounds pass 1.0, and
        // the local hole-in-one sound takes no dimmer.
        float otherPlayerDimmer = (IsPlayer() ? 0.9f : 1.0f);
        if (ShotsCount == 1) {
            if (IsPlayer()) {
                if (GameUtils.IsValidObject(GameAudioManager.Instance)) {
                    GameAudioManager.Instance.PlaySound("hole_in_one", false);
                }
            } else {
                if (AudioRequestsManager.Instance != null && CurrentHole != null) {
                    AudioRequestsManager.Instance.Request3DSound(CurrentHole.GetHoleTrans(), "hole_in_one", 0f, 1.0f, otherPlayerDimmer);
                }
            }
        } else {
            if (IsPlayer()) {
                GameAudioManager.Instance.PlaySound("hole_in", otherPlayerDimmer);
            } else {
                if (AudioRequestsManager.Instance != null && CurrentHole != null) {
                    AudioRequestsManager.Instance.Request3DSound(CurrentHole.GetHoleTrans(), "hole_in", 0f, 1.0f, otherPlayerDimmer);
                }
            }
        }

        if (IsPlayer()) {
            // Tutorial shows the rush flyer first. Otherwise one shot shows the hole-in-one flyer,
            // else rush shows its flyer. Standard mode adds the classic score flyer independently,
            // so a standard hole-in-one shows two flyers.
            if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingTutorial) {
                Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerShow<UIFlyerScoreRush>();
            } else if (shotsCount == 1) {
                Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerShow<UIFlyerHoleInOne>();
            } else if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush) {
                Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerShow<UIFlyerScoreRush>();
            }
            if(GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard){
                Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerShow<UIFlyerScoreClassic>();
            }

            OnReachHoleDelayedCoroutine = StartCoroutine(OnReachHoleDelayed());
        }

        // Only the local player or a bot reports completion, with the id of the hole actually
        // completed.
        if (IsPlayerOrBot() && hole != null) {
            OnHoleCompleted.Send(ID, currentPoints, hole.Id);
        }

        // The ball is hidden and its distance set to infinity last, after all effects and
        // messages.
        IsInHole = true;

        DistanceFromGoal = float.PositiveInfinity;

        ballContainer.gameObject.SetActive(false);
        disableTrail();
    }

    private IEnumerator OnReachHoleDelayed() {
        // Waits GoToAirAfterHole_WaitTime seconds before the aerial camera; the handle is cleared
        // at the end so later cancel attempts do nothing.
        yield return new WaitForSeconds(gameConstantsSO.GoToAirAfterHole_WaitTime);
        Manager<CameraManager>.Instance.SetGameCameraState(CameraManager.GameplaycameraState.Aereal);

        if (OnReachHoleDelayedCoroutine != null) {
            StopCoroutine(OnReachHoleDelayedCoroutine);
            OnReachHoleDelayedCoroutine = null;
        }
    }

    public void UpdateHoleCounter() {
        // The shot count is reset and the current match time stored so that standard mode's next
        // hole time is measured from here; GameManager.Instance must not be null.
        holeCounter++;

        ResetShotsCount();

        // Reset match time count
        matchTimeFromStartHole = GameManager.Instance.GetMatchTime();

        if (EndHoleReached != null) {
            EndHoleReached();
        }
    }

    public void SetIsMagnetized(bool magnetized) {
        // Turning the magnet on releases the body so it can be pulled; turning it off only clears
        // the flag. While it is set, unforced StopMoving calls are declined.
        isMagnetized = magnetized;

        if (magnetized) {
            ballRigidbody.useGravity = true;
            ballRigidbody.isKinematic = false;
        }
    }

    public void SetIsInMovingObjArea(bool inMovingArea) {
        // Same pattern as SetIsMagnetized, for moving-object areas.
        isInMovingArea = inMovingArea;

        if (inMovingArea) {
            ballRigidbody.useGravity = true;
            ballRigidbody.isKinematic = false;
        }
    }

    public void OnReachEndingHole() {
        // Players other than the non-bot local player start listening for hole assignment here.
        if (!IsPlayer() && StageManager.Instance != null)
        {
            StageManager.Instance.CurrentHoleAssigned += OnStageManager_CurrentHoleAssigned;
        }

        // Remote opponents only subscribe; local and bot balls are also frozen, and the local
        // player's aerial camera switch is cancelled.
        if (!IsPlayerOrBot()) {
            return;
        }

        StopMoving();

        if (IsPlayer() && OnReachHoleDelayedCoroutine != null) {
            StopCoroutine(OnReachHoleDelayedCoroutine);
            OnReachHoleDelayedCoroutine = null;
        }
    }

    public void SetTotalScore(int points) {
        // A new score also clears the flag set by OnReachHole.
        TotalScore = points;
        shouldntUpdateRank = false;

        if (ScoreChanged != null) {
            ScoreChanged(TotalScore);
        }
    }

	/// <summary>
	/// Bends the shot to follow the ground: a 0.5-unit ray down finds the surface and its tilt. If
	/// tilted, a second sample is taken ShotAngleCalcDistance ahead, 1 unit down or else 1 unit up.
	/// Example: p1 (0,0,0) and p2 (0,0.05,0.1) give (0,0.447,0.894). Flat ground or no second hit
	/// leaves dir unchanged.
	/// </summary>
	public Vector3 CalculateShotSlope(Vector3 dir){
        RaycastHit shootRaycastHit;
		Vector3 finalDir = dir;
		float angle = 0;

		Vector3 p1 = Vector3.zero;
		Vector3 p2 = Vector3.zero;

        //cast to getthe point where the ball is
		if (Physics.Raycast(ballRigidbody.position, Vector3.down, out shootRaycastHit, 0.5f)){ 
			//get the final angle between the distance of the ground and our trajectory
			angle = Vector3.Angle(Vector3.up, shootRaycastHit.normal);
			p1 = shootRaycastHit.point;
		}

		float castDistance = ShotAngleCalcDistance;

		if (angle > 0) {
			//if we have an angle different from zero (main we are on a hill)
			//then we cast towards our shoot direction to see if we have a hill or a slope
			//and get the direction we should follow

            if(Physics.Raycast(ballRigidbody.position + dir * castDistance, Vector3.down, out shootRaycastHit, 1f)){

                p2 = shootRaycastHit.point;
            }else if(Physics.Raycast(ballRigidbody.position + dir * castDistance, Vector3.up, out shootRaycastHit, 1f)){
                //didn't get the ground lets try from up?

                p2 = shootRaycastHit.point;
            }

            // A zero p2 means neither ray hit, so the direction is kept.
            if(p2 != Vector3.zero){
                finalDir = (p2 - p1).normalized;
                Debug.DrawLine(p1, p2, Color.blue);           
            }



		}

		//we return the modified direction
		return finalDir;
	}

  

    /// <summary>
    /// Local shot gate. With a GameManager it also requires no countdown and enabled input; without
    /// one only the ball state is checked.
    /// </summary>
    public bool CanShoot()
    {
        if (GameUtils.IsValidObject(GameManager.Instance)) {
            return !IsRespawning && !IsMoving() &&
                !IsInHole && !IsMagnetized && !isInMovingArea &&
                !GameManager.Instance.IsInCountDown && Manager<InputsManager>.Instance.IsInputEnable;
        }

        return !IsRespawning && !IsMoving() &&
            !IsInHole && !IsMagnetized && !isInMovingArea;
    }

    /// <summary>
    /// Same ball-state checks as CanShoot, but the input check is replaced by the sudden-death
    /// timer.
    /// </summary>
    public bool BotCanShoot() {
        if (GameUtils.IsValidObject(GameManager.Instance)) {
            return !IsRespawning && !IsMoving() &&
                !IsInHole && !IsMagnetized && !isInMovingArea &&
                !GameManager.Instance.IsInCountDown && !GameManager.Instance.SuddenDeathTimerEnded;
        }

        return !IsRespawning && !IsMoving() &&
            !IsInHole && !IsMagnetized && !isInMovingArea;
    }

    public void OnShoot(float shotPower, Vector3 shotDirection) {

        int powerIdx = PlayerClubStatHandler.IndexOf(ClubStatType.Power) + 1;
        int accuracyIdx = PlayerClubStatHandler.IndexOf(ClubStatType.Accuracy) + 1;
        int guidelineIdx = PlayerClubStatHandler.IndexOf(ClubStatType.Guideline) + 1;

        if (Shot != null) {
            Shot();
        }

        if (GameUtils.IsValidObject(AudioRequestsManager.Instance)) {
            float otherPlayerDimmer = IsPlayer() ? 1f : 0.6f;
            if (AudioRequestsManager.Instance != null) {

                // Sand overrides power bands. Otherwise power below 0.4 plays green, 0.4 up to 0.8
                // yellow, and 0.8 to 1 red, so 0.85 plays hit_red; above 1 no sound plays. Remote
                // shots are quieter at 0.6.
                if (IsOnSand) {
                    AudioRequestsManager.Instance.Request3DSound(BallRigidbody.transform, "sand_hit", 0f, 1.0f, otherPlayerDimmer);
                } else if (shotPower < 0.4f) {
                    AudioRequestsManager.Instance.Request3DSound(BallRigidbody.transform, "hit_green", 0f, 1.0f, otherPlayerDimmer);

                } else if (shotPower >= 0.4f && shotPower < 0.8f) {
                    AudioRequestsManager.Instance.Request3DSound(BallRigidbody.transform, "hit_yellow", 0f, 1.0f, otherPlayerDimmer);
                } else if (shotPower >= 0.8f && shotPower <= 1f) {
                    AudioRequestsManager.Instance.Request3DSound(BallRigidbody.transform, "hit_red", 0f, 1.0f, otherPlayerDimmer);
                }
            }
        }

        // Cancels any deferred teleport, and the camera's facing becomes the look direction for
        // later Spawned events.
        moveAfterTime = -1;
        if (GameUtils.IsValidObject(Manager<CameraManager>.Instance)) {
            lastLookDirection = Manager<CameraManager>.Instance.CameraContainer.forward;
        }

        startShootTime = Time.time;

        // On grass, the local player's slope-corrected direction is written back to InputBall,
        // which is read again below, while a bot's parameter is replaced. Off grass, only the
        // local player gets spin: the cross of the blended direction (scaled to 10) with up, times
        // power.
        if (IsOnGrass) {
            //Raycast to get the slope and we force the ball to go towards that

            if (IsPlayer()) {
                Vector3 correctedDirection = CalculateShotSlope(shotDirection);
                Manager<InputsManager>.Instance.InputBall.CurrentDirection = correctedDirection;
            } else if (IsBot()) {
                shotDirection = CalculateShotSlope(shotDirection);
            }
        } else if (IsPlayer()) {
            Manager<InputsManager>.Instance.InputBall.CurrentDirection = shotDirection;
            ballPhysics.AngularVelocity = Vector3.Cross((shotDirection + ballRigidbody.transform.forward).normalized * 10.0f, Vector3.up) * shotPower;
        }

        shotsCount++;

        isMagnetized = false;
        isInMovingArea = false;

        // Bots use the given power and direction. The local player ignores both parameters and
        // reads InputBall's power and direction, passed through accuracy help. Any other player
        // gets zero velocity.
        Vector3 velocity = Vector3.zero;

        if (IsBot()) {
            velocity = GetInitialVelocity(shotPower, shotDirection);
        } else if (IsPlayer()) {
            float inputPower = Manager<InputsManager>.Instance.InputBall.CurrentShootPower;
            Vector3 newDir = ComputeDirectionBasedOnAccuracy(Manager<InputsManager>.Instance.InputBall.CurrentDirection);
            velocity = GetInitialVelocity(inputPower, newDir);
        }

        ballRigidbody.isKinematic = false;
        ballRigidbody.useGravity = true;
        ballRigidbody.velocity = velocity;
        ballRigidbody.AddTorque(Vector3.zero, ForceMode.VelocityChange);
        ResetTrails();

        // Recorded after the shot starts, so respawns return to where this shot was taken.
        lastSavedPos = BallRigidbody.transform.position;
        if (IsPlayer() && GameUtils.IsValidObject(GolfAnalytics.Instance)) {
            GolfAnalytics.Instance.OnMatchShot();
        }

        if (GameUtils.IsValidObject(GolfNetworkManager.Instance)) {
            if (IsPlayer()) {
                CameraPlanesManager.Instance.OnShotTaken();
            }
            // The shot is sent with the computed velocity only when a network manager is valid.
            OnShotTaken.Send(ID, ballRigidbody.transform.position, velocity);
        }
    }


    /// <summary>
    /// Bends a shot that is heading at the hole magnet towards the nearer hole edge, depending on the club accuracy.
    /// </summary>
    private Vector3 ComputeDirectionBasedOnAccuracy(Vector3 currentDirection)
    {
        // Falls back to any Hole in the scene and gives no help if none exists.
        Hole targetHole = CurrentHole;
        if (targetHole == null) {
            targetHole = FindObjectOfType<Hole>();
            if (targetHole == null) {
                return currentDirection;
            }
        }

        Vector3 holePos = targetHole.GetHolePos();
        // The hole is flattened to ball height, so all angles below are measured in the ball's
        // horizontal plane.
        holePos.y = ballRigidbody.position.y;
        Vector3 toHole = holePos - ballRigidbody.transform.position;

        if (toHole.magnitude <= gameConstantsSO.TooCloseToHelpDistance) {
            return currentDirection;
        }

        RaycastHit hit;
        // Help applies only when a 40-unit ray along the aim hits a collider tagged HoleMagnet.
        if (!Physics.Raycast(ballRigidbody.transform.position, currentDirection, out hit, 40f, AccuracyRayCastLayerMask) ||
            GameUtils.GetTag(hit.collider) != "HoleMagnet") {
            return currentDirection;
        }

        float angleToHole = Vector3.Angle(currentDirection, toHole.normalized);
        // side is toHole rotated 90°, and the edges lie 0.12 on either side of the hole centre.
        Vector3 side = Vector3.RotateTowards(toHole.normalized, -toHole.normalized, Mathf.PI / 2f, 2f);
        float holeWidth = 0.24f;
        Vector3 firstEdge = holePos + side * (holeWidth / 2f);
        Vector3 secondEdge = holePos - side * (holeWidth / 2f);
        Vector3 toSecondEdge = (secondEdge - ballRigidbody.transform.position).normalized;
        Vector3 toFirstEdge = (firstEdge - ballRigidbody.transform.position).normalized;

        bool closerToSecondEdge = Vector3.Angle(toSecondEdge, currentDirection) - angleToHole < 0f;
        bool closerToFirstEdge = Vector3.Angle(toFirstEdge, currentDirection) - angleToHole < 0f;

        //only help when the shot lies between the hole center and exactly one of the edges
        if (closerToSecondEdge == closerToFirstEdge) {
            return currentDirection;
        }

        Vector3 edgeDirection = closerToSecondEdge ? toSecondEdge : toFirstEdge;
        float edgeAngle = Vector3.Angle(edgeDirection, toHole);
        // Example: DegreePerLevel 1.5 and accuracy 4 allow up to 6°. An edge 2° away draws a
        // random help of 2–6°, and RotateTowards turns toward that edge by at most that much
        // without passing it.
        float maxHelpAngle = gameConstantsSO.DegreePerLevel * PlayerClubStatHandler.AccuracyConfig.Value;

        if (edgeAngle <= gameConstantsSO.MinimumHelpingAngleTrigger || edgeAngle < maxHelpAngle) {
            float helpDegrees = UnityEngine.Random.Range(edgeAngle, maxHelpAngle);
            float helpRadians = helpDegrees * Mathf.PI / 180f;
            return Vector3.RotateTowards(currentDirection, edgeDirection, helpRadians, 2.0f).normalized;
        }

        return currentDirection;
    }

    public Vector3 GetInitialVelocity(float shotPower, Vector3 direction) {

        // Speed factor is power plus curve(power) × amplitude. Example: power 0.5, curve value 0.2
        // and amplitude 1 give 0.7 × 34.2 = 23.94 along direction.
        float amp = PlayerClubStatHandler.PowerConfig.Amplitude;
        AnimationCurve curve = PlayerClubStatHandler.PowerConfig.AnimationCurve;

        float res = curve.Evaluate(shotPower) * amp;
        Vector3 velocity = direction * (shotPower + res) * PowMultiplier;

        if (IsOnSand) {
            // On sand, forward keeps the horizontal speed with no vertical part. It is tilted by
            // ShootAngleOnSand degrees about the horizontal axis across the shot, then scaled by
            // the parabolic curve at shotPower.
            Vector3 axis = Vector3.Cross(velocity, Vector3.up);
            Vector3 forward = Vector3.Cross(Vector3.up, axis);
            velocity = Quaternion.AngleAxis(gameConstantsSO.ShootAngleOnSand, axis) * (forward);
            velocity *= PlayerClubStatHandler.ParabolicPowerConfig.AnimationCurve.Evaluate(shotPower);
        }

        return velocity;

    }

    public void OnShootFromNetwork(Vector3 velocity, Vector3 position, float rtt = -1f) {
        // The shot is counted before the IsPlaying check, so it counts even when the ball is not
        // moved.
        shotsCount++;

        if (!IsPlaying) {
            return;
        }

        // The ball jumps to the sender's position and then takes its velocity. lastSavedPos and
        // hit sounds are not updated for network shots.
        ballCollision.UpdateTriggerDetectionCycle();

        ballRigidbody.transform.position = position;

        if (Shot != null) {
            Shot();
        }

        isMagnetized = false;
        isInMovingArea = false;

        ballRigidbody.isKinematic = false;
        ballRigidbody.useGravity = true;
        ballRigidbody.velocity = velocity;
        ResetTrails();
        ballRigidbody.AddTorque(Vector3.zero, ForceMode.VelocityChange);
    }

    #endregion

    public void ResetShotsCount() {
        shotsCount = 0;
    }
    
    public bool RecentlyShot()
    {
        // True for 0.09 s after the last OnShoot.
        if (Time.time - startShootTime < 0.09f) {
            return true;
        }

        return false;
    }

    public void OnQuit() {
        BallPowerHandler.OnGameEnded();
        CheckBallStuck.enabled = false;
        // Unlike OnGameEnded, quitting also stops a pending respawn.
        if (respawnRoutine != null)
        {
            StopCoroutine(respawnRoutine);
            respawnRoutine = null;
        }
    }

    public void OnGameEnded() {
        BallPowerHandler.OnGameEnded();
        CheckBallStuck.enabled = false;
    }

    public void OverrideTerrainBehaviour() {
        ballCollision.OverrideTerrainBehaviour();
    }

    public void RespawnToLastShootPointDelayed(float delay = 0f) {
        // The flag is raised before the remaining checks, so further requests during the delay are
        // ignored; only a local or bot ball starts the coroutine.
        if (IsRespawning)
        {
            return;
        }
        IsRespawning = true;
        if (respawnRoutine != null)
        {
            return;
        }


        if(!IsPlayerOrBot())
        {
            return;
        }
        respawnRoutine = StartCoroutine(RespawnCoroutine(delay));
    }

    /// <summary>
    /// Respawns the to last shoot point.
    /// </summary>
    private IEnumerator RespawnCoroutine(float delay = 0f) {

        // Counts scaled frame time. With delay 0 the loop is skipped and the respawn happens in
        // the same frame.
        float timer = 0f;
        while (timer < delay)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        // The local player gets the out-of-bounds sound and an instant white fade-in, which
        // RespawnToPosition fades out over 0.5 s.
        if (IsPlayer()) {

            if (GameUtils.IsValidObject(GameAudioManager.Instance)) {
                GameAudioManager.Instance.PlaySound("outbound", 0.25f);
            }

            if(UIManager.Instance.Fader != null)
            {
                UIManager.Instance.Fader.FadeIn(0f, Color.white);
            }
            
        }
        RespawnToPosition(lastSavedPos);

        yield return new WaitForEndOfFrame();
        
        // The flag is cleared one frame later, so Update's auto-stop and the shot checks stay
        // blocked through the respawn frame.
        IsRespawning = false;
        respawnRoutine = null;
    }

    public void RespawnToPosition(Vector3 position)
    {
        disableTrail();
        moveAfterTime = -1;

        // Only local and bot balls move; other players just get their trail reset and the Spawned
        // event.
        if (IsPlayerOrBot()) {




            ballRigidbody.transform.position = position;

            IsInHole = false;
            ballContainer.gameObject.SetActive(true);
            ballContainer.eulerAngles = Vector3.zero;
            isMagnetized = false;
            isInMovingArea = false;
            // No ground snap here. When called from RespawnCoroutine IsRespawning is still true,
            // so StopMoving's steep-slope rule does not leave the ball rolling.
            StopMoving(false, false);

            if (IsPlayer()) {
                Manager<CameraManager>.Instance.GameCamera.CameraPosition.SnapInstantly = true;

                if (UIManager.Instance.Fader != null)
                {
                    UIManager.Instance.Fader.FadeOut(0.5f, Color.white);
                }
                
            }
        }

        ResetTrails();

        if (Spawned != null)
        {
            Spawned(lastLookDirection);
        }
    }

    public void RespawnToLastShootPoint()
    {

        // Immediate variant: no delay and no IsRespawning flag. It runs the fade-in whatever the
        // player type, and the trail ends up disabled after RespawnToPosition has reset it.
        if(UIManager.Instance.Fader != null)
        {
            UIManager.Instance.Fader.FadeIn(0f, Color.white);
        }
        

        if (IsPlayerOrBot())
        {
            RespawnToPosition(lastSavedPos);
        }
        disableTrail();
    }

    private void SetupClubInfoForTerrain() {
        TerrainType holeTerrain = TerrainType.Grass;
        // Checks trigger mesh colliders within 0.1 units; later colliders override earlier ones,
        // and Ice is tested after Sand, so a tag containing both yields Ice. Default is Grass.
        Collider[] coll = Physics.OverlapSphere(ballRigidbody.position, 0.1f);

        for (int i = 0; i < coll.Length; i++) {
            MeshCollider tile = coll[i].GetComponent<MeshCollider>();
            if (tile == null) {
                continue;
            }


            if (tile.isTrigger) {
                if (GameUtils.GetTag(tile).Contains("Sand")) {
                    holeTerrain = TerrainType.Sand;
                }

                if (GameUtils.GetTag(tile).Contains("Ice")) {
                    holeTerrain = TerrainType.Ice;
                }
            }
        }

        if (IsPlayer()) {
            UIManager.Instance.Get<UIIngame>().SetupClubInfo(holeTerrain);
        }
    }

    public void SetGraphicElementsEnabled(bool isEnabled) {
        // ResetTrails runs before isPlayerVisible changes, so it sees the previous visibility.
        BallMesh.enabled = isEnabled;

        ResetTrails();
        
        uiObjects.gameObject.SetActive(isEnabled);

        isPlayerVisible = isEnabled;

      ballCollision.DisableAllVfxs();
    }

    public int GetCurrentRank()
    {
      return CurrentRank;
    }

    public float GetDistanceFromCurrentHole() {
        // Straight-line distance, or 0 when there is no hole or rigidbody.
        if (CurrentHole == null || BallRigidbody == null) {
            return 0;
        }

        return Vector3.Distance(BallRigidbody.transform.position, CurrentHole.GetHolePos());
    }

    public void ComputeDistanceOnCurrentGraph() {
        if (CurrentHole == null) {
            return;
        }

        if (BallRigidbody == null) {
            return;
        }

        AIGraph graph = CurrentHole.graph;
        if (graph == null) {
            return;
        }

        PositionOnGraph = BallRigidbody.transform.position;
        List<POI> nodes = graph.Graph.Nodes;
        POI playerNode = null;
        int numNodes = nodes.Count;
        float minPoiDist = float.MaxValue;

        // Picks the nearest node that is not the goal as the search start; Dijkstra delivers the
        // path to ActOnPathOnStop.
        for (int i = 0; i < numNodes; i++) {
            float dist = Vector3.Distance(nodes[i].Position, PositionOnGraph);
            if (nodes[i].Type != POI.NodeType.Goal && dist < minPoiDist) {
                minPoiDist = dist;
                playerNode = nodes[i];
            }
        }

        graph.Graph.Dijkstra(playerNode, graph.Goal, ActOnPathOnStop);
    }

    void ActOnPathOnStop(List<POI> path) {
        POI indexPoint;
        POI endPoint;

        // Uses the path's second node (or the only node), measured horizontally. Example: ball at
        // (0,_,0), node at (3,_,4) with DistanceFromGoal 20 gives 5 + 20 = 25.
        if (path.Count > 1) {
            indexPoint = path[0];
            endPoint = path[1];
        } else {
            indexPoint = endPoint = path[0];
        }

        Vector3 indexPos = indexPoint.Position;
        Vector3 endPos = endPoint.Position;

        indexPos.y = endPos.y;

        Vector3 playerPos = PositionOnGraph;
        playerPos.y = endPos.y;

        DistanceFromGoal = (playerPos - endPos).magnitude + endPoint.DistanceFromGoal;
    }

    public void SetRank(int rank)
    {
        CurrentRank = rank;
        if (RankChanged != null) {
            RankChanged(rank);
      }
    }

    public void UpdateRanking() {
        if (GameManager.Instance.rankManager == null) {
            return;
        }

        if (CurrentHole == null) {
            return;
        }

        // Every ball refreshes its own distance every 0.2 s, but only the local player triggers
        // the global rank recomputation. GameManager.Instance must be non-null, which Update
        // checks.
        updateRankTimer += Time.deltaTime;

        if (updateRankTimer > 0.2f) {
            updateRankTimer = 0;
            ComputeDistanceOnCurrentGraph();

            if (IsPlayer())
            {
                GameManager.Instance.rankManager.UpdateUsersRank();
            }
        }
    }

    #region Monkey
    public void EnableBotAI(golf.ownership_info.level_type botLevel, int matchId, int holeId, int recordId) {
        monkeyAgent.enabled = true;
        monkeyAgent.Mode = MonkeyMode.Playing;

        // Out-of-range levels are clamped between LIGHT_MONKEY and GORILA before being applied;
        // recordId is passed to the agent.
        int botLevelInt = Mathf.Clamp((int)botLevel, (int)golf.ownership_info.level_type.LIGHT_MONKEY, (int)golf.ownership_info.level_type.GORILA);
        monkeyAgent.Type = (golf.ownership_info.level_type)botLevelInt;

        monkeyAgent.OnChangeOwnershipReceived(recordId);

        
    }

    public void DisableBotAI() {
        monkeyAgent.enabled = false;
    }

    public void SimulateFuturePosition(int allMiniminizedTimer) {
        // No simulation runs for a ball already in the hole.
        if (IsInHole) {
            return;
        }

        monkeyAgent.SimulateFuturePosition(allMiniminizedTimer);
    }
    #endregion

    
    /// <summary>
    /// Read by OnReachHole to skip the hole effect.
    /// </summary>
    public bool Optimized { get; set; }
  
    public void OptimizeForEditor()
    {
        Optimized = true;

        BallMesh.enabled = true;
        disableTrail();
        GetComponent<CharacterCustomizationHandler>().enabled = false;
        // Children are found by name, so renaming ShotCursorArrow or ShotTrajectoryHandler would
        // make Find return null.
        transform.Find("ShotCursorArrow").gameObject.SetActive(false);
        transform.Find("ShotTrajectoryHandler").gameObject.SetActive(false);
        uiObjects.gameObject.SetActive(false);
    }


}
