using System.Collections;
using UnityEngine;

/// <summary>
/// The first scene's root: makes the game's managers as that scene held them, in the order their
/// Awake methods need, shows the connecting page and logs in. Entering the menus shows the main menu.
/// </summary>
public class GameStart : MonoBehaviour
{
    private void Awake()
    {
        Add<TaskExecutorScript>();
        Add<LocalizationManager>().localizationFile = Resources.Load<TextAsset>("translations");
        Add<ConfigurationManager>();
        Add<PlayerData>();
        AudioManagerPlaceholder.Build(transform);
        Add<AudioRequestsManager>();
        MatchScenePlaceholder.Build(transform);
        Add<GameManager>();
        Elements3DPlaceholder.Build(GameManager.Instance.Elements3DRef);
        Add<UIManager>();
        UIManager.Instance.Show<GolfNotification.NotificationsManager>(); // the scene's toasts, awake from the start
        Add<UIParticlesManager>();
        Add<UICamera3DManager>();
        Add<GolfBackButton>();

        Add<ClubsManager>();
        Add<BallPowerManager>();
        Add<BoxesManager>();
        Add<DealsManager>();
        Add<SoftPurchasesManager>();
        Add<CustomizationDataHolder>();
        Add<PlayerCustomizationDataManager>();
        CustomizationModelsPlaceholder.Build(Add<CharacterCustomizationManager>());
        Add<GolfOpponentsCustomizationManager>();
        Add<AchievementsManager>();
        Add<FreeCoinsDataHandler>();

        Add<FriendsManager>();
        Add<GolfFacebook>();
        Add<GolfGifts>();
        Add<ChatManager>();
        UIManager.Instance.Show<UIGameChat>(); // the match's quick chat, over the match and its results
        Add<LeaderboardsManager>();
        Add<TutorialManager>();
        Add<UIStateDetector>();
        Add<FacebookInviteLogin>();

        Add<GolfGoliath>();
        Add<GolfAnalytics>();
        Add<GolfAdjust>();
        Add<GolfABTests>();
        Add<GolfGDPR>();
        Add<GolfVideoAds>();
        Add<GolfPromotions>();
        Add<GolfPom>();
        Add<GolfTierPromotions>();
        Add<GolfPromoBadgeManager>();
        Add<GolfNewsfeed>();
        Add<GolfRateIt>();
        Add<GolfLocalNotifications>();
        Add<LorreLio.GolfSocialPlatformManager>();
        Add<GolfInApps>();

        Add<SpriteCacheManager>();
        Add<DynamicImageCacher>();
        Add<EnvAndHolesDownloadsManager>();
        Add<MonkeyDatabasesDownloadManager>();
        Add<TierImagesDownloadsManager>();
        Add<CustomizationDownloadsManager>();

        AddLuckyShotManager();
        new GolfNetworkManager();
        Add<LoginManager>();
    }

    // its target prefab, as the editor pointed at it (a placeholder of the ring's art)
    private void AddLuckyShotManager()
    {
        GameObject go = new GameObject("LuckyShotManager");
        go.SetActive(false);
        go.transform.SetParent(transform, false);
        LuckyShotManager luckyShot = go.AddComponent<LuckyShotManager>();
        Destroy(luckyShot.TargetPrefab.gameObject);
        luckyShot.TargetPrefab = LuckyShotTargetPlaceholder.Build(go.transform);
        go.SetActive(true);
    }

    private IEnumerator Start()
    {
        GameManager.Instance.State.StateChanged += OnStateChanged;
        UIManager.Instance.Show<UIConnectingPage>();

        // every manager's Start runs first, as in a loaded scene
        yield return null;
        LorreLio.GolfSocialPlatformManager.Instance.Initialize();
        LorreLio.GolfSocialPlatformManager.Instance.PreloaderLogin();
        LoginManager.Instance.InitialLogin();
    }

    private T Add<T>() where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.SetParent(transform, false);
        return go.AddComponent<T>();
    }

    private void OnStateChanged(GameState.GameStateTypes state)
    {
        if (state != GameState.GameStateTypes.Menu)
        {
            return;
        }

        UIManager ui = UIManager.Instance;
        ui.Hide<UIWaitConnectPopup>();
        if (ui.IsActiveInScene<UILoginPage>())
        {
            ui.Hide<UIMain>(); // after the login page the menu comes back whole, its header and footer too
        }
        ui.Hide<UILoginPage>();
        ui.Hide<UIConnectingPage>();
        ui.Show<UIMain>();
        GameAudioManager.Instance.PlayOffgameMusic("music_menu", 1f, 1f); // the menus' music (heard when the options let it)
        LuckyShotManager.IsLocked = false; // the lucky shot may start once the menus are reached
    }
}
