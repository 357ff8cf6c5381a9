/*
 * Runs the in-game HUD page: the Ready/Start countdown, the sudden death timer, the score and rank
 * panels for each game mode, the equipped club panel and the first-play tap prompt. Update
 * advances the countdown while GameManager reports IsInCountDown. Once that ends, it resets the
 * countdown visuals when the Start animation stops, then ticks the sudden death timer until it
 * expires. Expiry disables input and sets GameManager.SuddenDeathTimerEnded. InvokeShowStart
 * subscribes to player and stage events and sets up panels by game state, and InvokeHideStart
 * unsubscribes BeginHoleReached and destroys the rank rows. Two small serializable helpers fill a
 * tab button and a leaderboard prize row.
 */
using System;
using System.Collections.Generic;
using DALTETEC.Core;
using DALTETEC.Multiplayer;
using UnityEngine;
using UnityEngine.UI;

public class UIIngame : UIPage
{
    /// <summary>
    /// Suffix appended to the player id to build the PlayerPrefs key that ShouldShowTapPrompt
    /// reads; the prompt shows only while that key is missing.
    /// </summary>
    public static readonly String TAP_PROMPT_PP = "_tap_prompt_";

    [Header("Gameobjects")]
    public GameObject                      ContentGo;
    public GameObject                      PauseButtonGO;
    public GameObject                      SuddenDeathGo;
    public GameObject                      SuddenDeathTimerGo;
    public GameObject                      SuddenDeathTextGo;
    public GameObject                      TimerGO;
    public GameObject                      ReadyStartGo;
    public GameObject                      Ready;
    public GameObject                      StartGO;
    public GameObject                      ScoreGO;
    public GameObject                      TapPromptGO;
    public GameObject                      ScoreClassicGO;
    public GameObject                      ScoreRushGO;
    public GameObject                      RankGO;
    public UIIngameRank                    IngameRank;
    public UIPlayerScoreClassic            playerScoreClassic;
    public UIPlayerScoreRush               playerScoreRush;
    public Image                           timerBarImage;
    public float                           ResizeRate   = 1.5f;
    [Header("Texts")]
    public Text                            TimeText;
    public Text                            SuddenDeathTimerText;
    public Text                            SuddenDeathText;
    public Text                            ReadyText;
    public Text                            StartText;
    public Text                            StatsTextDebugLabel;
    public Text                            GameModeLabel;
    [Header("Animations")]
    public Animation                       ReadyAnim;
    public Animation                       StartAnim;
    public Animation                       SuddenDeathAnim;
    /// <summary>
    /// Sudden death length in seconds, stored by InitializeSuddenDeathTimer and copied into
    /// suddenDeathTimer by StartSuddenDeath.
    /// </summary>
    float                                      suddenDeathDuration;
    /// <summary>
    /// Countdown length in seconds, derived in StartCountdown from a millisecond value plus 0.3 s.
    /// </summary>
    float                                      countDownDuration;
    float                                      countDownTimer;
    /// <summary>
    /// Remaining sudden death seconds; -1 marks it as not running, as restored by
    /// ResetSuddenDeathTimer.
    /// </summary>
    float                                      suddenDeathTimer   = -1;
    /// <summary>
    /// Makes EndCountdownAnim run once per countdown; StartCountdown clears it again.
    /// </summary>
    bool                                      isEndedCountDownAnimation;
    private UIManager                         uiManager;
    /// <summary>
    /// Last whole second shown on the sudden death label, so the label, animation and tick sound
    /// change once per second rather than every frame.
    /// </summary>
    private Single                             suddenDeathCursor;
    /// <summary>
    /// Set when the player reaches the hole and cleared when sudden death expires.
    /// </summary>
    private Boolean                            currentHoleReached;

    [SerializeField]
    private GameObject              ClubInfo;
    [SerializeField]
    private Image                   ClubInfoIcon;
    [SerializeField]
    private Text                    ClubInfoNameText;
    [SerializeField]
    private Text                    ClubInfoUsingText;
    [SerializeField]
    private Image                   ClubInfoBg;
    [SerializeField]
    private Sprite                  ClubSandBgSprite;
    [SerializeField]
    private Sprite                  ClubIceBgSprite;
    [SerializeField]
    private Sprite                  ClubGrassBgSprite;
    [SerializeField]
    private Text                    TfLevelClubInfo;

    #region Unity Methods

    protected override void Update()
    {
        StatsTextDebugLabel.text = String.Empty;

        base.Update();

        // During the countdown only the countdown clock advances; the early return keeps sudden
        // death from ticking until it ends.
        if (GameManager.Instance.IsInCountDown)
        {
            countDownTimer += Time.deltaTime;

            // EndCountdown clears IsInCountDown, so the next frame falls through to the code
            // below.
            if (countDownTimer >= countDownDuration)
            {
                EndCountdown();
            }

            return;
        }

        // After the countdown, waits for the Start animation to stop, then resets the countdown
        // visuals once.
        if (!StartAnim.IsPlaying(StartAnim.clip.name) && !isEndedCountDownAnimation)
        {
            EndCountdownAnim();
        }

        if (SuddenDeathGo.activeInHierarchy)
        {
            // Ticks while above 1 second, so expiry fires when the timer reaches 1, not 0; e.g.
            // with a 15 s duration the description shows from 15 to 11, then the label counts 10
            // down to 1, then it expires.
            if (suddenDeathTimer > 1)
            {
                suddenDeathTimer -= Time.deltaTime;

                // Above 11 seconds the number is hidden and the description text shows, but only
                // once the player is already in the hole.
                if (suddenDeathTimer > 11)
                {
                    SuddenDeathTimerGo.SetActive(false);
                    SuddenDeathTextGo.SetActive(true);

                    if (GameManager.Instance.ThePlayer.IsInHole)
                    {
                        SuddenDeathText.text  = LocalizationManager.Instance
                                                                   .GetLocaleString(
                                                                       "sudden_death_desc");
                    }
                    else
                    {
                        SuddenDeathText.text = String.Empty;
                    }
                }
                else
                {
                    if (SuddenDeathTextGo.activeSelf) SuddenDeathTextGo.SetActive(false);
                    if (!SuddenDeathTimerGo.activeSelf) SuddenDeathTimerGo.SetActive(true);

                    // Flooring maps e.g. 9.7 s to 9; the > 0 check below keeps the "#" format from
                    // ever getting zero.
                    Int32 secondsLeft = Mathf.FloorToInt(suddenDeathTimer);

                    // Acts only when the whole second changes. It replays the pulse animation and,
                    // for the last three seconds (3, 2, 1), plays a tick sound if the player is
                    // still out of the hole.
                    if (secondsLeft > 0 && suddenDeathCursor != secondsLeft)
                    {
                        SuddenDeathTimerText.text = secondsLeft.ToString("#");

                        SuddenDeathAnim.Rewind();
                        SuddenDeathAnim.Play();

                        suddenDeathCursor = secondsLeft;

                        if (!GameManager.Instance.ThePlayer.IsInHole && suddenDeathCursor < 4)
                        {
                            GameAudioManager.Instance.PlaySound("time_counter", 0.6f);
                        }
                    }
                }
            }
            else
            {
                // Expiry path; ResetSuddenDeathTimer at its end hides SuddenDeathGo and sets the
                // timer to -1, so this branch runs only once per sudden death.
                currentHoleReached = false;

                GameAudioManager.Instance.PlaySound("times_over", 0.6f);

                if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard)
                {
                    // The sudden death flyer is requested only in the standard mode.
                    Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerShow<UIFlyerSuddenDeath>();
                }

                Manager<InputsManager>.Instance.SetInputEnabled(false);

                GameManager.Instance.SuddenDeathTimerEnded = true;

                ResetSuddenDeathTimer();
            }
        }
    }
    #endregion

    #region UIPage implementation

    protected override void InvokeHideStart()
    {
        base.InvokeHideStart();

        UIManager.Instance.Hide<UIPlayerBallAreaIndicator>();

        ReadyStartGo.SetActive(false);
        Ready.SetActive(false);
        StartGO.SetActive(false);

        RankGO.SetActive(false);

        ScoreGO.SetActive(false);

        // The rank row objects are destroyed before the dictionary is cleared, so
        // InitializeLeaderboard on the next show starts from an empty set.
        foreach (KeyValuePair<UInt32, UIIngameRankItem> item in IngameRank.RankItems)
        {
            Destroy(item.Value.gameObject);
        }

        IngameRank.RankItems.Clear();

        GameManager.Instance.ThePlayer.BeginHoleReached -= OnPlayerHoleReached;
    }

    /// <summary>
    /// Opens the leaderboard when the player reaches the hole in standard mode.
    /// Signal_OnLeaderBoardButtonClick is called here only when the board is closed and elsewhere
    /// only when it is open, so it serves as a toggle.
    /// </summary>
    private void OnPlayerHoleReached()
    {
        currentHoleReached = true;

        if (!IngameRank.IsLeaderboardOpen &&
            GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard)
        {
            IngameRank.Signal_OnLeaderBoardButtonClick();
        }
    }

    /// <summary>
    /// Runs on the stage fade before the next hole: it closes the leaderboard if open, then
    /// refreshes its contents.
    /// </summary>
    private void OnPlayerNextHole()
    {
        if (IngameRank.IsLeaderboardOpen &&
            GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard)
        {
            IngameRank.Signal_OnLeaderBoardButtonClick();
        }

        IngameRank.UpdateLeaderboard();
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        GameManager.Instance.ThePlayer.BeginHoleReached += OnPlayerHoleReached;
        
        // OnPlayerShot removes itself, so the club panel is hidden by the first shot after each
        // show.
        GameManager.Instance.ThePlayer.Shot += OnPlayerShot;

        StageManager.Instance.OnFadeForLoadingNextHole += OnPlayerNextHole;

        if (uiManager == null) uiManager = UIManager.Instance;

        // The header is hidden only when it is active in the scene.
        if (uiManager.IsActiveInScene<UIHeader>())
        {
            uiManager.Hide<UIHeader>();
        }

        uiManager.Hide<UISharedBackground>();
        uiManager.HideAll<UIPopup>();

        SuddenDeathGo.SetActive(false);

        ScoreGO.SetActive(true);

        // The game mode label is set only for rush and standard; any other state leaves the
        // previous text.
        ScoreRushGO.SetActive(GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush);

        if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush)
        {
            GameModeLabel.text = LocalizationManager.Instance.GetLocaleString("menu_rush");
        }
        else if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard)
        {
            GameModeLabel.text = LocalizationManager.Instance.GetLocaleString("menu_classic");
        }
        
        if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard)
        {
            ScoreClassicGO.SetActive(true);

            RankGO.SetActive(true);

            // The tap prompt is considered only in standard mode; other modes leave TapPromptGO as
            // it was.
            TapPromptGO.SetActive(ShouldShowTapPrompt());
        }
        else
        {
            ScoreClassicGO.SetActive(false);

            RankGO.SetActive(false);
        }

        // Both score panels are cleared and the leaderboard rebuilt on every show, whichever mode
        // is active.
        playerScoreClassic.Clear();
        playerScoreRush.Clear();
        IngameRank.InitializeLeaderboard();

        UIManager.Instance.Show<UIPlayerBallAreaIndicator>();
    }

    protected override void InvokeShowEnd()
    {
        base.InvokeShowEnd();

        SuddenDeathGo.SetActive(false);
    }
    #endregion

    #region UIButton Delegate Methods

    /// <summary>
    /// Closes an open leaderboard before the pause popup appears over it; Signal_OnBtExitRelease
    /// does the same for the exit button.
    /// </summary>
    public override void OnBackButton()
    {
        if (IngameRank.IsLeaderboardOpen)
        {
            IngameRank.Signal_OnLeaderBoardButtonClick();
        }

        UIManager.Instance.Show<UIPausePopup>();
    }

    public void Signal_OnBtExitRelease()
    {
        if (IngameRank.IsLeaderboardOpen)
        {
            IngameRank.Signal_OnLeaderBoardButtonClick();
        }

        UIManager.Instance.Show<UIPausePopup>();
    }
    #endregion

    #region Game Delegate Methods

    /// <summary>
    /// The whole-second value is stored as a float and only takes effect when StartSuddenDeath
    /// copies it into the running timer.
    /// </summary>
    internal void InitializeSuddenDeathTimer(Int32 sudden_death_time)
    {
        suddenDeathDuration = sudden_death_time;
    }


    internal void ResetSuddenDeathTimer()
    {
        SuddenDeathGo.SetActive(false);

        suddenDeathTimer = -1;
    }

    /// <summary>
    /// Rush mode never enters sudden death.
    /// </summary>
    internal void StartSuddenDeath()
    {
        if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush)
        {
            return;
        }

        SuddenDeathGo.SetActive(true);

        suddenDeathTimer      = suddenDeathDuration;

        // The "00:" prefix is stripped from the formatted time and restored only when the timer is
        // at or below 1.
        String timer = StringUtils.MillisecondsToTime(suddenDeathTimer, true)
                                  .Replace("00:",
                                           String.Empty);

        SuddenDeathTimerText.text = suddenDeathTimer > 1 ? timer : "00:" + timer;
        // A cursor of 0 differs from any positive second, so the first numeric second in Update
        // always refreshes the label and plays the animation.
        suddenDeathCursor         = 0;

        // The animation is rewound and stopped so it stays still until Update plays it.
        SuddenDeathAnim.Rewind();
        SuddenDeathAnim.Stop();
    }

    /// <summary>
    /// Builds a localized duration by replacing "$" in each locale string, and seconds are omitted
    /// once hours are present. E.g. 3725 gives s=5, m=62, h=1, then m=2, so the hour text with "1"
    /// and the minute text with "02". 75 gives the single-minute text with "01" and the second text
    /// with "15". Negative input is clamped to 0 and yields "00" seconds.
    /// </summary>
    public static String SecondsToTimeString(Single time)
    {
        time = Mathf.Max(time,
                         0);

        Int32  s = Mathf.FloorToInt(time) % 60;
        Int32  m = Mathf.FloorToInt(time / 60f);
        Int32  h = Mathf.FloorToInt(m / 60f);

        m %= 60;

        String str = String.Empty;
        String aux = String.Empty;

        if (h > 0)
        {
            aux = LocalizationManager.Instance
                                     .GetLocaleString("time_hour_text");

            aux = aux.Replace("$",
                              h.ToString());

            str += aux + " ";

            if (m > 0)
            {
                aux = LocalizationManager.Instance
                                         .GetLocaleString("time_minute_text");

                aux = aux.Replace("$",
                                  m > 9 ? m.ToString() : "0" + m.ToString());

                str += aux + " ";
            }
        }
        else
        {
            if (m > 0)
            {
                aux = LocalizationManager.Instance
                                         .GetLocaleString("time_minute_single_text");

                aux = aux.Replace("$",
                                  m > 9 ? m.ToString() : "0" + m.ToString());

                str += aux + " ";
            }

            aux = LocalizationManager.Instance
                                     .GetLocaleString("time_second_text");

            aux = aux.Replace("$",
                              s > 9 ? s.ToString() : "0" + s.ToString());

            str += aux;
        }

        return str;
    }

    /// <summary>
    /// Matches the numeric phase in Update, when the countdown number rather than the description
    /// is showing.
    /// </summary>
    public Boolean IsSuddenDeathActiveAndVisible()
    {
        return suddenDeathTimer > 0 && suddenDeathTimer < 11;
    }


    /// <summary>
    /// The duration is in milliseconds: 3000 becomes 3.3 s, the extra 0.3 s holding "Ready"
    /// slightly longer. Setting IsInCountDown makes Update count toward EndCountdown.
    /// </summary>
    public void StartCountdown(Single duration)
    {
        countDownDuration = duration * 0.001f + 0.3f;
        countDownTimer    = 0;

        GameManager.Instance.IsInCountDown = true;

        isEndedCountDownAnimation = false;

        ContentGo.SetActive(false);
        ReadyStartGo.SetActive(true);
        StartGO.SetActive(false);


        GameAudioManager.Instance.PlaySound("ready", 0.6f);

        Ready.gameObject.SetActive(true);

        ReadyText.text = LocalizationManager.Instance
                                            .GetLocaleString("count_down_ready")
                                            .ToUpper();

        GameUtils.Reset(ReadyAnim);

        ReadyAnim.Play();
    }

    /// <summary>
    /// Switches from Ready to Start and clears IsInCountDown; Update then waits for StartAnim to
    /// finish before calling EndCountdownAnim.
    /// </summary>
    public void EndCountdown()
    {
        GameAudioManager.Instance.PlaySound("go", 0.6f);

        ContentGo.SetActive(true);
        Ready.gameObject.SetActive(false);
        StartGO.SetActive(true);

        StartText.text = LocalizationManager.Instance
                                            .GetLocaleString("count_down_start")
                                            .ToUpper();

        GameUtils.Reset(StartAnim);

        StartAnim.Play();

        GameManager.Instance.IsInCountDown = false;
    }

    /// <summary>
    /// Ready is left active but its parent ReadyStartGo is hidden, so it stays out of view until
    /// the next countdown.
    /// </summary>
    public void EndCountdownAnim()
    {
        isEndedCountDownAnimation = true;

        Ready.gameObject.SetActive(true);
        StartGO.SetActive(false);
        ReadyStartGo.SetActive(false);
        GameUtils.Reset(ReadyAnim);
        GameUtils.Reset(StartAnim);
    }
    
    /// <summary>
    /// Shows the club equipped for the terrain; the name key is the club config tag plus "_name".
    /// </summary>
    public void SetupClubInfo(TerrainType terrain)
    {
        ClubInfo.SetActive(true);
        ClubInfoUsingText.text = LocalizationManager.Instance.GetLocaleString("item_equipped");
        var equipped                                            = Manager<ClubsManager>.Instance.GetEquippedClubForTerrainType(terrain);

        ClubInfoNameText.text = LocalizationManager.Instance.GetLocaleString(equipped.Config.Tag + "_name");
        var image             = equipped.GetClubIconForUi();
        
        if (image != null)
        {
            ClubInfoIcon.sprite             = image;
            ClubInfoIcon.color              = Color.white;
        }
        else
        {
            // A missing icon is made fully transparent, which keeps the previous sprite hidden.
            ClubInfoIcon.color              = new Color(0,0,0,0);
        }
        // Sand and Grass get their own backgrounds; any other terrain uses the ice background.
        ClubInfoBg.sprite = terrain == TerrainType.Sand? ClubSandBgSprite : terrain == TerrainType.Grass? ClubGrassBgSprite : ClubIceBgSprite;
        TfLevelClubInfo.text = LocalizationManager.Instance.GetLocaleString("level_label") + " " + equipped.Level;

    }

    /// <summary>
    /// The panel is deactivated only when it is currently active.
    /// </summary>
    public void DisableClubInfo()
    {
        if (ClubInfo.activeSelf)
        {
            ClubInfo.SetActive(false);
        }
    }

    public void OnPlayerQuit(GolfPlayer player)
    {
        IngameRank.OnPlayerQuit(player);
    }

    public void OnPlayerHole()
    {
        IngameRank.UpdateLeaderboard();
    }

    public void DisableTapPrompt()
    {
        if (TapPromptGO.activeSelf)
        {
            TapPromptGO.SetActive(false);
        }
    }

    private void OnPlayerShot()
    {
        DisableClubInfo();
        
        GameManager.Instance.ThePlayer.Shot -= OnPlayerShot;
    }

    /// <summary>
    /// PlayerPrefs returns -1 when the per-player key is absent, which is the only case that shows
    /// the prompt; nothing in this class writes the key.
    /// </summary>
    Boolean ShouldShowTapPrompt()
    {
        Int32 showTapPrompt = PlayerPrefs.GetInt(PlayerData.Instance.CoreDetails.Id + TAP_PROMPT_PP, -1);

        return showTapPrompt == -1;
    }

    #endregion
}

[Serializable]

public class UITabButtonSelector
{
    public UIEnhancedButton      Button;
    public Text                  Textfield;
    public Image                SelectedImage;
    public Image                DisabledImage;


    public void Setup(String text, Boolean isActive = false)
    {
        Textfield.text = LocalizationManager.Instance.GetLocaleString(text);
    }

    /// <summary>
    /// The selected and disabled images are always in opposite states.
    /// </summary>
    public void SetSelected(Boolean isActive)
    {
        SelectedImage.gameObject.SetActive(isActive);
        DisabledImage.gameObject.SetActive(!isActive);
    }
}

[Serializable]
public class UILeaderboardInfoPrize
{
    public Text         Tfnum;
    public Text         TsPositions;
    public GameObject   HardCurrIcon;
    public GameObject   SoftCurrIcon;

    /// <summary>
    /// Exactly one of the two currency icons is shown, picked by isHardCurrency.
    /// </summary>
    public void Setup(String prize, String positions, Boolean isHardCurrency)
    {
        Tfnum.text       = prize;
        TsPositions.text = positions;
        HardCurrIcon.SetActive(isHardCurrency);
        SoftCurrIcon.SetActive(!isHardCurrency);
    }
}
