/*
 * Tracks what the ball touches and changes its drag, spin, trail effects and sounds to match.
 * Update casts short rays to set IsOnGround and SlopeAngle, switches trail emission and moves the
 * trails to the ball. FixedUpdate stores LastVelocity, which the collision callbacks pass to
 * BallPhysics for spin and use to detect hard bounces. Ground-layer triggers tagged Slope, Ice,
 * Sand or HighGrass set terrainType, shot trajectory and drag, and leaving the matching trigger
 * resets to Grass. The player's Shot, Stopped and Spawned events are subscribed only once all
 * holes load, and they reset per-shot state such as bounce counting and prevTerrainType.
 */
using AudioRequests;
using System.Collections;
using UnityEngine;

public class BallCollision : MonoBehaviour
{
    /// <summary>
    /// Angle in degrees between world up and the last ground normal hit by Update's rays. It keeps
    /// its old value while the ball is airborne.
    /// </summary>
    public float SlopeAngle { get; private set; }

    public bool IsOnGround { get; private set; }
    /// <summary>
    /// Set only in Update's fallback branches, so it is not refreshed when the plain downward ray
    /// hits.
    /// </summary>
    public bool WasOnGround { get; private set; }
    /// <summary>
    /// The Was* properties read prevTerrainType. It is set when the player stops, on the first
    /// terrain trigger after a spawn, and by UpdateTriggerDetectionCycle.
    /// </summary>
    public bool IsOnSand => terrainType == TerrainType.Sand;
    public bool WasOnSand => prevTerrainType == TerrainType.Sand;

    public bool IsOnIce => terrainType == TerrainType.Ice;
    public bool WasOnIce => prevTerrainType == TerrainType.Ice;

    public bool IsOnGrass => terrainType == TerrainType.Grass;
    public bool WasOnGrass => prevTerrainType == TerrainType.Grass;

    public bool IsOnSlope => terrainType == TerrainType.Slope;
    public bool WasOnSlope => prevTerrainType == TerrainType.Slope;

    public bool IsOnHighGrass => terrainType == TerrainType.HighGrass;
    public bool WasOnHighGrass => prevTerrainType == TerrainType.HighGrass;

    /// <summary>
    /// Set by a hard downward bounce in OnCollisionEnter and cleared when the player stops. Sand
    /// entry uses it to choose which sound to play.
    /// </summary>
    public bool CameFromHeaven { get; private set; }
    /// <summary>
    /// Captured in FixedUpdate before the collision callbacks run. By then the rigidbody velocity
    /// already includes the contact response, so this field keeps the pre-impact value.
    /// </summary>
    public Vector3 LastVelocity { get; private set; }

    public TerrainType TerrainType => terrainType;
    public TerrainType PrevTerrainType => prevTerrainType;

    /// <summary>
    /// Last contact point from OnCollisionStay, not updated while the player has recently shot. It
    /// starts at zero, so before any contact Update's fallback ray points toward the world origin.
    /// </summary>
    Vector3 lastCollisionStayPoint = Vector3.zero;

    Vector3 lastCollisionEnterPoint;

    GolfPlayer player;
    Rigidbody playerRigidbody;
    BallPhysics ballphysics;


    TerrainType terrainType;
    TerrainType prevTerrainType;

    ParticleSystem[] iceTrailVfx;
    ParticleSystem[] iceBrakerTrailVfx;
    ParticleSystem[] sandTrailVfx;
    ParticleSystem[] highGrassTrailVfx;

    AudioSource iceBreakerAudioSource;
    AudioSource woodRollAudioSource;

    /// <summary>
    /// Counts extra entries into overlapping ground triggers with the current terrain's tag.
    /// Example: enter Sand A (terrain Sand), enter Sand B (1), exit A (back to 0, no reset), exit B
    /// (reset to Grass).
    /// </summary>
    int skipTrigger;
    /// <summary>
    /// True from a spawn until the first terrain trigger or the next shot. While true it forces
    /// IsOnGround and suppresses terrain entry effects.
    /// </summary>
    bool spawned;
    bool isRespawning;
    bool thereWasASandImpact;

    /// <summary>
    /// Armed when shooting from sand. It halves the velocity on the first hard bounce that lands on
    /// grass.
    /// </summary>
    bool isFirstBounceAfterSand;
    /// <summary>
    /// Squared speed when the wood roll sound started. Later volume is scaled relative to it.
    /// </summary>
    float startSqrVelocity;


    bool canPlayRampSound = true;
    /// <summary>
    /// Seconds left in the ramp sound cooldown.
    /// </summary>
    float ballRampSoundremainingTime;
    /// <summary>
    /// True from a shot until the first ground bounce has been handled.
    /// </summary>
    bool firstImpactOnGround;
    float bounceCount;
    /// <summary>
    /// Reset to true when the player stops, and cleared when the first bounce impulse is too weak.
    /// </summary>
    bool canOverride;

    /// <summary>
    /// Bots read their own constants set; before Start assigns player, the default set is used. It
    /// is re-evaluated on every access.
    /// </summary>
    private GameConstantsSO gameConstantsSO =>  player == null ? GameConstants.Instance.GameConstantsSO :  player.IsBot() ? GameConstants.Instance.GameConstantsSOForMonkeys : GameConstants.Instance.GameConstantsSO;

    //Sounds Balance Variables
    float volumeBaseOffset = 0.2f;
    float ballRampSoundWaitTime = 5f;

    /// <summary>
    /// One cached one-second wait, reused by every WaitForRespawn run.
    /// </summary>
    readonly WaitForSeconds waitForRespawnCoroutine = new WaitForSeconds(1f);

    /// <summary>
    /// If there is no StageManager, the load handler is called at once, so event subscriptions and
    /// trail setup still happen.
    /// </summary>
    void Start()
    {
        player = GetComponentInParent<GolfPlayer>();
        playerRigidbody = GetComponent<Rigidbody>();
        ballphysics = GetComponent<BallPhysics>();

        // Runs after player is assigned, so bots get their own base drag.
        playerRigidbody.drag = gameConstantsSO.BallBaseDrag;

        if (StageManager.Instance)
        {
            StageManager.Instance.AllHolesLoaded += OnAllHolesLoaded;
        }
        else
        {
            OnAllHolesLoaded(true);
        }
    }

    void Update()
    {
        // Counts down the ramp sound cooldown and re-arms the flag when it runs out.
        if (!canPlayRampSound)
        {
            ballRampSoundremainingTime -= Time.deltaTime;
            if (ballRampSoundremainingTime <= 0)
            {
                canPlayRampSound = true;
            }
        }

        // A short downward ray that ignores triggers marks the ball as grounded. Example: flat
        // ground has normal (0,1,0), giving an angle of 0; a 30° incline gives 30.
        if (Physics.Raycast(playerRigidbody.transform.position, Vector3.down, out RaycastHit hit, 0.12f, player.GodRayMask, QueryTriggerInteraction.Ignore))
        {
            var slopeAngle = Vector3.Angle(Vector3.up, hit.normal);

            SlopeAngle = slopeAngle;
            IsOnGround = true;
        }
        else
        {
            // Fallback ray toward the last contact point, which catches walls and steep faces
            // where the downward ray misses.
            Vector3 dir = (lastCollisionStayPoint - playerRigidbody.transform.position).normalized;
            var isAirborne = true;
            if (Physics.Raycast(playerRigidbody.transform.position, dir, out hit, 0.11f, player.GodRayMask, QueryTriggerInteraction.Ignore))
            {
                var slopeAngle = Vector3.Angle(Vector3.up, hit.normal);

                SlopeAngle = slopeAngle;
                WasOnGround = IsOnGround;
                IsOnGround = true;
                isAirborne =false;
            }

            
            // Leaving the ground on a nonzero slope, off sand, fast enough upward, plays the ramp
            // sound once nothing of that name is already playing.
            if (isAirborne)
            {
                WasOnGround = IsOnGround;
                IsOnGround = false;

                if (WasOnGround && !IsOnGround && !IsOnSand && SlopeAngle != 0f)
                {
                    if (playerRigidbody.velocity.y > gameConstantsSO.BallRampSoundSqrMagnetudeThreshold && GameAudioManager.Instance != null && !GameAudioManager.Instance.IsPlayingSound("ball_ramp"))
                    {
                        canPlayRampSound = false;
                        ballRampSoundremainingTime = ballRampSoundWaitTime;

                        AudioRequestsManager.Instance.Request3DSound(player.BallRigidbody.transform, "ball_ramp", 0f, 1f, 0.3f);
                    }
                }
            }
           
        }

        // A freshly spawned ball counts as grounded even before any ray hits.
        if (spawned)
        {
            IsOnGround = true;
        }

        // Trails are handled only when not Optimized. The ice trail is turned on here only when
        // grounded on ice and not respawning. Sand and high grass trails are only turned off here,
        // since trigger entry turns them on.
        if (!player.Optimized)
        {
            // disable trails if we're not on ice or falling
            if (IsOnIce == false || IsOnGround == false)
            {
                SetupVfx(iceTrailVfx, false);
                SetupVfx(iceBrakerTrailVfx, false);

                if (iceBreakerAudioSource != null && iceBreakerAudioSource.isPlaying)
                {
                    iceBreakerAudioSource.Stop();
                }
            }
            else if (isRespawning == false)
            {
                SetupVfx(iceTrailVfx, true);
            }

            if (IsOnSand == false || IsOnGround == false)
            {
                SetupVfx(sandTrailVfx, false);
            }

            if (IsOnHighGrass == false || IsOnGround == false)
            {
                SetupVfx(highGrassTrailVfx, false);
            }

            // move trails to rigidbody position
            if (iceTrailVfx != null && iceTrailVfx[0] != null)
            {
                // Element 0 is the root's own ParticleSystem when it has one, because
                // GetComponentsInChildren lists the root first. Moving it carries its child
                // systems along.
                iceTrailVfx[0].transform.position = playerRigidbody.transform.position;
            }

            if (iceBrakerTrailVfx != null && iceBrakerTrailVfx[0] != null)
            {
                iceBrakerTrailVfx[0].transform.position = playerRigidbody.transform.position;
            }

            if (sandTrailVfx != null && sandTrailVfx[0] != null)
            {
                sandTrailVfx[0].transform.position = playerRigidbody.transform.position;
            }

            if (highGrassTrailVfx != null && highGrassTrailVfx[0] != null)
            {
                highGrassTrailVfx[0].transform.position = playerRigidbody.transform.position;
            }
        }

        // Each new shot clears the flag, so the next sand trigger entry can spawn its own impact
        // effect.
        if (player.RecentlyShot())
        {
            thereWasASandImpact = false;
        }
    }

    void FixedUpdate()
    {
        LastVelocity = playerRigidbody.velocity;

        // A kinematic ball gets zero spin, so BallPhysics stops turning its transform.
        if(playerRigidbody.isKinematic)
        {
            ballphysics.AngularVelocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Removing player handlers that were never added, when the load failed, is a no-op in C#.
    /// </summary>
    void OnDestroy()
    {
        if (StageManager.Instance)
        {
            StageManager.Instance.AllHolesLoaded -= OnAllHolesLoaded;
        }

        player.Shot -= OnPlayerShot;
        player.Stopped -= OnPlayerStopped;
        player.Spawned -= OnPlayerSpawned;
    }

    //PHISIC INTERACTIONS
    void OnCollisionEnter(Collision collision)
    {
        // Downward speed before impact above the threshold. Example: LastVelocity.y = -4 with a
        // threshold of 2 gives 4 > 2, true.
        bool bounceBehaviour = LastVelocity.y * -1f > gameConstantsSO.BounceOnGroundRecognitionThreshold;
        // The dot of unit vectors is the cosine of the angle between them. Example: a 45° limit
        // gives 0.707, and a normal tilted 30° gives 0.866, so it counts as ground.
        bool groundRecognized = Vector3.Dot(collision.contacts[0].normal, Vector3.up) > Mathf.Cos(gameConstantsSO.GroundRecognitionAngle * Mathf.Deg2Rad);

        // Hitting the Environment layer schedules a respawn at the last shot point after 0.6 s.
        // This is skipped during a lucky shot; without a GameManager the respawn always happens.
        if (GameManager.Instance != null)
        {
            if( collision.collider.gameObject.layer == LayerMask.NameToLayer("Environment") && GameManager.Instance.CurrentGameState != GameState.GameStateTypes.PlayingLuckyShot)
            {
                player.RespawnToLastShootPointDelayed(0.6f);
            }
        }
        else if (collision.collider.gameObject.layer == LayerMask.NameToLayer("Environment"))
        {
            player.RespawnToLastShootPointDelayed(0.6f);
        }

        // Spin comes from the pre-impact velocity, and ice adds its angular drag factor. Sand and
        // HighGrass get no spin update here.
        if (IsOnIce)
        {
            ballphysics.ResolveCollision(LastVelocity, collision.contacts[0].normal, gameConstantsSO.BallAngularDragOnIce);
        }

        if (IsOnGrass || IsOnSlope)
        {
            ballphysics.ResolveCollision(LastVelocity, collision.contacts[0].normal);
        }

        // On a strong impact the direction becomes the incoming direction mirrored about the
        // contact normal, and the current speed is kept. Example: incoming (0.707,-0.707,0) on
        // flat ground becomes (0.707,0.707,0).
        if (collision.impulse.magnitude > 1f)
        {
            Vector3 reflection = Vector3.Reflect(LastVelocity.normalized, collision.contacts[0].normal);
            playerRigidbody.velocity = playerRigidbody.velocity.magnitude * reflection;

            // Play Reflection SOUNDS
            if (AudioRequestsManager.Instance != null)
            {
                // Grass and untagged surfaces share the green bounce sound.
                if (GameUtils.GetTag(collision.collider.gameObject) == "Grass" || GameUtils.GetTag(collision.collider.gameObject) == "Untagged")
                {
                    AudioRequestsManager.Instance.Request3DSound(
                        player.BallRigidbody.transform,
                        "bounce_green", 0f, 1f, 1.5f);
                }

                if (GameUtils.GetTag(collision.collider.gameObject) == "Wood")
                {
                    AudioRequestsManager.Instance.Request3DSound(
                        player.BallRigidbody.transform,
                        "bounce_wood", 0f, 1f, 1.5f);
                }


                if (GameUtils.GetTag(collision.collider.gameObject) == "Ice")
                {
                    AudioRequestsManager.Instance.Request3DSound(
                        player.BallRigidbody.transform,
                        "bounce_ice", 0f, 1f, 1.5f);
                }

            }

            if (bounceBehaviour)
            {
                CameFromHeaven = true;

                if (IsOnGrass && WasOnSand && isFirstBounceAfterSand)
                {
                    playerRigidbody.velocity *= 0.5f; // very approx
                    isFirstBounceAfterSand = false;
                }
            }
        }

        // A hard bounce on a surface within the ground angle.
        if (bounceBehaviour && groundRecognized)
        {
            if (collision.collider.gameObject.layer == LayerMask.NameToLayer("Ground") && gameConstantsSO.EnableBounceOverride)
            {
                bounceCount++;

                // First bounce after a shot: a strong vertical impulse removes drag, and a weak
                // one disables the override until the player stops.
                if (firstImpactOnGround)
                {
                    if (collision.impulse.y > gameConstantsSO.ImpulseOnBounceThreshold)
                    {
                        player.BallRigidbody.drag = 0;
                    }
                    else
                    {
                        canOverride = false;
                    }
                }

                // X and Z are scaled only on later bounces, while the first bounce writes the
                // velocity back unchanged. Example: 0.9 and 0.1 on the second bounce (count 2)
                // give a factor of 0.7. Vertical speed is never scaled.
                if (canOverride)
                {
                    Vector3 vel = player.BallRigidbody.velocity;

                    if (!firstImpactOnGround)
                    {
                        vel.z *= gameConstantsSO.VelocityMagnitudeOnFirstBounce - gameConstantsSO.VelocityMultiplierOnEachBounce * bounceCount;
                        vel.x *= gameConstantsSO.VelocityMagnitudeOnFirstBounce - gameConstantsSO.VelocityMultiplierOnEachBounce * bounceCount;
                    }

                    player.BallRigidbody.velocity = vel;
                }

                firstImpactOnGround = false;

               
            }

            // Starts one radius above the ball and also hits triggers, so it can find both the
            // sand volume and the ground collider below.
            Ray ray = new Ray(player.BallRigidbody.transform.position + player.BallRadius * Vector3.up, Vector3.down);
            RaycastHit[] hits = Physics.RaycastAll(ray, 0.2f, player.GodRayMask, QueryTriggerInteraction.Collide);

            bool isOnSand = false;
            bool groundHit = false;
            RaycastHit hit;

            for (int i = 0; i < hits.Length; i++)
            {
                hit = hits[i];

                if (hit.collider.isTrigger && GameUtils.GetTag(hit.collider) == "Sand")
                {
                    isOnSand = true;
                }

                if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
                {
                    groundHit = true;
                }
            }

            // Inside sand above ground the ball is stopped, then snapped onto the surface.
            if (isOnSand && groundHit)
            {
                player.StopMoving(true, false);
                //while sand limit chance to get out inside sand

                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine(MoveOnGround());
                }
            }

            if(!player.Optimized && IsOnSand)
            {
                thereWasASandImpact = true;
                // Maps the impulse from -5..10 onto 0..1. Example: 5 gives 10/15 ≈ 0.67, and 10 or
                // more gives 1.
                float effectMagnitude = Mathf.InverseLerp(-5f, 10f, collision.impulse.magnitude);

                EffectsManager.Instance.AddEffect("Fx_SandImpactBig", playerRigidbody.transform.position, effectMagnitude);
            }
        }
    }

    /// <summary>
    /// After one frame, places the ball's center one radius along the normal of any surface within
    /// 0.5 below it.
    /// </summary>
    private IEnumerator MoveOnGround()
    {
        yield return null;

        Ray r = new Ray(playerRigidbody.transform.position, Vector3.down);

        if (Physics.Raycast(r, out RaycastHit hit, 0.5f, player.GodRayMask, QueryTriggerInteraction.Ignore))
        {
            player.BallRigidbody.transform.position = hit.point + hit.normal * player.BallRadius;
        }
    }

    /// <summary>
    /// Spin is refreshed on every contact step, just like on entry.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        if (IsOnIce)
        {
            ballphysics.ResolveCollision(LastVelocity, collision.contacts[0].normal, gameConstantsSO.BallAngularDragOnIce);
        }

        if (IsOnGrass || IsOnSlope)
        {
            ballphysics.ResolveCollision(LastVelocity, collision.contacts[0].normal);
        }

        // Right after a shot the contact point is left unchanged, so Update's fallback ray keeps
        // the previous target.
        if (player.RecentlyShot())
        {
            return;
        }

        lastCollisionStayPoint = collision.contacts[0].point;
    }

    void OnTriggerEnter(Collider collider)
    {
        //HIT GROUND NO TRIGGER
        if (collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            // Re-entering the current terrain type only bumps the counter, so entry effects do not
            // repeat. A Grass-tagged trigger while on Grass is counted this way.
            if (GameUtils.GetTag(collider) == terrainType.ToString())
            {
                skipTrigger++;
                return;
            }

            string tag = GameUtils.GetTag(collider.gameObject);
            // Tags without a case keep grass drag and do not change terrainType.
            float terrainBehaviourCoef = gameConstantsSO.GrassDragCoeff;

            switch (tag)
            {
                case "Slope":
                    SetupTerrainBehaviour(TerrainType.Slope);
                    player.SetShotTrajectory(ShotTrajectoryType.Simple);
                    terrainBehaviourCoef = gameConstantsSO.SlopeDragCoeff;

                    // The first terrain after a spawn also becomes the previous terrain, and entry
                    // effects are skipped.
                    if (spawned)
                    {
                        spawned = false;
                        prevTerrainType = TerrainType.Slope;
                    }

                    break;

                case "Ice":
                    SetupTerrainBehaviour(TerrainType.Ice);
                    player.SetShotTrajectory(ShotTrajectoryType.Simple);
                    terrainBehaviourCoef = gameConstantsSO.IceDragCoeff;

                    if (spawned)
                    {
                        spawned = false;
                        prevTerrainType = TerrainType.Ice;
                    }

                    if (isRespawning == false)
                    {
                        SetupVfx(iceTrailVfx, true);
                    }
                    break;

                case "Sand":
                    SetupTerrainBehaviour(TerrainType.Sand);
                    player.SetShotTrajectory(ShotTrajectoryType.Parabolic);
                    terrainBehaviourCoef = gameConstantsSO.SandDragCoeff;

                    if (spawned)
                    {
                        spawned = false;
                        prevTerrainType = TerrainType.Sand;
                    }
                    else
                    {
                        SetupVfx(sandTrailVfx, true);
                        if( AudioRequestsManager.Instance != null)
                        {
                            if (CameFromHeaven == true)
                            {
                                AudioRequestsManager.Instance.Request3DSound(
                                    player.BallRigidbody.transform,
                                    "sand_ball_bounce",
                                    fSpatialBlend: 1.0f);
                            }
                            else
                            {
                                AudioRequestsManager.Instance.Request3DSound(
                                    player.BallRigidbody.transform,
                                    "sand_ball",
                                    fSpatialBlend: 1.0f);
                            }
                        }
                    }
               

                    if (!player.Optimized && thereWasASandImpact == false)
                    {
                        // A fixed magnitude of (1+5)/15 = 0.4, used when no impact effect has come
                        // from OnCollisionEnter since the last shot.
                        float effectMagnitude = Mathf.InverseLerp(-5f, 10f, 1f);
                        EffectsManager.Instance.AddEffect("Fx_SandImpactBig", playerRigidbody.transform.position, effectMagnitude);
                    }

                    break;

                case "HighGrass":
                    SetupTerrainBehaviour(TerrainType.HighGrass);
                    player.SetShotTrajectory(ShotTrajectoryType.Simple);
                    terrainBehaviourCoef = gameConstantsSO.HighGrassDragCoeff;

                    if (spawned)
                    { 
                        spawned = false;
                        prevTerrainType = TerrainType.HighGrass;
                    }
                    else
                    {
                        SetupVfx(highGrassTrailVfx, true);
                    }
                    break;
            }

            // Example: base drag 0.5 with a coefficient of 3 gives 1.5.
            playerRigidbody.drag = gameConstantsSO.BallBaseDrag * terrainBehaviourCoef;
        }

        //HIT WOOD TRIGGER SOUND FX
        if (GameUtils.GetTag(collider.gameObject) == "Wood" && AudioRequestsManager.Instance != null)
        {
            //first time:
            if (woodRollAudioSource == null)
            {
                woodRollAudioSource = AudioRequestsManager.Instance.Request3DSound(
                    player.BallRigidbody.transform,
                    "wood_ball_roll");

                startSqrVelocity = playerRigidbody.velocity.sqrMagnitude;
            }
            else if (!woodRollAudioSource.isPlaying)
            {
                woodRollAudioSource = AudioRequestsManager.Instance.Request3DSound(
                    player.BallRigidbody.transform,
                    "wood_ball_roll");

                startSqrVelocity = playerRigidbody.velocity.sqrMagnitude;
            }
            else
            {
                float sqrVelocity = playerRigidbody.velocity.sqrMagnitude;
                woodRollAudioSource.volume = sqrVelocity / startSqrVelocity + volumeBaseOffset;
            }
        }
    }

    void OnTriggerStay(Collider collider)
    {
        if (GameUtils.GetTag(collider.gameObject) == "Wood")
        {
            //Rolling SOUND WOOD FX
            if (playerRigidbody.velocity.sqrMagnitude > 0.1f)
            {
                //while rolling SOUND WOOD FX
                if (AudioRequestsManager.Instance != null)
                {
                    if (woodRollAudioSource == null)
                    {
                        woodRollAudioSource = AudioRequestsManager.Instance.Request3DSound(
                            player.BallRigidbody.transform,
                            "wood_ball_roll");

                        startSqrVelocity = playerRigidbody.velocity.sqrMagnitude;
                    }
                    else if (!woodRollAudioSource.isPlaying)
                    {
                        woodRollAudioSource = AudioRequestsManager.Instance.Request3DSound(
                            player.BallRigidbody.transform,
                            "wood_ball_roll");

                        startSqrVelocity = playerRigidbody.velocity.sqrMagnitude;
                    }
                    else
                    {
                        float sqrVelocity = playerRigidbody.velocity.sqrMagnitude;
                        woodRollAudioSource.volume = sqrVelocity / startSqrVelocity + volumeBaseOffset;
                    }
                }
            }
            else
            {
                //no moving SOUND FX
                if (woodRollAudioSource != null && woodRollAudioSource.isPlaying)
                {
                    woodRollAudioSource.Stop();
                }
            }
        }
    }

    void OnTriggerExit(Collider collider)
    {
        //HIT GROUND NO TRIGGER
        if (collider.gameObject.layer == LayerMask.NameToLayer("Ground")
            && GameUtils.GetTag(collider) == terrainType.ToString())
        {
            // Exiting one of several overlapping same-tag triggers only uses up a counted extra
            // entry. The last exit resets to Grass.
            if (skipTrigger > 0)
            {
                skipTrigger--;
                return;
            }

            ResetTerrainBehaviour();
        }

        //EXIT WOOD TRIGGER SOUND FX
        if (GameUtils.GetTag(collider.gameObject) == "Wood")
        {
            if (woodRollAudioSource != null && woodRollAudioSource.isPlaying)
            {
                woodRollAudioSource.Stop();
            }
        }
    }

    /// <summary>
    /// A failed load does nothing, so the player events stay unsubscribed.
    /// </summary>
    void OnAllHolesLoaded(bool success)
    {
        if (success == false)
        {
            return;
        }

        ResetTerrainBehaviour();

        player.Shot += OnPlayerShot;
        player.Stopped += OnPlayerStopped;
        player.Spawned += OnPlayerSpawned;

        if (!player.Optimized)
        {
            // Trail instances are created at the origin; Update moves them to the ball every
            // frame.
            var iceTrailVfxInstance = EffectsManager.Instance.AddEffect("Fx_IceTrail", Vector3.zero, 1f);

            if (iceTrailVfxInstance)
            {
                iceTrailVfx = iceTrailVfxInstance.GetComponentsInChildren<ParticleSystem>(true);
            }

            var iceBreakerTrailVfxInstance = EffectsManager.Instance.AddEffect("Fx_IceBrakerTrail", Vector3.zero, 1f);

            if (iceBreakerTrailVfxInstance)
            {
                iceBrakerTrailVfx = iceBreakerTrailVfxInstance.GetComponentsInChildren<ParticleSystem>(true);
            }

            var sandTrailVfxInstance = EffectsManager.Instance.AddEffect("Fx_SandTrail", Vector3.zero, 1f);

            if (sandTrailVfxInstance)
            {
                sandTrailVfx = sandTrailVfxInstance.GetComponentsInChildren<ParticleSystem>(true);
            }

            DisableAllVfxs();
        }
    }

    public void DisableAllVfxs()
    {
        SetupVfx(iceTrailVfx, false);
        SetupVfx(iceBrakerTrailVfx, false);
        SetupVfx(sandTrailVfx, false);
        SetupVfx(highGrassTrailVfx, false);
    }

    /// <summary>
    /// Null arrays are ignored and Optimized forces emission off. Setting the emission module's
    /// property changes the particle system itself.
    /// </summary>
    void SetupVfx(ParticleSystem[] vfx, bool enabled)
    {
        if (vfx == null)
        {
            return;
        }

        if (player.Optimized)
        {
            enabled = false;
        }

        foreach (ParticleSystem particle in vfx)
        {
            // don't know why but unity destroys particle systems that get added under ball on scene load
            // because of that some trails stop emitting particles after level reload
            if (particle != null)
            {
                var emission = particle.emission;
                emission.enabled = enabled;
            }
        }
    }

    void OnPlayerSpawned(Vector3 direction)
    {
        // Resets to Grass and blocks the ice trail for one second. If the object is inactive,
        // isRespawning stays true until a later spawn runs the coroutine.
        spawned = true;

        ResetTerrainBehaviour();

        isRespawning = true;

        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitForRespawn());
        }
    }

    IEnumerator WaitForRespawn()
    {
        yield return waitForRespawnCoroutine;

        // Turns the ice trail on regardless of terrain; Update turns it off again next frame
        // unless the ball is grounded on ice.
        isRespawning = false;
        SetupVfx(iceTrailVfx, true);
    }

    void OnPlayerShot()
    {
        // Arms the first-bounce logic for this shot.
        firstImpactOnGround = true;

        Vector3 normalEffectPos = player.BallRigidbody.transform.position + Vector3.up * 0.15f;

        if (!player.Optimized && EffectsManager.Instance && GameManager.Instance)
        {
            if (player.IsOnSand)
            {
                // Example: a shot power of 0.6 gives 0.3, clamped up to 0.5.
                EffectsManager.Instance.AddEffect("Fx_SandImpactBig", playerRigidbody.transform.position, Mathf.Clamp(InputsManager.Instance.InputBall.CurrentShootPower * 0.5f, 0.5f, 1f));
            }
            else if(player.IsPlayer())
            {
                if (InputsManager.Instance.InputBall.CurrentShootPower > 0.8f)
                {
                    EffectsManager.Instance.AddEffect("Fx_ShotPower", normalEffectPos, 1f);
                }
                else if (InputsManager.Instance.InputBall.CurrentShootPower > 0.6f)
                {
                    EffectsManager.Instance.AddEffect("Fx_ShotNormal", normalEffectPos, 1f);
                }
            }
        }

        spawned = false;
        SetupVfx(sandTrailVfx, false);

        // A shot from sand flies with no drag and marks the first grass bounce for halving.
        if (IsOnSand)
        {
            playerRigidbody.drag = 0;
            isFirstBounceAfterSand = true;
        }
    }

    void OnPlayerStopped()
    {
        // Takes a snapshot of the terrain, restores the resting effects and drag, and re-arms the
        // bounce override for the next shot.
        prevTerrainType = terrainType;
        CameFromHeaven = false;

        if (IsOnIce && isRespawning == false)
        {
            SetupVfx(iceTrailVfx, true);
        }

        if (IsOnGround && IsOnGrass)
        {
            playerRigidbody.drag = gameConstantsSO.BallBaseDrag * gameConstantsSO.GrassDragCoeff;
        }

        SetupVfx(iceBrakerTrailVfx, false);
        SetupVfx(sandTrailVfx, false);

        if (iceBreakerAudioSource != null && iceBreakerAudioSource.isPlaying)
        {
            iceBreakerAudioSource.Stop();
        }

        if (woodRollAudioSource != null && woodRollAudioSource.isPlaying)
        {
            woodRollAudioSource.Stop();
        }

        bounceCount = 0;
        canOverride = true;
    }

    /// <summary>
    /// Back to Grass with the skip count cleared. A ball that left sand mid-flight keeps zero drag,
    /// unless it has just spawned.
    /// </summary>
    public void ResetTerrainBehaviour()
    {
        SetupTerrainBehaviour(TerrainType.Grass);
        skipTrigger = 0;

        player.SetShotTrajectory(ShotTrajectoryType.Simple);

        if (WasOnSand && !spawned)
        {
            playerRigidbody.drag = 0;
        }
        else
        {
            playerRigidbody.drag = gameConstantsSO.BallBaseDrag * gameConstantsSO.GrassDragCoeff;
        }
    }

    void SetupTerrainBehaviour(TerrainType type)
    {
        terrainType = type;
    }

    /// <summary>
    /// On ice, swaps the normal trail for the ice breaker trail, starts its sound if it is not
    /// playing, and applies ice breaker drag. Anywhere else it applies grass drag.
    /// </summary>
    public void OverrideTerrainBehaviour()
    {
        if (IsOnIce)
        {
            SetupVfx(iceTrailVfx, false);
            SetupVfx(iceBrakerTrailVfx, true);

            if (AudioRequestsManager.Instance != null)
            {
                if (iceBreakerAudioSource == null)
                {
                    iceBreakerAudioSource = AudioRequestsManager.Instance.Request3DSound(
                        player.BallRigidbody.transform,
                        "icebreaker");
                }
                else if (!iceBreakerAudioSource.isPlaying)
                {
                    iceBreakerAudioSource = AudioRequestsManager.Instance.Request3DSound(
                        player.BallRigidbody.transform,
                        "icebreaker");
                }
            }

            playerRigidbody.drag = gameConstantsSO.BallBaseDrag * gameConstantsSO.IceBrakerCoeff;
        }
        else
        {
            playerRigidbody.drag = gameConstantsSO.BallBaseDrag * gameConstantsSO.GrassDragCoeff;
        }
    }

    /// <summary>
    /// Makes the Was* properties match the current terrain until the next change.
    /// </summary>
    public void UpdateTriggerDetectionCycle()
    {
        prevTerrainType = terrainType;
    }
}
