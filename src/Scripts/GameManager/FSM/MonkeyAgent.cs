/*
 * Drives a golf bot ball through a small state machine with two action states and a wait state,
 * reacting to the ball's Spawned, Stopped and hole-reached events. In Learning mode it aims each
 * shot from an AIGraph shortest path, line of sight and fan raycasts, keeps only productive shots
 * in a MonkeyPath, and saves that path as a record when the hole is reached within the par bounds.
 * In Playing and Testing modes it replays a stored record shot by shot, waiting for moving
 * obstacles to match the recorded state, then aims straight at the hole once the recorded shots
 * run out. Setup starts from AllHolesLoaded or from an ownership change, and results leave through
 * the HoleReached and Discarded events.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class MonkeyAgent : FSM
{

	/// <summary>
	/// One probe ray with its hit distance as a 0..1 fraction of RaycastMaxDistance (1 when nothing
	/// is hit) and its angle in degrees from the path direction.
	/// </summary>
	struct RaycastData
	{
		public Ray Ray;
		public float Distance;
		public float AngleFromHole;
		public RaycastData(Ray ray, float distance, float angleFromHole)
		{
			Ray = ray;
			Distance = distance;
			AngleFromHole = angleFromHole;
		}
	}

	/// <summary>
	/// Difficulty key used to pick both the brain and the per-hole database.
	/// </summary>
	public golf.ownership_info.level_type Type;
	public SpawnPoint SpawnPoint { get; set; }
	public MonkeyDatabase Database;
	public MonkeyBrain Brain;
	public MonkeyMode Mode;
	/// <summary>
	/// Raised only in Testing, when the record reaches the hole within the extra-shot and
	/// distance-error limits.
	/// </summary>
	public event Action<MonkeyAgent> HoleReached;
	public event Action<MonkeyAgent> DiscardedFromTesting;
	/// <summary>
	/// Raised when a learning run ends for any reason, whether or not a record was saved; the
	/// object is then destroyed in LateUpdate.
	/// </summary>
	public event Action<MonkeyAgent> DiscardedFromLearning;

	/// <summary>
	/// When true, replay teleports the ball to each recorded start position before shooting;
	/// InitOnNextHole sets it back to true on every hole.
	/// </summary>
	public bool SnapPositionOnShoot = true;

	private GolfPlayer player;
	private MonkeyPath path;
	private Hole hole;
	private int holePar;

	private AIGraph graph;

	private IState stateAction;
	private IState stateWait;
	private bool isInHole;


	/// <summary>
	/// Best graph distance to the goal reached so far. It starts at infinity, so the first
	/// comparison always counts as closer.
	/// </summary>
	private float lastDistanceFromHole = float.PositiveInfinity;
	/// <summary>
	/// When false, the next learning action puts the ball back at lastPosition before shooting
	/// again.
	/// </summary>
	private bool shotWasProductive = true;

	/// <summary>
	/// The last learning shot is held in these fields until ActOnPathOnStop decides whether it
	/// joins the path.
	/// </summary>
	private Vector3 lastPosition;
	private Vector3 lastDirection;
	private float lastForce;
	private int savedTriggerId;

	/// <summary>
	/// Sum of the gaps between the ball and each recorded start position at replay time, checked
	/// against the brain limit in Testing.
	/// </summary>
	private float totalDistanceError;

	/// <summary>
	/// Seconds left until the next learning check of the shot count.
	/// </summary>
	private float currentTimeForCheckInLearning = 5f;
	/// <summary>
	/// Learning shot budget, lowered by one per shot; at zero the run is discarded at the next
	/// check.
	/// </summary>
	private int maxShootsInLearning = 30;
	public string DEBUG_VELOCITY = string.Empty;
	private float timeFromBeingInStuck = 5f; //TIME USED FOR COUNTING TIME FROM BEING IN STUCK


	/// <summary>
	/// Result of the latest graph query, filled in two steps: ParallelComputePathResults sets
	/// position, random rate and names, then ActOnPathOnShoot sets Direction, DistanceFromGoal and
	/// IsPathComputed.
	/// </summary>
	class PathResults
	{
		public bool IsPathComputed;
		public Vector3 Direction;
		public Vector3 AgentPosition;
		public float DistanceFromGoal;
		public float SaveWrongShotRate; //USED TO SAVE SOME SHOTS WITH AI BULLSHIT
		internal string SpawnPointName;
		internal string SceneName;
	}

	private PathResults pathResults;

	/// <summary>
	/// Index of the next recorded shot to replay.
	/// </summary>
	private int shotIndex;
	private MonkeyDatabaseByHoleList databaseList;

	private MonkeyMovingObstacleData[] movingObstacleDataArray;
	private List<MovingElementTrigger> movingElementTriggers;

	/// <summary>
	/// Whether the ball was on sand when the last learning shot was taken; it picks the distance
	/// threshold used to judge that shot.
	/// </summary>
	private bool wasOnSandInternal = false;

	public MonkeyRecord Record;
	bool Optimized = false;

	public struct MonkeyAgentInfo
	{
		public golf.ownership_info.level_type Level;
		public int RecordId;
		public int RecordShotsCount;
		public int CurrentShotsCount;
	}

	/// <summary>
	/// Returns an all-default value when no record is loaded.
	/// </summary>
	public MonkeyAgentInfo GetInfo()
	{
		if (Record != null)
		{
			return new MonkeyAgentInfo
			{
				Level = Type,
				RecordId = Record.Id,
				RecordShotsCount = Record.Path.ShotsCount,
				CurrentShotsCount = shotIndex
			};
		}

		return default(MonkeyAgentInfo);
	}


	/// <summary>
	/// With a StageManager, setup waits for all holes to load; without one, it runs at once as a
	/// success.
	/// </summary>
	private void Start()
	{
		if (StageManager.Instance)
		{
			StageManager.Instance.AllHolesLoaded += OnStageManager_AllHolesLoaded;
		}
		else
		{
			OnStageManager_AllHolesLoaded(true);
		}
	}

	private void LateUpdate()
	{

		// Learning-only checks, each of which discards the run and destroys this object.
		if (Mode == MonkeyMode.Learning)
		{
			currentTimeForCheckInLearning -= Time.deltaTime;
			if (currentTimeForCheckInLearning <= 0)
			{
				currentTimeForCheckInLearning = 5;
				// Every 5 seconds the run is dropped if the path already exceeds par plus
				// PAR_Adder or the shot budget is spent.
				if (path.ShotsCount > (holePar + Brain.PAR_Adder) || maxShootsInLearning <= 0)
				{
					if (DiscardedFromLearning != null)
					{
						DiscardedFromLearning(this);
					}

					discarded = true;
				}
			}

			DEBUG_VELOCITY = player.BallRigidbody.velocity.magnitude.ToString();
			// A ball slower than 0.05 for 5 seconds in a row is discarded; any faster frame resets
			// the timer.
			if (player.BallRigidbody.velocity.magnitude <= 0.05f)
			{
				timeFromBeingInStuck -= Time.deltaTime;
				if (timeFromBeingInStuck <= 0f)
				{
					if (DiscardedFromLearning != null)
					{
						DiscardedFromLearning(this);
					}

					discarded = true;
				}
			}
			else
			{
				timeFromBeingInStuck = 5;
			}

			// A ball more than 200 units above or below the hole is treated as lost.
			if (Mathf.Abs(player.BallRigidbody.transform.position.y - hole.transform.position.y) > 200)
			{
				if (DiscardedFromLearning != null)
				{
					DiscardedFromLearning(this);
				}

				discarded = true;
			}

			if (discarded)
			{
				Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Caches the player and forwards the editor optimization to it.
	/// </summary>
	public void OptimizeForEditor()
	{
		player = GetComponent<GolfPlayer>();
		Optimized = true;
		player.OptimizeForEditor();

	}

	/// <summary>
	/// Removes the handlers added in setup so destroyed agents get no more callbacks.
	/// </summary>
	private void OnDestroy()
	{
		if (StageManager.Instance)
		{
			StageManager.Instance.AllHolesLoaded -= OnStageManager_AllHolesLoaded;
		}

		if (player != null)
		{
			player.Spawned -= OnPlayerSpawned;
			player.Stopped -= OnPlayerStopped;
			player.BeginHoleReached -= OnBeginHoleReached;
			player.EndHoleReached -= OnEndHoleReached;
		}
	}

	bool discarded = false;

	bool firstTimePlaying = false;
	PlayerHoleMagnet holeMagnet;
	/// <summary>
	/// On failure the states and path are cleared and no handlers are added. On success it builds
	/// the mode's action state, finds the hole (graph only when learning), hooks player events and
	/// loads the brain. Non-playing modes then respawn at SpawnPoint, while Playing loads a record.
	/// The action state is entered last.
	/// </summary>
	public void OnStageManager_AllHolesLoaded(bool success)
	{
		firstTimePlaying = true;
		if (!success)
		{
			stateAction = null;
			path = null;
			stateWait = null;
			return;
		}

		player = GetComponent<GolfPlayer>();
		if (Mode == MonkeyMode.Learning)
		{
			stateAction = new StateActionLearning(this);
			path = new MonkeyPath();
		}
		else
		{
			stateAction = new StateActionPlaying(this);
		}

		stateWait = new StateWait(this);

		if (StageManager.Instance)
		{
			hole = player.CurrentHole;
		}
		else
		{
			hole = GetComponentInParent<Hole>();
		}

		if (hole != null)
			holePar = hole.ParForMonkeys;

		if (Mode == MonkeyMode.Learning)
			graph = hole.GetComponentInChildren<AIGraph>();

		player.Spawned += OnPlayerSpawned;
		player.Stopped += OnPlayerStopped;
		player.BeginHoleReached += OnBeginHoleReached;
		player.EndHoleReached += OnEndHoleReached;

		Brain = DatabaseHandler.GetDatabaseOfType<MonkeyBrainList>().GetBrainByDifficulty(Type);
		// First throws if no child handler has that exact name.
		player.PlayerClubStatHandler = player.GetComponentsInChildren<ClubStatHandler>(true).First(x => x.name == "ClubStatHandlerForMonkeys");
		player.PlayerClubStatHandler.SetClubConfig(ClubStatType.Power, Brain.ClubPower - 1);

		if (Mode != MonkeyMode.Playing)
		{
			movingElementTriggers = hole.GetComponentsInChildren<MovingElementTrigger>().ToList();
			Respawn();
		}
		else
		{
			InitOnNextHole();
		}

		SwitchState(stateAction);
	}

	/// <summary>
	/// Turning the component off stops LateUpdate, and the wait state has no behaviour, so the bot
	/// stays idle.
	/// </summary>
	private void Disable()
	{
		enabled = false;
		SwitchState(stateWait);
	}

	/// <summary>
	/// A recordId of -1 picks a random record for the start position, par and calibrations and
	/// starts at shot 0. Any other id resumes that record at the player's current shot count, as
	/// used on an ownership change.
	/// </summary>
	private void InitOnNextHole(int recordId = -1)
	{
		SnapPositionOnShoot = true;

		hole = player.CurrentHole;
		if (hole == null)
		{
			Disable();
			return;
		}



		if (holeMagnet == null)
		{
			holeMagnet = player.GetComponentInChildren<PlayerHoleMagnet>(true);
		}

		// The hole magnet is off on holes that repeat the last shot.
		if (hole.RepeatLastShotForMonkeys)
		{
			holeMagnet.enabled = false;
		}
		else
		{
			holeMagnet.enabled = true;
		}



		movingElementTriggers = hole.GetComponentsInChildren<MovingElementTrigger>().ToList();

		// Past the stage's last hole there is nothing to replay.
		if (player.HoleCounter >= StageManager.Instance.CurrentHolesCount)
		{
			Disable();
			return;
		}

		var databaseList = DatabaseHandler.GetDatabaseOfType<MonkeyDatabaseByHoleList>();
		// Database name is built from the hole name; for a hole named "Hole3" it is
		// "MonkeyDatabaseByHole_Hole3".
		var databaseByHole = databaseList.Get<MonkeyDatabaseByHole>(String.Format("MonkeyDatabaseByHole_{0}", hole.name));
		Database = databaseByHole.GetDatabaseByDifficulty(Type);

		if (Database == null)
		{
			Debug.LogWarning("<color=red>MONKEY AGENT DISABLED BECAUSE DATABASE IS NOT SET</color>");
			Disable();
			return;
		}

		// Rush games use the rush calibrations and every other gameplay type uses the classic
		// ones.
		var calibrations = GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush ? ConfigurationManager.Instance.MonkeyConfigs.Get(Brain.Type).CalibrationsRush : ConfigurationManager.Instance.MonkeyConfigs.Get(Brain.Type).CalibrationsClassic;

		if (recordId == -1)
		{
			Record = Database.GetRandomRecord(player.StartPositionID, hole.ParForMonkeys, calibrations);
			shotIndex = 0;
		}
		else
		{
			Record = Database.GetRecordByIndex(recordId);
			shotIndex = player.ShotsCount;
		}

		if (Record == null)
		{
			Debug.LogWarning("<color=red>MONKEY AGENT DISABLED BECAUSE RECORDS ARE NOT SET</color>");
			Disable();
			return;
		}

		// The path is initialised before any shot is read from it.
		Record.Path.Init();

		// Announces which record this player now replays.
		OnChangeOwnership.Send((int)player.ID, -1, Record.Id);
	}

	/// <summary>
	/// The ball's own collider is switched off so the downward ray, cast from 100 units above the
	/// spawn point, cannot hit the ball. The ball rests one radius above the hit; for example, a
	/// hit at y 2 with radius 0.5 gives y 2.5. Without a hit it uses the spawn point itself. The
	/// ball is then frozen as kinematic with no gravity or velocity.
	/// </summary>
	public void Respawn()
	{
		SphereCollider sphereCollider = player.GetComponentInChildren<SphereCollider>();
		sphereCollider.enabled = false;
		var radOffset = new Vector3(0f, sphereCollider.radius, 0f);
		var spawnRadOffset = new Vector3(0f, 100f, 0f);
		RaycastHit hitInfo;
		Ray ray = new Ray(SpawnPoint.transform.position + spawnRadOffset, Vector3.down);
		if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, player.GodRayMask, QueryTriggerInteraction.Ignore))
		{
			player.BallRigidbody.transform.position = hitInfo.point + radOffset;
		}
		else
		{
			player.BallRigidbody.transform.position = SpawnPoint.transform.position + radOffset;
		}

		sphereCollider.enabled = true;
		player.BallRigidbody.useGravity = false;
		player.BallRigidbody.isKinematic = true;
		player.BallRigidbody.velocity = Vector3.zero;
		player.BallRigidbody.angularVelocity = Vector3.zero;
	}

	private void OnPlayerSpawned(Vector3 direction)
	{
	}


	/// <summary>
	/// In Learning this starts judging the finished shot. The new PathResults has IsPathComputed
	/// false until the callback runs, so the learning state waits for it. Once in the hole the bot
	/// stays in the wait state.
	/// </summary>
	private void OnPlayerStopped()
	{
		if (Mode == MonkeyMode.Learning)
		{
			ParallelComputePathResults(ActOnPathOnStop);
		}

		if (isInHole)
		{
			return;
		}

		SwitchState(stateAction);
	}

	/// <summary>
	/// Testing verdict. For example, a record of 4 original shots replayed in 6 has 2 extra shots
	/// and is discarded if MaxAdditiveShots is below 2. The ice limit replaces the sand limit when
	/// a hole has both.
	/// </summary>
	private void OnBeginHoleReached()
	{
		if (Mode != MonkeyMode.Playing)
			isInHole = true;

		if (Mode == MonkeyMode.Testing)
		{
			var additiveShotsCount = shotIndex - Record.Path.OriginalShotsCount;
			float maxTotalDistanceError = Brain.MaxTotalDistanceError;
			if (hole.HasSandForMonkeys)
			{
				maxTotalDistanceError = MonkeyBrain.MaxTotalDistanceErrorSand;
			}
			if (hole.HasIceForMonkeys)
			{
				maxTotalDistanceError = MonkeyBrain.MaxTotalDistanceErrorIce;
			}
			if (additiveShotsCount > Brain.MaxAdditiveShots || (totalDistanceError > maxTotalDistanceError && hole.ConsiderDistanceError))
			{
				if (DiscardedFromTesting != null)
					DiscardedFromTesting(this);
			}
			else
			{
				if (HoleReached != null)
					HoleReached(this);
			}

		}

	}

	/// <summary>
	/// In Playing, finishing a hole loads the record for the next one.
	/// </summary>
	private void OnEndHoleReached()
	{
		if (Mode == MonkeyMode.Playing)
		{
			InitOnNextHole();
		}
	}

	/// <summary>
	/// The ball is lifted or lowered to the hole's height, so the result is the horizontal offset
	/// to the hole.
	/// </summary>
	private Vector3 GetPlanarDistanceFromHoleVector()
	{
		var holePosition = hole.GetHolePos();
		var agentPosition = player.BallRigidbody.transform.position;
		agentPosition.y = holePosition.y;
		return holePosition - agentPosition;
	}

	/// <summary>
	/// Starts at the non-goal graph node nearest the ball, so the graph needs at least one such
	/// node. The random rate is drawn once per query and later decides whether a poor shot is kept
	/// anyway.
	/// </summary>
	private void ParallelComputePathResults(Action<List<POI>> callBack)
	{
		var position = player.BallRigidbody.transform.position;
		var nearestNodeList = graph.Graph.Nodes
		  .Where(x => x.Type != POI.NodeType.Goal)
		  .OrderBy(x => Vector3.Distance(x.Position, position))
		  .ToList();

		POI nearestNode = nearestNodeList[0];

		pathResults = new PathResults()
		{
			AgentPosition = position,
			SaveWrongShotRate = UnityEngine.Random.Range(0f, 1f),
			SpawnPointName = SpawnPoint.name,
			SceneName = player.gameObject.scene.name
		};

		graph.Graph.Dijkstra(nearestNode, graph.Goal, callBack);
	}

	/// <summary>
	/// Fills in the distance first, then keeps the shot if the random rate is under the brain's
	/// rate, or the ball is in the hole, or it got closer and went far enough. For example, a best
	/// distance of 40 and a new one of 32 with a 6-unit shot and threshold 5 counts as good. A poor
	/// shot is not recorded and is taken again from the same spot.
	/// </summary>
	private void ActOnPathOnStop(List<POI> path)
	{
		ActOnPathOnShoot(path);

		var distanceFromGoal = pathResults.DistanceFromGoal;
		var saveWrongShotRate = pathResults.SaveWrongShotRate;
		var spawnPointName = pathResults.SpawnPointName;
		var sceneName = pathResults.SceneName;

		var shotDistance = Vector3.Distance(pathResults.AgentPosition, lastPosition);
		var canShootCloser = distanceFromGoal < lastDistanceFromHole;
		bool isDoingAnyShotOfSignificantDistance;
		if (wasOnSandInternal)
			isDoingAnyShotOfSignificantDistance = shotDistance > Brain.shotDistanceThresholdOnSand;
		else
			isDoingAnyShotOfSignificantDistance = shotDistance > Brain.shotDistanceThreshold;

		var isSaveWrongShot = saveWrongShotRate < Brain.SaveWrongShotRate;
		var isGoodShot = isSaveWrongShot || isInHole || (canShootCloser && isDoingAnyShotOfSignificantDistance);

		if (isGoodShot)
		{
			shotWasProductive = true;

			this.path.AddShot(new MonkeyShot()
			{

				Direction = lastDirection,
				Force = lastForce,
				Position = lastPosition,
				MovingElementTriggerData = new MovingElementTriggerData()
				{
					MovingObstacleDataArray = movingObstacleDataArray,
					TriggerId = savedTriggerId
				}
			});

			if (isInHole)
			{
				// Only paths within par bounds are saved; with par 4, PAR_Adder 2 and PAR_Minus
				// -1, paths of 3 to 6 shots pass.
				if ((this.path.ShotsCount) > holePar + Brain.PAR_Adder)
				{
					if (DiscardedFromLearning != null)
						DiscardedFromLearning(this);
					discarded = true;
				}
				else
				{
					if (this.path.ShotsCount < holePar + Brain.PAR_Minus)
					{
						if (DiscardedFromLearning != null)
							DiscardedFromLearning(this);
						discarded = true;
					}
					else
					{
						// The spawn point name must parse as an integer, or int.Parse throws.
						int spawnPointId = int.Parse(spawnPointName);

						Database.AddRecord(new MonkeyRecord()
						{
							SpawnPointId = spawnPointId,
							HoleSceneName = sceneName,
							Path = this.path
						});

						// Records are set up again after each addition, and the run then ends
						// either way.
						Database.SetupRecords();

						if (DiscardedFromLearning != null)
							DiscardedFromLearning(this);
						discarded = true;
					}
				}
			}
		}
        else
        {
			shotWasProductive = false;
        }
	}



	/// <summary>
	/// The first two path nodes give the aim direction. With a single node, both are the same and
	/// Direction is zero. Heights are flattened to the second node. Distance is the ball's flat
	/// distance to that node plus its own distance to the goal; for example, 3 plus 20 gives 23. An
	/// empty path throws on index 0.
	/// </summary>
	private void ActOnPathOnShoot(List<POI> path)
	{
		POI nextToNearestNode;
		POI nearestNode;
		if (path.Count > 1)
		{
			nearestNode = path[0];
			nextToNearestNode = path[1];
		}
		else
		{
			nearestNode = nextToNearestNode = path[0];
		}

		var nearestPosition = nearestNode.Position;
		var nextToPosition = nextToNearestNode.Position;
		nearestPosition.y = nextToPosition.y;
		var agentPosition = pathResults.AgentPosition;
		agentPosition.y = nextToPosition.y;
		pathResults.Direction = nextToPosition - nearestPosition;
		pathResults.DistanceFromGoal = (agentPosition - nextToPosition).magnitude + nextToNearestNode.DistanceFromGoal;
		pathResults.IsPathComputed = true;
	}

	/// <summary>
	/// Only a hole closer than RaycastMaxDistance can be seen. A single ray points from the ball
	/// toward the hole, and the hole is visible when nothing is hit or the hit lies beyond it; for
	/// example, a hole at 10 and a wall at 12 gives true.
	/// </summary>
	private bool CanSeeHole()
	{
		MonkeyBrain monkeyBrain = Brain;
		float RaycastMaxHalfAngle = monkeyBrain.RaycastMaxHalfAngle;
		int RaysCount = monkeyBrain.RaysCount;
		float RaycastMaxDistance = monkeyBrain.RaycastMaxDistance;
		bool AddForwardRay = monkeyBrain.AddForwardRay;
		LayerMask LayerMask = monkeyBrain.LayerMask;
		QueryTriggerInteraction queryTriggerInteraction = monkeyBrain.QueryTriggerInteraction;

		Vector3 vectorToHole = GetPlanarDistanceFromHoleVector();
		float distanceToHole = vectorToHole.magnitude;
		Vector3 playerPosition = player.BallRigidbody.transform.position;
		Ray ray = new Ray(playerPosition, vectorToHole.normalized);

		if (distanceToHole < RaycastMaxDistance)
		{
			RaycastHit hitInfo;
			bool raycastHitSomething = Physics.Raycast(ray, out hitInfo, RaycastMaxDistance, LayerMask, queryTriggerInteraction);
			bool holeWins = (distanceToHole < hitInfo.distance);
			var retVal = raycastHitSomething ? holeWins : true;



			return retVal;

		}

		return false;
	}

	/// <summary>
	/// Fans RaysCount rays evenly across plus or minus the half angle around the path direction,
	/// rotated about the vertical axis. For example, a half angle of 30 with 5 rays gives a 15°
	/// step: -30, -15, 0, 15 and 30.
	/// </summary>
	private Ray[] ComputeRays()
	{

		MonkeyBrain monkeyBrain = Brain;
		float RaycastMaxHalfAngle = monkeyBrain.RaycastMaxHalfAngle;
		int RaysCount = monkeyBrain.RaysCount;
		float RaycastMaxDistance = monkeyBrain.RaycastMaxDistance;
		bool AddForwardRay = monkeyBrain.AddForwardRay;

		var direction = pathResults.Direction;
		direction.Normalize();

		var angleThreshold = 2f * RaycastMaxHalfAngle / (RaysCount - 1);

		var playerPosition = player.BallRigidbody.transform.position;

		int forwardBonus = AddForwardRay ? 1 : 0;
		var rays = new Ray[RaysCount + forwardBonus];
		for (int i = 0; i < rays.Length; ++i)
		{
			var angle = -RaycastMaxHalfAngle + angleThreshold * i;
			var rotatedDirection = Quaternion.Euler(0f, angle, 0f) * direction;
			rays[i] = new Ray(playerPosition, rotatedDirection);
		}

		// With the extra slot the loop also fills index RaysCount. Then the ray at the middle
		// index moves to the last slot, and the exact forward ray takes the middle slot; with 6
		// slots the middle is index 3.
		if (AddForwardRay)
		{
			//add one forward ray in middle position of forward rays

			var middlePositionOfRays = Mathf.RoundToInt(rays.Length * 0.5f);
			var newRay = new Ray(playerPosition, direction);
			rays[rays.Length - 1] = rays[middlePositionOfRays];
			rays[middlePositionOfRays] = newRay;
		}

		return rays;
	}

	/// <summary>
	/// Hit distances are mapped onto 0..1 of RaycastMaxDistance, so with a maximum of 50, a hit at
	/// 20 gives 0.4 and a miss gives 1.
	/// </summary>
	private RaycastData[] ComputeRaycastData(Ray[] rays)
	{
		MonkeyBrain monkeyBrain = Brain;
		Vector3 playerPosition = player.BallRigidbody.transform.position;

		var direction = pathResults.Direction;
		direction.Normalize();

		var results = new RaycastData[rays.Length];
		for (int i = 0; i < rays.Length; ++i)
		{
			RaycastHit hitInfo;

			float distanceNormalized;
			if (Physics.Raycast(rays[i], out hitInfo, monkeyBrain.RaycastMaxDistance, monkeyBrain.LayerMask, monkeyBrain.QueryTriggerInteraction))
			{
				distanceNormalized = Mathf.InverseLerp(0f, monkeyBrain.RaycastMaxDistance, Vector3.Distance(rays[i].origin, hitInfo.point));
			}
			else
			{
				distanceNormalized = 1f;
			}

			results[i] = new RaycastData(rays[i], distanceNormalized, Vector3.Angle(direction, rays[i].direction));
		}

		return results;
	}

	/// <summary>
	/// Most open directions come first, and ties go to the one closer to the path direction.
	/// </summary>
	private Vector3[] ComputeBestDirections(RaycastData[] raycastDataList)
	{
		//order first by distance and then by angle
		var results = raycastDataList.ToList()
		  .OrderByDescending(x => x.Distance)
		  .ThenBy(x => x.AngleFromHole)
		  .Select(x => x.Ray.direction)
		  .ToArray();

		return results;
	}

	/// <summary>
	/// The time is in milliseconds and each step lasts MaxTimeForNextStep seconds. For example, 2.5
	/// s per step and 6000 ms give 2 steps, plus one if the ball is moving. A moving ball's first
	/// step does not advance shotIndex, so it lands on the next shot's start. Running out of shots
	/// puts the ball in the hole.
	/// </summary>
	public void SimulateFuturePosition(int time)
	{
		if (Brain == null || this.Database == null)
		{
			return;
		}

		var MAX_TIME = ConfigurationManager.Instance.MonkeyConfigs.Get(Brain.Type).MaxTimeForNextStep;
		int stepTime = (int)(MAX_TIME * 1000);

		var steps = (time / stepTime);
		bool ballHasSpeed = player.BallRigidbody.velocity.magnitude > 0;
		if (ballHasSpeed) steps++;

		player.BallRigidbody.velocity = Vector3.zero;
		player.BallRigidbody.angularVelocity = Vector3.zero;

		for (int i = 0; i < steps; i++)
		{
			if (!ballHasSpeed) shotIndex++;
			ballHasSpeed = false;

			var shot = Record.Path.GetShotByIndex(shotIndex);
			if (shot == null)
			{
				player.BallRigidbody.transform.position = hole.GetHolePos();
				player.trailRenderer.Clear();
				return;
			}

			player.BallRigidbody.transform.position = shot.Position;

			// Clearing the trail keeps the teleport from being drawn.
			player.trailRenderer.Clear();
		}
	}


	/// <summary>
	/// An id of -1 is ignored. Otherwise it repeats the Playing setup from AllHolesLoaded for the
	/// current hole and resumes the given record at the player's shot count.
	/// </summary>
	public void OnChangeOwnershipReceived(int recordId)
	{
		if (recordId != -1)
		{
			player = GetComponent<GolfPlayer>();

			stateAction = new StateActionPlaying(this);
			stateWait = new StateWait(this);

			hole = player.CurrentHole;

			if (hole != null)
			{
				holePar = hole.ParForMonkeys;

				player.Spawned += OnPlayerSpawned;
				player.Stopped += OnPlayerStopped;
				player.BeginHoleReached += OnBeginHoleReached;
				player.EndHoleReached += OnEndHoleReached;

				Brain = DatabaseHandler.GetDatabaseOfType<MonkeyBrainList>()
										.GetBrainByDifficulty(Type);
				player.PlayerClubStatHandler = player.GetComponentsInChildren<ClubStatHandler>(true).First(x => x.name == "ClubStatHandlerForMonkeys");
				player.PlayerClubStatHandler.SetClubConfig(ClubStatType.Power, Brain.ClubPower - 1);


				InitOnNextHole(recordId);
				SwitchState(stateAction);
			}
		}
	}

	private class StateActionLearning : FSMState<MonkeyAgent>
	{
		private bool firstTimeEnter = true;

		public StateActionLearning(MonkeyAgent owner)
		  : base(owner)
		{
		}

		public override void OnStateEnter()
		{
			base.OnStateEnter();
			// The first entry only computes the starting path, since there is no shot to judge
			// yet.
			if  (firstTimeEnter == true)
            {
				owner.ParallelComputePathResults(owner.ActOnPathOnShoot);

				firstTimeEnter = false;
            }

			
		}

		public override void OnStateUpdate()
		{
			base.OnStateUpdate();

			// A new shot waits until the ball is fully still and the path result is ready.
			if (owner.player.BallRigidbody.velocity.magnitude > 0f)
			{
				return;
			}

			if (!owner.pathResults.IsPathComputed)
			{
				return;
			}

			if (owner.isInHole)
			{
				owner.gameObject.SetActive(false);
			}

			// An unproductive shot was not added to the path, so the ball goes back to where it
			// was taken from.
			if (!owner.shotWasProductive)
            {
				owner.player.BallRigidbody.velocity = Vector3.zero;
				owner.player.BallRigidbody.angularVelocity = Vector3.zero;
				owner.player.BallRigidbody.transform.position = owner.lastPosition;
			}

			var monkeyBrain = owner.Brain;
			var clubPower = monkeyBrain.ClubPower - 1;

			var canSeeHole = owner.CanSeeHole();
			Vector3 direction;
			float force;

			owner.movingObstacleDataArray = null;

			// With a clear view and no sand, the bot aims straight at the hole, with force from
			// the power curve clamped to 0..1.
			if (canSeeHole && !owner.player.IsOnSand)
			{
				var directionToTarget = owner.GetPlanarDistanceFromHoleVector();
				direction = directionToTarget.normalized;
				force = GameConstants.Instance.GameConstantsSOForMonkeys.EvaluatePowerByDistance(clubPower,
	directionToTarget.magnitude);
				force = Mathf.Clamp01(force);
			}
			else
			{
				var d = owner.pathResults.Direction;
				Ray r = new Ray(owner.player.BallRigidbody.transform.position, d);
				// Looks along the path direction for a moving-obstacle trigger and saves its id
				// and obstacle state with the shot.
				RaycastHit[] hits = Physics.RaycastAll(r);
				MovingElementTrigger curr = null;
				for (int i = 0; i < hits.Length; i++)
				{
					curr = hits[i].collider.GetComponent<MovingElementTrigger>();
					if (curr != null)
					{
						owner.savedTriggerId = curr.Id;
						owner.movingObstacleDataArray = curr.GetMovingCubeDataArray();
						break;
					}
				}

				// Failing that, a trigger whose bounds hold the ball supplies the obstacle data.
				// curr is cleared afterwards, so focus way points are used only for a trigger
				// found by the ray.
				if (curr == null)
				{
					for (int i = 0; i < owner.movingElementTriggers.Count; i++)
					{
						curr = owner.movingElementTriggers[i];
						var trigger = curr.GetComponent<Collider>();
						var containsBall = trigger.bounds.Contains(owner.player.BallRigidbody.transform.position);
						if (containsBall)
						{
							owner.savedTriggerId = curr.Id;
							owner.movingObstacleDataArray = curr.GetMovingCubeDataArray();
							break;
						}
					}
					curr = null;
				}

				// Force off the direct route is random within the brain range.
				force = Random.Range(owner.Brain.MinForce, owner.Brain.MaxForce);

				//CHECK SE C'e FOCUS WAY POINT
				if (curr != null && curr.focusWayPoints != null && curr.focusWayPoints.Count > 0)
				{
					// Aims at one focus way point, flattened to the horizontal plane.
					var wayPoint = GameUtils.Random(curr.focusWayPoints);
					direction = (wayPoint.position - owner.player.BallRigidbody.transform.position);
					direction.y = 0;
					direction.Normalize();
				}
				else
				{
					var rays = owner.ComputeRays();
					var raycastDataList = owner.ComputeRaycastData(rays);
					// Otherwise the direction is chosen from the ray fan by GameUtils.GaussRandom.
					direction = GameUtils.GaussRandom(raycastDataList.Select(x => x.Ray.direction)
							.ToArray());
				}
			}


			// The best distance is updated before the shot, so the stop handler compares the new
			// position with the best one so far.
			if (owner.pathResults.DistanceFromGoal < owner.lastDistanceFromHole)
			{
				owner.lastDistanceFromHole = owner.pathResults.DistanceFromGoal;
			}

			// Kept so ActOnPathOnStop can store the shot or restore the position.
			owner.lastDirection = direction;
			owner.lastForce = force;
			owner.lastPosition = owner.player.BallRigidbody.transform.position;
			owner.wasOnSandInternal = owner.player.IsOnSand;

			owner.player.OnShoot(force, direction);

			owner.maxShootsInLearning--;

			// Waits until OnPlayerStopped switches back.
			owner.SwitchState(owner.stateWait);
		}
	}

	private class StateActionPlaying : FSMState<MonkeyAgent>
	{
		/// <summary>
		/// Seconds still to wait before the next replayed shot.
		/// </summary>
		private float time;
		private GameState.GameStateTypes gameMode;
		private bool isPlaying;
		private bool isRepeatingLastShot;

		public StateActionPlaying(MonkeyAgent owner)
		  : base(owner)
		{
		}

		/// <summary>
		/// Sets the reaction delay. Testing, and shots recorded with moving-obstacle data, wait no
		/// time, so the obstacle match is checked at once. Missing trigger data makes the access
		/// throw, and that counts as no obstacles.
		/// </summary>
		public override void OnStateEnter()
		{
			base.OnStateEnter();
			if (owner.Record == null)
			{
				return;
			}

			var currShot = owner.Record.Path.GetShotByIndex(owner.shotIndex);
			bool movingObstacleDetectedForThisShot = false;
			if (currShot != null)
            {
				try
				{
					movingObstacleDetectedForThisShot = currShot.MovingElementTriggerData.MovingObstacleDataArray.Length > 0;

				} catch (Exception)
                {
					movingObstacleDetectedForThisShot = false;
                }

			}

			if (owner.Mode == MonkeyMode.Testing || movingObstacleDetectedForThisShot)
            {
				time = 0f;
            } else
            {
			var monkeyConfig = ConfigurationManager.Instance.MonkeyConfigs.Get(owner.Brain.Type);

			// gameMode keeps its default until the first update sets it and calls this again, so
			// the delay is only set for real once play has started.
			if (gameMode == GameState.GameStateTypes.PlayingRush)
			{
				time = Random.Range(monkeyConfig.MinReactionTimeInRush, monkeyConfig.MaxReactionTimeInRush);

					if (owner.shotIndex == 0 && owner.player.HoleCounter == 0)
					{
						// The countdown is converted from ms to seconds plus 0.3 s; for example,
						// 3000 ms adds 3.3 s. In Rush this applies only on the first hole.
						time += GameManager.COUNTDOWN_DURATION_MS * 0.001f + 0.3f;

					}

					if (owner.shotIndex == 0 && owner.firstTimePlaying)
					{
						// The very first shot of the session replaces the delay, including any
						// countdown, with the first-shot range.
						time = Random.Range(monkeyConfig.MinReactionTimeForFirstShotInRush, monkeyConfig.MaxReactionTimeForFirstShotInRush);
						owner.firstTimePlaying = false;
					}

				}
			else if (gameMode == GameState.GameStateTypes.PlayingStandard)
			{
				time = Random.Range(monkeyConfig.MinReactionTimeInClassic, monkeyConfig.MaxReactionTimeInClassic);
				if (owner.shotIndex == 0)
				{
					// In Classic the countdown is added on the first shot of every hole.
					time += GameManager.COUNTDOWN_DURATION_MS * 0.001f + 0.3f;
				}

					if (owner.shotIndex == 0 && owner.firstTimePlaying)
					{
						time = Random.Range(monkeyConfig.MinReactionTimeForFirstShotInClassic, monkeyConfig.MaxReactionTimeForFirstShotInClassic);
						owner.firstTimePlaying = false;
					}

					if (owner.Mode == MonkeyMode.Playing)
				{
					if (UIManager.Instance.Get<UIIngame>().IsSuddenDeathActiveAndVisible())
					{
						time *= monkeyConfig.ReactionTimeMultiplierSuddenDeath;
					}
				}
			}
			else
			{
				// Other game states never shoot until the state is entered again.
				time = float.PositiveInfinity;
			}
			}
		}

		/// <summary>
		/// Nothing happens while any needed reference is missing.
		/// </summary>
		public override void OnStateUpdate()
		{
			if (owner == null)
			{
				return;
			}

			if (owner.player == null)
			{
				return;
			}
			if (owner.Record == null)
			{
				return;
			}

			if (owner.hole == null)
			{
				return;
			}

			if (owner.movingElementTriggers == null)
			{
				return;
			}

			if (owner.Mode == MonkeyMode.Testing)
			{
				// Testing ends by disabling both the agent and the player once the ball is in the
				// hole.
				if (owner.isInHole)
				{
					owner.enabled = false;
					owner.player.enabled = false;
					return;
				}
			}
			else
			{
				if (GameManager.Instance.IsOffgame && !isPlaying)
				{
					return;
				}
				// The first update in a game records the game state and sets the delay again.
				if (!isPlaying)
				{
					gameMode = GameManager.Instance.CurrentGameState;
					isPlaying = true;
					OnStateEnter();
				}
			}

			if (!owner.player.BotCanShoot())
			{
				return;
			}

			time -= Time.deltaTime;
			if (time <= 0f)
			{
				var recordedShotsCount = owner.Record.Path.OriginalShotsCount;
				// Every recorded shot has been used.
				if (owner.shotIndex >= recordedShotsCount)
				{
					if (owner.Mode == MonkeyMode.Testing)
					{
						var additionalShotCount = owner.shotIndex - recordedShotsCount;
						float maxTotalDistanceError = owner.Brain.MaxTotalDistanceError;
						if (owner.hole.HasSandForMonkeys)
						{
							maxTotalDistanceError = MonkeyBrain.MaxTotalDistanceErrorSand;
						}
						if (owner.hole.HasIceForMonkeys)
						{
							maxTotalDistanceError = MonkeyBrain.MaxTotalDistanceErrorIce;
						}
						bool discardAdditionalShots = additionalShotCount > owner.Brain.MaxAdditiveShots;
						bool discardTotalDistanceError = owner.totalDistanceError > maxTotalDistanceError && owner.hole.ConsiderDistanceError;
						if (discardAdditionalShots || discardTotalDistanceError)
						{
							if (owner.DiscardedFromTesting != null)
								owner.DiscardedFromTesting(owner);

							return;
						}
					}

					// On repeat holes the index goes back to the last recorded shot, and the shot
					// is taken on a later frame with the delay still expired.
					if (owner.hole.RepeatLastShotForMonkeys)
                    {
						owner.shotIndex = recordedShotsCount - 1;
						isRepeatingLastShot = true;
						return;
                    }

					var vectorToHole = owner.GetPlanarDistanceFromHoleVector();
					var dir = vectorToHole.normalized;
					// The power curve is read at club level 0 for the flat distance, then clamped
					// to the brain's force range.
					var force = GameConstants.Instance.GameConstantsSOForMonkeys.EvaluatePowerByDistance(0,
					  vectorToHole.magnitude);
					force = Mathf.Clamp(force, owner.Brain.MinForce, owner.Brain.MaxForce);

					if (owner.Mode == MonkeyMode.Testing)
					{
						// In Testing the extra shot is appended to the record's path.
						owner.Record.Path.AddShot(new MonkeyShot()
						{
							Position = owner.player.BallRigidbody.transform.position,
							Direction = dir,
							Force = force,
							MovingElementTriggerData = null
						});
					}
					owner.player.OnShoot(force, dir);

					owner.shotIndex += 1;
				}
				else
				{
				// Replays the recorded shot only once moving obstacles match the recorded state.
				var shot = owner.Record.Path.GetShotByIndex(owner.shotIndex);
				//CHECK MOVING OBSTACLES

				if (owner.movingElementTriggers.Count > 0 && shot.MovingElementTriggerData != null)
				{
					var shootMovingObstacles = shot.MovingElementTriggerData.MovingObstacleDataArray;
					if (shootMovingObstacles != null)
					{
						MovingElementTrigger triggerForPlayer = owner.movingElementTriggers.Find(x => x.Id == shot.MovingElementTriggerData.TriggerId);
						if (triggerForPlayer == null)
						{
							return;
						}
						var playerMovingObstacles = triggerForPlayer.GetMovingCubeDataArray();

						float TOLERANCE = triggerForPlayer.ObstaclesThreshold;
						bool isFound = true;
						// Each current obstacle with a matching id in the recording must have the
						// same direction and an animation cursor strictly within the threshold.
						// For example, a recorded 0.40 with a threshold of 0.05 accepts values
						// between 0.35 and 0.45. On a mismatch the method returns, and because the
						// delay is still expired it retries every frame.
						for (int i = 0; i < playerMovingObstacles.Length; i++)
						{
							for (int j = 0; j < shootMovingObstacles.Length; j++)
							{
								MonkeyMovingObstacleData pCurr = playerMovingObstacles[i];
								MonkeyMovingObstacleData sCurr = shootMovingObstacles[j];
								if (pCurr.Id == sCurr.Id)
								{
									isFound &= pCurr.Direction == sCurr.Direction;
									isFound &= pCurr.AnimationCursor > sCurr.AnimationCursor - TOLERANCE;
									isFound &= pCurr.AnimationCursor < sCurr.AnimationCursor + TOLERANCE;

									break;
								}
							}
						}

						if (!isFound)
						{
							return;
						}
					}

				}



				var startPos = shot.Position;

				if (owner.SnapPositionOnShoot)
				{
					owner.player.MoveInstantly(startPos, false);
				}

				// With snapping this measures the gap left after MoveInstantly; without it, the
				// full drift from the recorded spot.
				var currentBallPosition = owner.player.BallRigidbody.transform.position;
				var distance = Vector3.Distance(currentBallPosition, startPos);
				owner.totalDistanceError += distance;

				var force = shot.Force;
				owner.player.OnShoot(force, shot.Direction);
				owner.shotIndex += 1;
				}

				// Waits until OnPlayerStopped switches back.
				owner.SwitchState(owner.stateWait);
			}
		}

		/// <summary>
		/// Splits the time range into one slice per allowed shot count and draws from the record's
		/// slice, so shorter records wait longer. For example, par 4, PAR_Minus -1 and PAR_Adder 2
		/// allow 3 to 6 shots, 4 slices; a 1..3 s range gives 0.5 s slices. A 5-shot record has
		/// delta 1 and waits between 1.5 and 2.0 s.
		/// </summary>
		private float GetRangedRandomTimeByRecordShotsCount(float timeMin, float timeMax)
		{
			int par = owner.hole.ParForMonkeys;
			int minShootsForParBonus = par + owner.Brain.PAR_Minus;
			int maxShootsForParMalus = par + owner.Brain.PAR_Adder;
			int recordShotsCount = owner.Record.Path.ShotsCount;

			recordShotsCount = Mathf.Clamp(recordShotsCount, minShootsForParBonus, maxShootsForParMalus);
			int deltaShootsFromPar = (maxShootsForParMalus - recordShotsCount);
			int shotsRange = maxShootsForParMalus - minShootsForParBonus + 1;
			float timeRange = (timeMax - timeMin);
			float baseRangedTime = timeRange / shotsRange;
			float shootTimeMin = timeMin + deltaShootsFromPar * baseRangedTime;
			float shootTimeMax = timeMin + (deltaShootsFromPar + 1) * baseRangedTime;
			float shootTimeRetVal = Random.Range(shootTimeMin, shootTimeMax);
			return shootTimeRetVal;
		}
	}

	/// <summary>
	/// Does nothing; the bot stays here while the ball travels until OnPlayerStopped switches back
	/// to the action state.
	/// </summary>
	private class StateWait : FSMState<MonkeyAgent>
	{
		public StateWait(MonkeyAgent owner)
		  : base(owner)
		{
		}
	}
}
