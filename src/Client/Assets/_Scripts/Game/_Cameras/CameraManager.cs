/*
 * A singleton that owns the main camera. Initialize parents the camera under CameraContainer at a
 * configured offset and makes sure it has a GameCamera aimed at the ball. It also picks rotation
 * tuning by input type, records the resulting local pose, and hands that pose to CameraGoAway as
 * its resting position. A state machine with Gameplay and Aereal states is ticked every frame from
 * Update. Entering Gameplay turns input on, and running Aereal lifts the camera toward an offset
 * from the recorded pose. The manager also turns the container to face the player's spawn
 * direction. It forwards rotation input to the GameCamera's CameraRotator, so Initialize must have
 * run before those calls.
 */
using System.Collections;
using System.Collections.Generic;
using DALTETEC.Core;
using UnityEngine;

public class CameraManager : Manager<CameraManager>
{
    /// <summary>
    /// Tuning values that SetDefaultParameter copies into CameraRotator as friction, top speed and
    /// speed multiplier. Name is not read here.
    /// </summary>
    [System.Serializable]
    public struct CameraRotationSettings
    {
        public string Name;
        public float FriciotnMult;
        public float MaxSpeed;
        public float SpeedMult;
    }

    /// <summary>
    /// Awake registers callbacks only for Gameplay and Aereal.
    /// </summary>
    public enum GameplaycameraState
    {
        Gameplay,
        Aereal, //view after reaching the goal
        Cutcene
    }

    public Camera MainCamera;
    public Transform CameraContainer;
    public AmbientCamera AmbientCamera;
    public CameraShake CameraShake;

    /// <summary>
    /// The setter ignores its value. The field is assigned only in Initialize.
    /// </summary>
    public GameCamera GameCamera
    {
        get { return gameCamera; }
        private set { }
    }
    public CameraAutoTracking AutoTracking
    {
        get { return cameraAutoTracking; }
    }

    public bool IsBackgroundCameraDisabledDebug { get; set; }

    /// <summary>
    /// Used to override some camera behaviours while in Lucky shot mode
    /// </summary>
    public bool OverrideInLuckyShotMode { get; set; }

    [Header("GameCAmeraConfig")]
    public List<CameraRotationSettings> RotationSettings;
    /// <summary>
    /// Initialize sets this to entry 0 for Sliding input and entry 1 otherwise.
    /// </summary>
    public CameraRotationSettings currentCamRotationSettings;

    /// <summary>
    /// This default is used when no GameManager exists. Otherwise Initialize replaces it with the
    /// value from game constants.
    /// </summary>
    Vector3 CameraPositionOffset = new Vector3(0, 1.9f, -2.4f);

    /// <summary>
    /// States are registered in Awake and ticked in Update. Their state is read and written through
    /// GetGameCameraState and SetGameCameraState.
    /// </summary>
    FSMObject<CameraManager, GameplaycameraState> GamePlayCameraFSM;

    GameObject GameplayMainTarget;
    GameCamera gameCamera;
    CameraAutoTracking cameraAutoTracking;
    CameraPath cameraPath;

    /// <summary>
    /// The camera's local pose after Initialize has placed it. It is the base for the Aereal target
    /// and for CameraGoAway's resting position.
    /// </summary>
    Vector3 originalPosition;
    Quaternion originalRotation;

    bool isShaking = false;

    #region Monobehaviour

    protected override void Awake()
    {
        base.Awake();

        // Each state gets an enter callback, an exec callback, OnDoNothing as a third callback,
        // and an exit callback.
        GamePlayCameraFSM.AddState(GameplaycameraState.Gameplay,
            new FSMObject<CameraManager, GameplaycameraState>.Function(OnGamePlayEnter),
            new FSMObject<CameraManager, GameplaycameraState>.Function(OnGamePlayExec),
            new FSMObject<CameraManager, GameplaycameraState>.Function(OnDoNothing),
            new FSMObject<CameraManager, GameplaycameraState>.Function(OnGamePlayExit));
        GamePlayCameraFSM.AddState(GameplaycameraState.Aereal,
            new FSMObject<CameraManager, GameplaycameraState>.Function(OnAerealEnter),
            new FSMObject<CameraManager, GameplaycameraState>.Function(OnAerealExec),
            new FSMObject<CameraManager, GameplaycameraState>.Function(OnDoNothing),
            new FSMObject<CameraManager, GameplaycameraState>.Function(OnAerealExit));

        CameraShake = GetComponentInChildren<CameraShake>();
    }

    private void Start()
    {
        // Initialize runs before the event subscriptions, so the camera is placed before any spawn
        // can turn the container.
        Initialize();

        if (GameManager.Instance != null)
        {
            GameManager.Instance.ThePlayer.Spawned += OnPlayer_Spawn;
        }

        if (StageManager.Instance != null)
            StageManager.Instance.AllHolesLoaded += OnStageManager_AllHolesLoaded;
    }

    /// <summary>
    /// On a successful load, the AmbientCamera reference is replaced by one found in the scene. A
    /// failed load leaves the old reference.
    /// </summary>
    private void OnStageManager_AllHolesLoaded(bool success)
    {
        if (success)
            Manager<CameraManager>.Instance.AmbientCamera = FindObjectOfType<AmbientCamera>();
    }

    void Update()
    {
        // The state machine is ticked per rendered frame, so OnAerealExec scales its blend by
        // Time.deltaTime.
        GamePlayCameraFSM.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (GameManager.Instance != null)
        {
            // This removes the subscription made in Start.
            GameManager.Instance.ThePlayer.Spawned -= OnPlayer_Spawn;
        }

        if (StageManager.Instance != null)
            StageManager.Instance.AllHolesLoaded -= OnStageManager_AllHolesLoaded;
    }

    #endregion

    #region Camera API

    /// <summary>
    /// The camera must be parented and moved to the offset before its pose is recorded further
    /// down. Each call also adds another OnAllholesLoaded subscription.
    /// </summary>
    public void Initialize()
    {
        if (MainCamera == null)
        {
            MainCamera = Camera.main;
        }

        if (GameManager.Instance)
        {
            CameraPositionOffset = GameConstants.Instance.GameConstantsSO.CameraPositionOffset;
        }

        // After parenting, the local offset is relative to CameraContainer, which OnPlayer_Spawn
        // rotates.
        MainCamera.transform.parent = CameraContainer.transform;
        MainCamera.transform.localPosition = CameraPositionOffset;

        gameCamera = MainCamera.GetComponent<GameCamera>();

        if (gameCamera == null)
        {
            gameCamera = MainCamera.gameObject.AddComponent<GameCamera>();
        }

        // Once the target is set it is kept, so later calls reuse the same ball.
        if (GameplayMainTarget == null)
        {
            if (GameManager.Instance)
            {
                GameplayMainTarget = GameManager.Instance.ThePlayer.BallRigidbody.gameObject;
            }
            else
            {
                GameplayMainTarget = FindObjectOfType<GolfPlayer>().BallRigidbody.gameObject;
            }
        }

        gameCamera.InitializeGameplayCamera(GameplayMainTarget);

        if (Manager<InputsManager>.Instance != null)
        {
            // When an InputsManager exists, RotationSettings needs at least two entries.
            if( Manager<InputsManager>.Instance.CurrentInputType == InputsManager.CameraInputType.Sliding)
            {
                currentCamRotationSettings = RotationSettings[0];
                gameCamera.CameraRotator.SetDefaultParameter(currentCamRotationSettings);
            }
            else
            {
                currentCamRotationSettings = RotationSettings[1];
                gameCamera.CameraRotator.SetDefaultParameter(currentCamRotationSettings);
            }
        }

        // The pose is recorded after placement and GameCamera setup. It is then pushed to
        // CameraGoAway if one is among the children.
        originalPosition = gameCamera.transform.localPosition;
        originalRotation = gameCamera.transform.localRotation;

        if (GetComponentInChildren<CameraGoAway>())
        {
            GetComponentInChildren<CameraGoAway>().OriginalMainCameraLocalPosition = originalPosition;
        }

        // This puts the state machine in Gameplay, whose enter callback enables input.
        GamePlayCameraFSM.State = GameplaycameraState.Gameplay;
        cameraAutoTracking = GetComponentInChildren<CameraAutoTracking>();

        if (StageManager.Instance)
        {
            StageManager.Instance.AllHolesLoaded += OnAllholesLoaded;
        }
    }

    public void OnAllholesLoaded(bool success)
    {
    }

    void OnPlayer_Spawn(Vector3 direction)
    {
        // In lucky-shot mode the container keeps its current facing.
        if (!OverrideInLuckyShotMode)
        {
            CameraContainer.forward = direction;
        }
    }

    public void UpdateCameraRotation(float inputDist)
    {
        // This and the next two methods forward to the CameraRotator. They need gameCamera, which
        // only Initialize sets.
        gameCamera.CameraRotator.UpdateCameraRotation(inputDist);
    }

    public void UpdateCameraRotationAngle(float angle,float direction, float touchSpeed)
    {
        gameCamera.CameraRotator.UpdateCameraRotationAngle(angle, direction, touchSpeed);
    }

    public void UpdateCameraRotationWhileAiming(float value)
    {
        gameCamera.CameraRotator.UpdateCameraRotationWhileAiming(value);
    }

    public GameplaycameraState GetGameCameraState()
    {
        return GamePlayCameraFSM.State;
    }

    public void SetGameCameraState(GameplaycameraState state)
    {
        GamePlayCameraFSM.State = state;
    }

    public void SetGameplayCameraEnabled(bool enabled)
    {
        MainCamera.enabled = enabled;
    }

    #endregion

    #region Prerender
    /// <summary>
    /// Renders one frame from above a world position, then puts the camera back.
    /// </summary>
    public void PreRenderScene(Vector3 pos)
    {
        StartCoroutine(PreRenderCoroutine(pos));
    }

    private IEnumerator PreRenderCoroutine(Vector3 pos)
    {
        // The far clip plane and the local pose are saved so they can be restored after the frame.
        float far = MainCamera.farClipPlane;
        Vector3 localPos = MainCamera.transform.localPosition;
        Quaternion localRot = MainCamera.transform.localRotation;

        MainCamera.enabled = true;
        MainCamera.transform.position = pos;
        // Looking at a point one unit below makes the camera face straight down.
        MainCamera.transform.LookAt(pos - Vector3.up);
        MainCamera.farClipPlane = 3000;
        // Waiting for the end of the frame lets the frame render with the temporary setup before
        // anything is restored.
        yield return new WaitForEndOfFrame();
        MainCamera.farClipPlane = far;
        MainCamera.transform.localPosition = localPos;
        MainCamera.transform.localRotation = localRot;
        // The camera ends disabled, whatever its state was before the call.
        MainCamera.enabled = false;
    }
    #endregion

    #region FSM functions

    void OnDoNothing(CameraManager camManager)
    {

    }

    #region Gameplay
    void OnGamePlayEnter(CameraManager camManager)
    {
        Manager<InputsManager>.Instance.SetInputEnabled(true);
    }

    void OnGamePlayExec(CameraManager camManager)
    {

    }

    void OnGamePlayExit(CameraManager camManager)
    {
 
    }
    #endregion

    #region  Aereal view after goal
    void OnAerealEnter(CameraManager camManager)
    {
       
    }

    void OnAerealExec(CameraManager camManager)
    {
        if (this.GameCamera == null)
        {
            return;
        }
        var goAwayPosition = GameConstants.Instance.GameConstantsSO.GoToAirAfterHole_Position;

        // In lucky-shot play, while the ball is not in the hole, the other offset from game
        // constants is used.
        if (GameManager.Instance &&
            GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingLuckyShot &&
            !GameManager.Instance.ThePlayer.IsInHole)
        {
            goAwayPosition = GameConstants.Instance.GameConstantsSO.GoToAirAfterHoleTarget_Position;
        }

        // The target is relative to the recorded rest pose, so the camera rises from where
        // Initialize placed it.
        var targetPosition = originalPosition + goAwayPosition;
        var targetRotation = Quaternion.identity;

        var lerpSpeed = GameConstants.Instance.GameConstantsSO.GoToAirAfterHole_lerpSpeed;

        // Each frame the camera closes deltaTime times speed of the gap. At 60 fps with a speed of
        // 3, that is about 5% per frame.
        gameCamera.transform.localPosition = Vector3.Lerp(gameCamera.transform.localPosition, targetPosition, Time.deltaTime * lerpSpeed);
    }

    void OnAerealExit(CameraManager camManager)
    {

    }
    #endregion

    #endregion
}
