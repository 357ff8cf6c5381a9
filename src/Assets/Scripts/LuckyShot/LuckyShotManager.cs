/*
 * Runs the lucky shot minigame from server data through to cleanup. OnDataReceived stores the
 * hole, spawn point, already-won prizes and whether the shot is free. StartGameLuckyShot saves the
 * player's equipment, and Prepare waits on the static lock and any bundle download before loading
 * the hole through StageManager. OnAllHolesLoaded and OnHoleLoaded place the target, count the
 * remaining prizes, equip lucky shot gear and play the intro. Player events decide which ring or
 * hole prize was hit and report it through OnLuckyShot. A miss restarts at once, while a reported
 * prize waits for its popup to close before Restart runs; EndGameLuckyShot and
 * OnDisconnectReceived restore the saved gear, drop handlers and re-enable camera, header and
 * input.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GolfNotification;
using UnityEngine;

/// <summary>
/// Awake sets the static Instance. Prepare subscribes it as a download listener only when the lucky
/// shot bundles are not yet downloaded.
/// </summary>
public class LuckyShotManager : MonoBehaviour, AssetBundleDownloadsManager.IListener
{
	//FIELDS
	public LuckyShotTarget TargetPrefab;

	public static LuckyShotManager Instance { get; private set; }
	public bool IsFreeShotAvailable { get; private set; }
	public bool HolePrizeAvailable { get; private set; }
	/// <summary>
	/// Read from the A/B tested general config on every access, with false when the key is absent.
	/// </summary>
	public bool LuckyShotButtonHasBadge { get { return ConfigurationManager.Instance.GeneralConfigs.GetBoolAbTestedValue("luckyShotButtonHasBadge", false); } }
	/// <summary>
	/// Reset to 4 on each hole load, lowered once per already-won prize and once per prize won in a
	/// paid round.
	/// </summary>
	public int AvailablePrizes { get; private set; }
	public float TimeReceivedToNextShot { get; set; }
	public bool EquipFromCardItem { get; set; }
	/// <summary>
	/// Static and true at start. Prepare polls it every frame and loads nothing until other code
	/// sets it false.
	/// </summary>
	public static bool IsLocked = true;

	//PRIVATE/PROTECTED

	private GolfPlayer player;
	private Hole hole;
	private LuckyShotCamera cam;
	private LuckyShotTarget target;
	private LuckyShotTargetArea areaToRemove;
	/// <summary>
	/// Set true only by RestartGoldenShot and cleared by every shot. Update copies it into the
	/// input enabled state each frame.
	/// </summary>
	private bool canShoot;
	/// <summary>
	/// True from hole load until RestartGoldenShot, so a ball stop during the intro is not scored.
	/// </summary>
	private bool isFirstTimePlaying;
	/// <summary>
	/// Set by the restart coroutines so the stop caused by moving the ball back to spawn is not
	/// scored. The next shot clears it.
	/// </summary>
	private bool skipStop;
	/// <summary>
	/// Records whether the last result was a win. Restart plays the ring removal animation only
	/// when it is true.
	/// </summary>
	private bool recentlyWin;
	/// <summary>
	/// Both restart coroutines block until this is true. OnDataReceived sets it true only for data
	/// whose prize tag is not the daily free one.
	/// </summary>
	private bool isDataReceived;
	private PlayerHoleMagnet magnet;
	private UIFlyerLuckyShot flyer;

	private golf.lucky_shot luckyShotData;
	private golf.minigame_response minigameResultData;

	private UILuckyShotInGamePage uiLuckyShotInGamePage;

	private bool isloadingBundle;
	private string bundleName;
	private HoleConfig currentHoleConfig;

	public Vector3 LocalPosition = new Vector3(0, 0.536f, 0);
	public Vector3 LocalScale = Vector3.one * 0.2f;

	/// <summary>
	/// Shared wait objects that the coroutines reuse rather than allocating one per yield.
	/// </summary>
	private WaitForSeconds waitForSeconds = new WaitForSeconds(0.2f);
	private WaitForSeconds waitOneSecond = new WaitForSeconds(1f);
	private WaitForSeconds waitSecondsForParticlesAnim = new WaitForSeconds(2f);

	/// <summary>
	/// Snapshot keyed by slot, taken by SaveEquipment with copied id lists and replayed by
	/// UnEquipItems.
	/// </summary>
	private Dictionary<int, CustomizationDataFormats> previousEquipments = new Dictionary<int, CustomizationDataFormats>();

	/// <summary>
	/// Set when received data turns the round from free to paid. The next restart consumes it once
	/// to play the premium target effects.
	/// </summary>
	private bool isSwitchingToPremium;
	/// <summary>
	/// Set on disconnect and cleared by the next session state. While true, neither the intro
	/// coroutine nor a prize popup starts.
	/// </summary>
	private bool hasBeenDisconnected = false;

	/// <summary>
	/// Reset by Prepare before a download and raised by each failed package download of the lucky
	/// shot bundle.
	/// </summary>
	private int downloadRetryAttempt;

	public void OnSessionStateReceived(golf.lucky_shot data)
	{
		// A new session state means the connection is back, so prize handling and the intro may
		// run again.
		hasBeenDisconnected = false;
		if (data != null)
		{
			SetTimeToNextFree(data.secs_until_next_free_lucky_shot, data.prizeId);
		}
	}

	public void OnDisconnectReceived()
	{
		// Stops every coroutine on this component and on the target, so pending restarts, prize
		// popups and ball respawns never finish, then runs the normal end path.
		hasBeenDisconnected = true;
		//Cancel coroutine
		StopAllCoroutines();
		//Cancel ball respawn
		if(target != null)
		{
			target.StopAllCoroutines();
		}
		IsFreeShotAvailable = false;
		EndGameLuckyShot();
		//Always clear when disconnected
		Manager<CameraManager>.Instance.MainCamera.GetComponent<CameraCoverCheck>().StopAllCoroutines();
		UILuckyShotButton.IsClicked = false;
	}

	private void Awake()
	{
		Instance = this;
		uiLuckyShotInGamePage = UIManager.Instance.Get<UILuckyShotInGamePage>();
		flyer = UIManager.Instance.Get<UIFlyerLuckyShot>();
	}

	private void Update()
	{
		// Does nothing unless the game is in the lucky shot state, so input is left alone in every
		// other mode.
		if (GameManager.Instance == null)
		{
			return;
		}

		if (GameManager.Instance.CurrentGameState != GameState.GameStateTypes.PlayingLuckyShot)
		{
			return;
		}

		if (Manager<InputsManager>.Instance)
		{
			if (this.canShoot)
			{
				Manager<InputsManager>.Instance.SetInputEnabled(true);
			}
			else
			{
				Manager<InputsManager>.Instance.SetInputEnabled(false);
			}
		}
	}


	public void OnDataReceived(golf.lucky_shot data)
	{
		// Used only to compare against IsFreeShotAvailable below, so isCurrentlyFree simply holds
		// the free state as it was before this update.
		bool isFree = true;
		if (data == null)
		{
			UnityEngine.Debug.LogError("OnLuckyShot :: OnDataReceived - lucky_shot data is NULL");
			return;
		}

		this.luckyShotData = data;

		// The page reference can be missing if Awake ran before the UI existed, so it is looked up
		// again before giving up.
		if (uiLuckyShotInGamePage == null)
		{
			InitUIRefs();
			UnityEngine.Debug.LogWarning("OnLuckyShot :: OnDataReceived - lucky shot page is not initialized");
			if (uiLuckyShotInGamePage == null)
			{
				UnityEngine.Debug.LogError("OnLuckyShot :: OnDataReceived - lucky shot page is not initialized");
				return;
			}
		}

		if (uiLuckyShotInGamePage != null)
		{
			uiLuckyShotInGamePage.SetupPrizes(data.prizeId, data.already_won);
		}
		// Captured before SetTimeToNextFree overwrites IsFreeShotAvailable from the new prizeId.
		bool isCurrentlyFree = IsFreeShotAvailable == isFree;        

		SetTimeToNextFree(data.secs_until_next_free_lucky_shot, data.prizeId);

		bool changeToNotFree = !IsFreeShotAvailable;
		// Example: the round was free and the new prize tag is not daily_free, so the switch is
		// flagged and the prize highlight is kept. Any other combination clears the highlight with
		// -1.
		if (isCurrentlyFree && changeToNotFree)
		{
			isSwitchingToPremium = true;
		}
		else
		{
			uiLuckyShotInGamePage.SetPrizeAchieved(-1);
		}

		// Free data leaves restarts blocked, while paid data lets Restart continue.
		if (IsFreeShotAvailable)
		{
			isDataReceived = false;
		}
		else
		{
			isDataReceived = true;
		}
	}

	/// <summary>
	/// Stores the server countdown, derives the free state from the prize config tag and refreshes
	/// the main page lucky shot button.
	/// </summary>
	public void SetTimeToNextFree(float time, int prizeId)
	{
		TimeReceivedToNextShot = time;

		var config = ConfigurationManager.Instance.LuckyShotConfigs.GetGoldenShotPrizesConfig(prizeId);
		var prizes = config.PrizesList;
		// Lower-casing the tag means, for example, "Daily_Free" also counts as a free shot.
		IsFreeShotAvailable = config.PrizeTag.ToLower() == "daily_free";
		SetRemainingTime();
	}

	public void OnPurchaseFail()
	{
		if (uiLuckyShotInGamePage != null)
		{
			uiLuckyShotInGamePage.OnPurchaseFail();
		}
	}

	//METHODS
	public void StartGameLuckyShot()
	{
		// Friend-online notifications are removed before the minigame takes over the screen.
		GolfNotification.NotificationsManager.Instance.RemoveNotificationsOfType(GolfNotification.NotificationType.FriendOnline);

		GameManager.Instance.SelectedGameplayType = GameManager.GameplayTypes.luckyshot;

		// Removing a handler that was never added does nothing, so clearing first keeps repeated
		// starts from stacking OnAllHolesLoaded and popup handlers.
		CleanListeners();

		StageManager.Instance.AllHolesLoaded += OnAllHolesLoaded;
		this.player = GameManager.Instance.ThePlayer;
		InitUIRefs();
		// Must run before any EquipItems call so the player's own items, not the lucky shot ones,
		// are what gets restored later.
		SaveEquipment();
		// Prepare reads luckyShotData, so OnDataReceived must already have delivered it.
		StartCoroutine(Prepare());
	}

	private void CleanListeners()
	{
		// Detaches every handler this class adds: hole load, the three player events and the three
		// popup hide events.
		StageManager.Instance.AllHolesLoaded -= OnAllHolesLoaded;

		if (player)
		{
			player.Shot -= OnPlayer_Shot;
			player.Stopped -= OnPlayer_Stopped;
			player.BeginHoleReached -= OnPlayer_InHole;
		}

		UILuckyShotPrizePopup uiCurrencyPopup = UIManager.Instance.Get<UILuckyShotPrizePopup>();
		UIBoxPrizePopup uiBoxPopup = UIManager.Instance.Get<UIBoxPrizePopup>();
		UIOpenBoxPage uiBoxPage = UIManager.Instance.Get<UIOpenBoxPage>();

		uiCurrencyPopup.HideEnd -= OnCurrencyPopup_HideEnd;
		uiBoxPopup.HideEnd -= OnBoxPopup_HideEnd;
		uiBoxPage.HideEnd -= OnBoxPage_HideEnd;

	}

	private void InitUIRefs()
	{
		// Fills only the references that are still null, so it is harmless to call repeatedly.
		if (uiLuckyShotInGamePage == null)
		{
			uiLuckyShotInGamePage = UIManager.Instance.Get<UILuckyShotInGamePage>();
		}

		if (flyer == null)
		{
			flyer = UIManager.Instance.Get<UIFlyerLuckyShot>();
		}
	}

	public void EndGameLuckyShot()
	{
		// Goes through the static Instance rather than this, so it clears the flag on whichever
		// manager registered last.
		Instance.EquipFromCardItem = false;

		UIManager.Instance.Hide<UIInputBlockingPopup>();

		// Replays the saved equipment and empties the snapshot.
		UnEquipItems();

		if (this.cam != null)
		{
			this.cam.StopAllCoroutines();
		}

		CleanListeners();

		// Undoes the hole magnet switch-off done in Prepare.
		if (magnet)
		{
			magnet.enabled = true;
		}

		Manager<CameraManager>.Instance.OverrideInLuckyShotMode = false;
		UIHeader header = UIManager.Instance.Get<UIHeader>();
		header.EnableCurrencyButtons(true);
		InputProvider.Instance.enabled = true;

		UIManager.Instance.Hide<UIPlayerBallAreaIndicator>();
	}

	public void SaveEquipment()
	{
		// Cleared first, so Add cannot meet a duplicate key from an earlier snapshot.
		previousEquipments.Clear();

		var equipmentData = Manager<CustomizationDataHolder>.Instance.GetAllDataBySlot();
		foreach (KeyValuePair<int, CustomizationDataFormats> dataRaw in equipmentData)
		{
			// The id list is copied, so later equip changes to the live data do not alter the
			// snapshot.
			CustomizationDataFormats data = new CustomizationDataFormats(dataRaw.Value.SlotId, new List<int>(dataRaw.Value.List));
			previousEquipments.Add(dataRaw.Key, data);
		}
	}

	private void EquipItems()
	{
		// Picks skin, club, trail and club stats from the free or the premium config keys
		// depending on IsFreeShotAvailable. Missing int keys fall back to 0.
		int skin, club, trail;
		int[] statsArray;
		GeneralConfigHandler general =  ConfigurationManager.Instance.GeneralConfigs;

		if (IsFreeShotAvailable)
		{
			skin = general.GetIntValue("luckyShotFreeSkin", 0);
			club = general.GetIntValue("luckyShotFreeClub", 0);
			trail = general.GetIntValue("luckyShotFreeTrail", 0);
			statsArray = general.GetIntArray("luckyShotFreeCubStats", ',');
		}
		else
		{
			skin = general.GetIntValue("luckyShotPremiumSkin", 0);
			club = general.GetIntValue("luckyShotPremiumClub", 0);
			trail = general.GetIntValue("luckyShotPremiumTrail", 0);
			statsArray = general.GetIntArray("luckyShotPremiumCubStats", ',');
		}

		// Trail and skin are both equipped through slot 1, in that order.
		Manager<PlayerCustomizationDataManager>.Get().Equip(1, trail);
		Manager<PlayerCustomizationDataManager>.Get().Equip(1, skin);

		if (Manager<ClubsManager>.Instance)
		{
			Manager<ClubsManager>.Instance.EquipClub(club);
			// Forces the grass club and then overrides its stats with the configured lucky shot
			// stats array.
			Manager<ClubsManager>.Instance.UtilizeClub(TerrainType.Grass);
			Manager<ClubsManager>.Instance.SetStatsForGoldenShot(statsArray);
		}

		if (player != null)
		{
			// Rebuilds the trail so the newly equipped trail shows on the ball.
			player.InitializePlayerTrailTrail();
		}
	}

	//PRIVATE/PROTECTED
	private void UnEquipItems(bool clearPreviousItems = true)
	{
		// Does nothing on an empty snapshot, which is the case after a full restore with clearing
		// or before any SaveEquipment.
		if (previousEquipments.Count > 0)
		{
			foreach (var dataRaw in previousEquipments)
			{
				for (int i = 0; i < dataRaw.Value.List.Count; i++)
				{
					// Slot 2 ids are routed to ClubsManager, and ids of every other slot go to
					// PlayerCustomizationDataManager, each id in list order.
					if (dataRaw.Value.SlotId == 2)
					{
						if (Manager<ClubsManager>.Instance)
						{
							Manager<ClubsManager>.Instance.EquipClub(dataRaw.Value.List[i]);
						}
					}
					else
					{
						Manager<PlayerCustomizationDataManager>.Get().Equip(dataRaw.Value.SlotId, dataRaw.Value.List[i]);
					}
				}
			}

			// The box prize path passes false, so the player's own items show on the box page
			// while the snapshot stays available for the final restore.
			if (clearPreviousItems)
			{
				previousEquipments.Clear();
			}

			if (player != null)
			{
				player.InitializePlayerTrailTrail();
			}
		}
	}

	public void RestartGoldenShot()
	{
		// The only place canShoot becomes true, and it also ends the first-time intro phase that
		// OnPlayer_Stopped ignores.
		UIManager.Instance.Hide<UILuckyShotInGamePage>();
		this.cam.StopAllCoroutines();
		if (isFirstTimePlaying)
		{
			isFirstTimePlaying = false;
		}

		this.canShoot = true;
	}

	//COROUTINES
	private IEnumerator Prepare()
	{
		// Spins one frame at a time until IsLocked is cleared elsewhere.
		while (IsLocked)
		{
			yield return null;
		}

		// Input stays off until OnHoleLoadedCoroutine turns it back on at the end of the intro.
		InputProvider.Instance.enabled = false;

		int holeId = luckyShotData.holeId;
		currentHoleConfig = ConfigurationManager.Instance.HolesConfigs.GetHoleConfig(holeId);
		EnvironmentConfig environmentConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(currentHoleConfig.EnvironemntId);

		UILoadingScreen loadingScreen = UIManager.Instance.Get<UILoadingScreen>();

		List<int> luckyShotHoles = new List<int>();
		luckyShotHoles.Add(luckyShotData.holeId);

		// Local environments skip the download step, and the wait loop below then only confirms
		// the bundles are present.
		if (environmentConfig.DownloadRule != AssetBundles.BundleDownloadRule.Local)
		{
			downloadRetryAttempt = 0;
			EnvAndHolesDownloadsManager.Get().StartDownloadAssetBundles(currentHoleConfig.EnvironemntId, luckyShotHoles);
			EnvAndHolesDownloadsManager.Get().PrioritizeLuckyShotHole(currentHoleConfig.EnvironemntId, luckyShotData.holeId);

			bool areHolesLoaded = EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(currentHoleConfig.EnvironemntId, luckyShotHoles);

			bundleName = environmentConfig.SceneName;

			// The loading screen and listener subscription are used only when the bundles are
			// still missing.
			if (areHolesLoaded == false)
			{
				EnvAndHolesDownloadsManager.Get().Subscribe(this);
				loadingScreen = UIManager.Instance.Show<UILoadingScreen>();
				isloadingBundle = true;
			}
		}

		//Wait for the env to load
		while (!EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(currentHoleConfig.EnvironemntId, luckyShotHoles))
		{
			// Loading screen progress is updated every frame until the environment and the single
			// lucky shot hole are both downloaded.
			float progress = EnvAndHolesDownloadsManager.Get().GetAssetBundlesLoadProgress(currentHoleConfig.EnvironemntId, luckyShotHoles);
			loadingScreen.LoadingUpdate(progress);
			yield return new WaitForEndOfFrame();
		}

		GameManager.Instance.ClearPlayers();
		player.InitializeThePlayer(0, GameManager.Instance.ThePlayer.PlayerDisplayName);

		// The hole magnet stays off for the whole round until EndGameLuckyShot re-enables it.
		magnet = player.GetComponentInChildren<PlayerHoleMagnet>(true);
		magnet.enabled = false;

		// Fades to black over 0.2 seconds and waits the same time so the scene load happens behind
		// the fade.
		UIManager.Instance.Fader.FadeIn(0.2f, Color.black);
		yield return new WaitForSeconds(0.2f);

		UIManager.Instance.Hide<UILoadingScreen>();

		// Loading finishes asynchronously and comes back through OnAllHolesLoaded, which was
		// subscribed in StartGameLuckyShot.
		if (currentHoleConfig != null)
		{
			string sceneName = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(currentHoleConfig.EnvironemntId).SceneName;
			StageManager.Instance.Load(sceneName, new int[] { holeId });
		}
		else
		{
			StageManager.Instance.Load("forest", new int[] { 1001 });
		}
	}

	private void OnHoleLoaded()
	{
		// Runs after the hole scene is loaded to set up player events, the target, prize counts,
		// spawn, camera and gear, then starts the intro.
		UIManager.Instance.Hide<UILoadingScreen>();
		GameManager.Instance.StartGameGoldenShot();

		if (player != null)
		{
			player.Shot += OnPlayer_Shot;

			player.Stopped += OnPlayer_Stopped;
			player.BeginHoleReached += OnPlayer_InHole;
			player.ResetShotsCount();
			hole = player.CurrentHole;

			if (hole != null)
			{
				target = Instantiate(TargetPrefab, hole.GetHoleTrans());
				target.transform.localPosition = LocalPosition;
				target.transform.localScale = LocalScale;

				// For hole id 1002 only, the camera cover object next to the pendulum is made
				// transparent at once and reverted 1.5 seconds later.
				if (hole.Id == 1002)
				{
					PendulumObject pendulumObject = hole.GetComponentInChildren<PendulumObject>();
					if (pendulumObject != null)
					{
						CameraCoverObject cameraCoverObject = pendulumObject.transform.parent.GetComponentInChildren<CameraCoverObject>();
						Manager<CameraManager>.Instance.MainCamera.GetComponent<CameraCoverCheck>().ForceTransparent(cameraCoverObject, true);
						Manager<CameraManager>.Instance.MainCamera.GetComponent<CameraCoverCheck>().ForceTransparentDelayed(cameraCoverObject, false, 1.5f);
					}
				}
			}
		}

		this.isFirstTimePlaying = true;
		List<int> wonPrizes = luckyShotData.already_won;
		// Example: already_won [1,0,1,0] makes HolePrizeAvailable false and AvailablePrizes 2.
		// Index 0 of the list is the hole prize.
		AvailablePrizes = 4;
		HolePrizeAvailable = true;

		for (int i = 0; i < wonPrizes.Count; i++)
		{
			if (wonPrizes[i] == 1)
			{
				if (i == 0)
				{
					HolePrizeAvailable = false;
				}
				AvailablePrizes -= 1;
			}
		}

		// The server spawn id is clamped and turned into a zero-based start position before the
		// player is moved there.
		SetSpawnPoint(luckyShotData.spawnPointId);
		GameManager.Instance.MovePlayersToStartPositionInCurrentHole();

		cam = Manager<CameraManager>.Instance.GetComponentInChildren<LuckyShotCamera>();
		cam.enabled = true;
		cam.StartCutscene();

		EquipItems();

		// After a disconnect the intro is skipped, so input and the in-game page stay off.
		if(hasBeenDisconnected == false)
		{
			StartCoroutine(OnHoleLoadedCoroutine(wonPrizes));			
		}
	}


	private IEnumerator OnHoleLoadedCoroutine(List<int> wonPrizes)
	{
		// Waits one frame after setup before fading back in.
		yield return null;

		UIManager.Instance.Fader.FadeOut(0.2f);
		yield return this.waitForSeconds;

		if (target)
		{
			// The target animates with the won-prize list, so rings already won can be shown as
			// taken.
			target.Animate(1f, wonPrizes);
		}

		yield return this.waitOneSecond;

		cam.AnimateOnRestart(3f);
		yield return this.waitOneSecond;
		cam.EndCutscene();
		UIManager.Instance.Show<UILuckyShotInGamePage>();

		UIManager.Instance.Hide<UIInputBlockingPopup>();
		// Ends the intro by lifting the input block set in Prepare. Shooting still waits for
		// canShoot.
		InputProvider.Instance.enabled = true;
	}

	/// <summary>
	/// Resets the ball for another try after a miss or after a prize popup closes, and stalls first
	/// until paid-round data has arrived.
	/// </summary>
	private IEnumerator Restart(float delay)
	{
		while (!isDataReceived)
		{
			yield return null;
		}

		// A delay of 0 comes from a miss or a currency popup, and 0.5 comes from the box page
		// closing.
		yield return new WaitForSeconds(delay);

		// After a win the ring hit in a paid round is animated away. PlayArea stored it only when
		// the shot was not free.
		if (recentlyWin)
		{
			yield return this.waitForSeconds;
			AnimateRingOnGetPrize();
		}

		// Frames the camera on the ball's current position before the ball is moved.
		Manager<CameraManager>.Instance.OverrideInLuckyShotMode = true;

		cam.Init(player.BallRigidbody.transform.position, false);
		yield return null;

		// Set before the respawn move so the coming stop event is ignored by OnPlayer_Stopped.
		skipStop = true;
		yield return new WaitForSeconds(0.7f);

		player.SetGraphicElementsEnabled(false);
		player.ShadowManager.Disable();
		yield return null;

		// A pending free-to-paid switch plays the premium target effects once here.
		if (isSwitchingToPremium)
		{
			isSwitchingToPremium = false;
			if (target)
			{
				target.PlayPremiumEffects();
			}
		}

		// Balls that ended in the hole skip the vanish sound, effect and the one second wait.
		if (player.IsInHole == false)
		{
			GameAudioManager.Instance.PlaySound("lucky_ball_vanishes");

			if (target)
			{
				target.StopAllBallEffects();
				target.PlayBallEffectOnRespawn(player.BallRigidbody.transform.position);
			}

			yield return this.waitOneSecond;
		}

		// Re-equips the lucky shot gear chosen by the current free state, which matters after a
		// box prize restored the player's own items.
		EquipItems();

		player.MoveToSpawnPoint();
		player.SetGraphicElementsEnabled(true);
		player.ShadowManager.transform.position = player.BallRigidbody.transform.position;
		player.ShadowManager.Enable();
		player.ResetShotsCount();
		UIManager.Instance.Hide<UIHeader>();

		// The camera animates back to the spawn, and the in-game page returns one second later.
		cam.AnimateOnRestart(5f);
		yield return this.waitOneSecond;
		cam.EndCutscene();
		UIManager.Instance.Show<UILuckyShotInGamePage>();
	}

	private IEnumerator RestartFromRespawnTrigger()
	{
		// Same reset as Restart but with no delay, ring animation or 0.7 second pause. The vanish
		// effect always plays here and the header is left as is.
		while (!isDataReceived)
		{
			yield return null;
		}

		Manager<CameraManager>.Instance.OverrideInLuckyShotMode = true;

		cam.Init(player.BallRigidbody.transform.position, false);
		yield return null;

		skipStop = true;

		player.SetGraphicElementsEnabled(false);
		player.ShadowManager.Disable();
		yield return null;
		if (isSwitchingToPremium)
		{
			isSwitchingToPremium = false;
			target.PlayPremiumEffects();
		}

		GameAudioManager.Instance.PlaySound("lucky_ball_vanishes");

		if (target)
		{
			target.PlayBallEffectOnRespawn(player.BallRigidbody.transform.position);
		}
		yield return this.waitOneSecond;
		EquipItems();

		player.MoveToSpawnPoint();
		player.SetGraphicElementsEnabled(true);
		player.ShadowManager.transform.position = player.BallRigidbody.transform.position;
		player.ShadowManager.Enable();
		player.ResetShotsCount();

		cam.AnimateOnRestart(5f);
		yield return this.waitOneSecond;
		cam.EndCutscene();
		UIManager.Instance.Show<UILuckyShotInGamePage>();
	}


	private IEnumerator GetPrizeDelayed(golf.minigame_response data)
	{
		// The response is kept for OnBoxPopup_HideEnd, which opens the box after the first popup
		// closes.
		this.minigameResultData = data;

		//Animations and particles by OnPlayer_Stopped() and OnPlayer_InHole()
		yield return waitSecondsForParticlesAnim;

		// The switch runs only after the two second wait so the ring or hole particles finish
		// first.
		golf.user_info_update.type_enum prizeType = data.prize.type;
		int amount = data.prize.delta_amount;

		UILuckyShotPrizePopup uiCurrencyPopup = null;
		UIBoxPrizePopup uiBoxPopup = null;

		switch (prizeType)
		{
			case golf.user_info_update.type_enum.COINS:
				UIHeader uiHeader = UIManager.Instance.Show<UIHeader>();
				uiHeader.SetupLayout(UIHeader.Layout.HideAll);
				uiHeader.EnableCurrencyButtons(false);

				// Coin and golf cash popups differ only in the boolean passed to Setup. Both
				// restart the round through OnCurrencyPopup_HideEnd.
				UILuckyShotPrizePopup.Setup(LocalizationManager.Instance.GetLocaleString("prize_acquired_panel_title"), string.Empty, amount, false, 2);
				uiCurrencyPopup = UIManager.Instance.Show<UILuckyShotPrizePopup>();
				uiCurrencyPopup.HideEnd += OnCurrencyPopup_HideEnd;
				break;

			case golf.user_info_update.type_enum.GOLF_CASH:
				uiHeader = UIManager.Instance.Show<UIHeader>();
				uiHeader.SetupLayout(UIHeader.Layout.HideAll);
				uiHeader.EnableCurrencyButtons(false);

				UILuckyShotPrizePopup.Setup(LocalizationManager.Instance.GetLocaleString("prize_acquired_panel_title"), string.Empty, amount, true, 2);
				uiCurrencyPopup = UIManager.Instance.Show<UILuckyShotPrizePopup>();
				uiCurrencyPopup.HideEnd += OnCurrencyPopup_HideEnd;
				break;

			case golf.user_info_update.type_enum.TIME_BOX:
				// Both box cases read timed_bag_id, from the timed box and plain box configs
				// respectively.
				TimedBoxConfig timedConfig = ConfigurationManager.Instance.BoxesConfigs.GetTimedBoxConfig((int)data.timed_bag_id);
				uiBoxPopup = UIManager.Instance.Show<UIBoxPrizePopup>();
				uiBoxPopup.SetupPopup(timedConfig.Category);
				uiBoxPopup.HideEnd += OnBoxPopup_HideEnd;

				// Restores the player's own items for the box page but keeps the snapshot.
				UnEquipItems(false);
				break;

			case golf.user_info_update.type_enum.BOX:
				BoxConfig config = ConfigurationManager.Instance.BoxesConfigs.GetBoxConfig((int)data.timed_bag_id);
				uiBoxPopup = UIManager.Instance.Show<UIBoxPrizePopup>();
				uiBoxPopup.SetupPopup(config.Category);
				uiBoxPopup.HideEnd += OnBoxPopup_HideEnd;

				UnEquipItems(false);
				break;
		}
	}

	#region EVENTS

	private void OnAllHolesLoaded(bool success)
	{
		// The loading screen is always hidden, then the event is ignored at login or when another
		// mode started the load.
		UIManager.Instance.Hide<UILoadingScreen>();

		if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.Login)
		{
			return;
		}

		if (GameManager.Instance.SelectedGameplayType != GameManager.GameplayTypes.luckyshot)
		{
			return;
		}

		// A failed load quits the game and runs the normal lucky shot cleanup.
		if (!success)
		{
			GameManager.Instance.QuitGame(true, false);
			Instance.EndGameLuckyShot();
			return;
		}
		OnHoleLoaded();
	}

	private void OnPlayer_Shot()
	{
		// Clears skipStop so the next stop is scored, and blocks further shots until a restart.
		skipStop = false;
		canShoot = false;

		// The stuck-ball check runs only while the ball is in flight and is switched off again on
		// stop.
		player.CheckBallStuck.enabled = true;
		
		OnLuckyShot.SendShotTaken();

		SendLuckyShotAchievementEvent();
	}

	private void OnPlayer_Stopped()
	{
		UnityEngine.Debug.Log("OnPlayer_Stopped => skipStop: " + skipStop + ", canShoot: " + canShoot + ", isFirstTimePlaying: " + isFirstTimePlaying);

		player.CheckBallStuck.enabled = false;

		// The guards run in order: restart moves, stops with no shot since RestartGoldenShot and
		// stops during the intro are all ignored before scoring.
		if (skipStop)
		{
			return;
		}

		if (canShoot)
		{
			return;
		}

		if (isFirstTimePlaying)
		{
			return;
		}

		LuckyShotTargetArea area = null;
		if (target)
		{
			area = target.GetTargetArea();
		}

		// A ring hit does not restart here. The restart waits for the server prize reply and the
		// popup that follows it.
		if (area != null)
		{
			GameAudioManager.Instance.PlaySound("lucky_ball_in_area_ok");
			recentlyWin = true;

			this.flyer.Setup(UIFlyerLuckyShot.ShotResultType.Win);
			Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerShow<UIFlyerLuckyShot>();
            PlayArea(area);
			PlayCamera();

			// The ring's index on the target is what is sent to the server as the result.
			int areaIndex = target.IndexOf(area);
			OnSendPrize(areaIndex);
		}
		else
		{
			GameAudioManager.Instance.PlaySound("lucky_ball_out");
			recentlyWin = false;

			this.flyer.Setup(UIFlyerLuckyShot.ShotResultType.Lose);
			Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerShow<UIFlyerLuckyShot>();
			OnSendPrize(-1);
			// A miss reports -1 and restarts at once.
			StartCoroutine(Restart(0f));
		}
	}

	private void OnPlayer_InHole()
	{
		GameAudioManager.Instance.PlaySound("lucky_hole_in_one");

		LuckyShotTargetArea area = null;
		int indexPrize = 0;

		// A free shot plays the hole particle and reports index 0 without using prizes. A paid
		// shot uses the hole prize once, and later paid holes score the innermost ring.
		if (IsFreeShotAvailable)
		{
			target.PlayHoleParticle();
		}
		else if (HolePrizeAvailable)
		{
			target.PlayHoleParticle();
			HolePrizeAvailable = false;
			AvailablePrizes -= 1;
		}
		else if (target)
		{
			area = this.target.GetInnermostTargetArea();
			indexPrize = this.target.IndexOf(area);
			PlayArea(area, false);
		}

		PlayCamera();
		// indexPrize stays 0 on both hole particle branches.
		OnSendPrize(indexPrize);

		area = null;
		// The hole counts as a win, so the next Restart plays the ring removal if a paid ring was
		// stored.
		this.recentlyWin = true;
	}

	public void OnRespawnTriggerDetected()
	{
		// The respawn trigger is scored as a miss and uses the shorter restart.
		recentlyWin = false;
		this.flyer.Setup(UIFlyerLuckyShot.ShotResultType.Lose);
		Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerShow<UIFlyerLuckyShot>();
		OnSendPrize(-1);
		StartCoroutine(RestartFromRespawnTrigger());
	}


	private void OnSendPrize(int areaIndex)
	{
		// -1 skips the page highlight, but the miss is still sent to the server.
		if (areaIndex != -1 && uiLuckyShotInGamePage != null)
		{
            uiLuckyShotInGamePage.SetPrizeAchieved(areaIndex);
        }
		
        OnLuckyShot.SendResult(areaIndex);
	}

	public void OnReceivePrize(golf.minigame_response data)
	{
		// A free result triggers an update request. Restarts stay blocked until OnDataReceived
		// reports paid-round data.
		if (IsFreeShotAvailable)
		{
			OnLuckyShot.UpdateRequest();
		}

		// A prize popup is shown only for an OK result while still connected.
		if (data.result == golf.minigame_response.result_enum.OK && !hasBeenDisconnected)
		{
			StartCoroutine(GetPrizeDelayed(data));
		}
	}

	private void SetSpawnPoint(int spawnPointId)
	{
		// Example: id 0 clamps to 1 and becomes start position 0, and id 5 clamps to 3 and becomes
		// 2.
		int spawnPos = Mathf.Clamp(spawnPointId, 1, 3);
		this.player.SetStartPosition(spawnPos - 1);
	}

	private void PlayCamera()
	{
		Manager<CameraManager>.Instance.SetGameCameraState(CameraManager.GameplaycameraState.Aereal);
	}

	private void PlayArea(LuckyShotTargetArea area, bool playParticles = true)
	{
		// Only paid rounds use up a prize and mark the ring for removal. Free rounds leave every
		// ring in place.
		if (IsFreeShotAvailable == false)
		{
			AvailablePrizes -= 1;
			areaToRemove = area;
		}

		area.Play();
		// The hole path passes false, so only the ring's own Play runs without the ball effect.
		if (playParticles && target)
		{
			target.PlayBallEffectOnTargetArea(player.BallRigidbody.transform.position, area.Index);
		}
	}

	public void AnimateRingOnGetPrize()
	{
		// Clears the stored ring after removal so a later restart cannot remove it twice.
		if (areaToRemove != null && target != null)
		{
			target.RemoveAreaAnimated(this.areaToRemove);
			areaToRemove = null;
		}
	}

	private void OnCurrencyPopup_HideEnd(UIObject ui)
	{
		// Each popup handler unsubscribes itself, so one popup close triggers exactly one restart.
		ui.HideEnd -= OnCurrencyPopup_HideEnd;
		UIManager.Instance.Get<UIHeader>().EnableCurrencyButtons(false);
		StartCoroutine(Restart(0f));
	}

	private void OnBoxPopup_HideEnd(UIObject ui)
	{
		// Hides the hole environment, cameras, light and target particles while the box opening
		// page runs, then opens the box from the kept response.
		ui.HideEnd -= OnBoxPopup_HideEnd;
		SetupEnvs(false);
		SetupCameras(false);
		SetupLights(false);
		SetupParticles(false);
		UIHeader uiHeader = UIManager.Instance.Show<UIHeader>();
		uiHeader.SetupLayout(UIHeader.Layout.ShowPageNameAndIcon);

		UIOpenBoxPage uiBoxPage = UIManager.Instance.Get<UIOpenBoxPage>();
		uiBoxPage.HideEnd += OnBoxPage_HideEnd;
		switch (minigameResultData.prize.type)
		{
			case golf.user_info_update.type_enum.TIME_BOX:
				TimedBoxConfig timedConfig = ConfigurationManager.Instance.BoxesConfigs.GetTimedBoxConfig((int)minigameResultData.timed_bag_id);
				Manager<BoxesManager>.Instance.OpenBox(timedConfig.Category, UIOpenBoxPage.FromPrizeSituation.GoldenShot);
				Manager<BoxesManager>.Instance.OnProgressiveChestResponse(minigameResultData.items_won);
				break;

			case golf.user_info_update.type_enum.BOX:
				BoxConfig config = ConfigurationManager.Instance.BoxesConfigs.GetBoxConfig((int)minigameResultData.timed_bag_id);
				Manager<BoxesManager>.Instance.OpenBox(config.Category, UIOpenBoxPage.FromPrizeSituation.GoldenShot);
				Manager<BoxesManager>.Instance.OnProgressiveChestResponse(minigameResultData.items_won);
				break;
		}
	}

	private void OnBoxPage_HideEnd(UIObject ui)
	{
		// Undoes the box popup step: re-equips lucky shot gear, shows the scene again and restarts
		// after half a second.
		ui.HideEnd -= OnBoxPage_HideEnd;

		EquipItems();

		GameManager.Instance.Elements3DRef.OnPlayingEnter();
		SetupEnvs(true);
		SetupCameras(true);
		SetupLights(true);
		SetupParticles(true);
		StartCoroutine(Restart(.5f));
	}

	#endregion

	#region HELPERS
	private void SetRemainingTime()
	{
		// Refreshes the lucky shot button countdown on the main page.
		UIManager.Instance.Get<UIMain>().LuckyShotButton.UpdateTime();
	}

	private void SetupCameras(bool enabled)
	{
		Manager<CameraManager>.Instance.MainCamera.enabled = enabled;
		Manager<CameraManager>.Instance.AmbientCamera.gameObject.SetActive(enabled);
	}

	private void SetupLights(bool enabled)
	{
		EnvData.CurrentEnvData.MainLight.enabled = enabled;
	}

	/// <summary>
	/// Relies on hole being set by OnHoleLoaded.
	/// </summary>
	private void SetupEnvs(bool enabled)
	{
		EnvData.CurrentEnvData.Env.SetActive(enabled);
		hole.gameObject.SetActive(enabled);
	}

	private void SetupParticles(bool enabled)
	{
		target.SetupPremiumParticles(enabled);
	}

	private void SendLuckyShotAchievementEvent()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		// isGold is the inverse of the free flag.
		data.Add("isGold", !IsFreeShotAvailable);
		AchievementsManager.Instance.AchievementEvent<golf.lucky_shot>(data);
	}
	#endregion

	void AssetBundleDownloadsManager.IListener.OnPackageDownloadEnded(string packageName, string error)
	{
		// Reacts only to packages whose name starts with the environment scene name saved in
		// Prepare.
		if (packageName.StartsWith(bundleName))
		{
			List<int> luckyShotHoles = new List<int>();
			luckyShotHoles.Add(luckyShotData.holeId);

			// On success the flag clears only once both the environment and the hole bundle are
			// downloaded.
			if (string.IsNullOrEmpty(error))
			{
				if (EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(currentHoleConfig.EnvironemntId, luckyShotHoles))
				{
					isloadingBundle = false;
				}
			}
			else
			{
				downloadRetryAttempt++;

				// Example: the first four errors each restart the download, and the fifth stops
				// retrying and disconnects if the loading screen is still up.
				if (downloadRetryAttempt < 5)
				{
					if (currentHoleConfig != null)
					{
						EnvAndHolesDownloadsManager.Get().StartDownloadAssetBundles(currentHoleConfig.EnvironemntId, luckyShotHoles);
						EnvAndHolesDownloadsManager.Get().PrioritizeLuckyShotHole(currentHoleConfig.EnvironemntId, luckyShotData.holeId);
					}
				}
				else
				{
					isloadingBundle = false;
					if (UIManager.Instance.IsActiveInScene<UILoadingScreen>())
					{
						GolfNetworkManager.Instance.Disconnect();
					}
				}
			}
		}
	}

	int AssetBundleDownloadsManager.IListener.GetPriority()
	{
		// Listener priority is a constant 0.
		return 0;
	}

	/// <summary>
	/// The remaining listener callbacks are empty, so only the package download end event drives
	/// the loading flow here.
	/// </summary>
	void AssetBundleDownloadsManager.IListener.OnRequestReceived()
	{
	}

	void AssetBundleDownloadsManager.IListener.OnPackageDownloadStarted(string packageName)
	{
	}

	void AssetBundleDownloadsManager.IListener.OnPackageLoadFromCacheStarted(string packageName)
	{

	}

	void AssetBundleDownloadsManager.IListener.OnPackageLoadFromCacheEnded(string packageName)
	{

	}

	void AssetBundleDownloadsManager.IListener.OnPackageLoadInRAMStarted(string packageName)
	{

	}

	void AssetBundleDownloadsManager.IListener.OnPackageLoadInRAMEnded(string packageName)
	{

	}

	void AssetBundleDownloadsManager.IListener.OnCurrentRequestsCompleted(bool newContentDownloaded)
	{

	}

	void AssetBundleDownloadsManager.IListener.OnUpdateContentAllowed()
	{

	}
}
