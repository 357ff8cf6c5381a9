using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's state (login, menus, a match by mode) and what the menus chose for the next match.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum GameplayTypes
    {
        rush,
        standard,
        // the older spellings of the standard mode (the challenge room's and the results line's)
        classic = standard,
        normal = standard,
        luckyshot = 4
    }

    public static GameManager Instance { get; private set; }

    public GameState State { get; private set; }

    public GameState.GameStateTypes CurrentGameState
    {
        get { return State.CurrentGameStateType; }
    }

    public GameplayTypes SelectedGameplayType { get; set; }

    public int CurrentSelectedTierId { get; set; }

    /// <summary>Out of a match: logging in, in the menus or on the reward screen.</summary>
    public bool IsOffgame
    {
        get { return !IsPlaying() && CurrentGameState != GameState.GameStateTypes.PlayingTutorial; }
    }

    public bool SessionStateArrived { get; set; }

    public bool UserInfoArrived { get; set; }

    public bool IsStartedPlaying { get; set; }

    public bool IsFriendMatch { get; set; }

    public bool IsInCountDown { get; set; }

    public bool SuddenDeathTimerEnded { get; set; }

    public bool IsInPauseMenu { get; set; }

    /// <summary>How long the Ready/Go countdown lasts at a match's start.</summary>
    public const int COUNTDOWN_DURATION_MS = 3000;

    private const float NEXT_HOLE_FADE_TIME = 0.5f;

    /// <summary>This client's player; the match's other players are the opponents (and the bots).</summary>
    public GolfPlayer ThePlayer { get; private set; }

    public IngameRankManager rankManager { get; private set; }

    public MatchResultsData LastMatchResults { get; private set; }

    /// <summary>The menus' 3D stage (boxes, the menu's camera).</summary>
    public Elements3D Elements3DRef;

    private readonly List<GolfPlayer> players = new List<GolfPlayer>();
    private float matchStartTime;

    private void Awake()
    {
        Instance = this;
        State = new GameState();
        ThePlayer = DatabaseHandler.GetPlayerInstance();
        ThePlayer.transform.SetParent(transform, false);
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>In a match of any mode but the tutorial.</summary>
    public bool IsPlaying()
    {
        switch (CurrentGameState)
        {
            case GameState.GameStateTypes.Playing:
            case GameState.GameStateTypes.PlayingStandard:
            case GameState.GameStateTypes.PlayingRush:
            case GameState.GameStateTypes.PlayingLuckyShot:
                return true;
            default:
                return false;
        }
    }

    #region Match

    // Each opponent takes the last move the server relayed for it (OnMove keeps them by player)
    private void Update()
    {
        foreach (GolfPlayer player in players)
        {
            OnMove.EvaluatePacket(player.ID, Time.time);
        }
    }

    public GolfPlayer GetPlayerById(uint id)
    {
        if (ThePlayer.ID == id)
        {
            return ThePlayer;
        }
        return players.Find(p => p.ID == id);
    }

    /// <summary>The match's other players.</summary>
    public List<GolfPlayer> GetPlayers()
    {
        return new List<GolfPlayer>(players);
    }

    public void AddPlayer(uint id, int startPosition, string displayName, string userId)
    {
        GolfPlayer player = DatabaseHandler.GetPlayerInstance();
        player.transform.SetParent(transform, false);
        player.InitializeOpponentData(id, displayName, true, userId);
        player.SetStartPosition(startPosition);
        players.Add(player);
    }

    /// <summary>A player who left the match: out of the ranking and off the course.</summary>
    public void DestroyPlayer(uint id)
    {
        GolfPlayer player = players.Find(p => p.ID == id);
        if (player == null)
        {
            return;
        }

        players.Remove(player);
        if (rankManager != null)
        {
            rankManager.RemovePlayer(player);
        }
        UIManager.Instance.Get<UIIngame>().OnPlayerQuit(player);
        player.OnQuit();
        Destroy(player.gameObject);
    }

    public void ClearPlayers()
    {
        foreach (GolfPlayer player in players)
        {
            Destroy(player.gameObject);
        }
        players.Clear();
    }

    public void InitializeRankManager()
    {
        rankManager = new IngameRankManager();
        rankManager.Initialize();
    }

    /// <summary>The time the others have to finish a hole once one has: the server gives it in milliseconds.</summary>
    public void InitializeSuddenDeath(int suddenDeathTimeMs)
    {
        UIManager.Instance.Get<UIIngame>().InitializeSuddenDeathTimer(suddenDeathTimeMs / 1000);
    }

    public void StartSuddenDeathTimer()
    {
        UIManager.Instance.Get<UIIngame>().StartSuddenDeath();
    }

    public void ResetSuddenDeathTimer()
    {
        SuddenDeathTimerEnded = false;
        UIManager.Instance.Get<UIIngame>().ResetSuddenDeathTimer();
    }

    /// <summary>Scores and ranks changed (classic): the in-game leaderboard shows them.</summary>
    public void PlayerScored()
    {
        UIManager.Instance.Get<UIIngame>().OnPlayerHole();
    }

    /// <summary>Milliseconds since the countdown's end (0 before).</summary>
    public float GetMatchTime()
    {
        return Mathf.Max(0f, Time.time - matchStartTime) * 1000f;
    }

    /// <summary>The intro at a match's start: the camera stays on the ball until the countdown ends.</summary>
    public bool IsStartCameraAnimationActive()
    {
        return IsInCountDown && IsPlaying();
    }

    /// <summary>Every player's field is ready: the match starts with the countdown on the first hole.</summary>
    public void StartGame()
    {
        State.ChangeState(SelectedGameplayType == GameplayTypes.rush ? GameState.GameStateTypes.PlayingRush : GameState.GameStateTypes.PlayingStandard);
        LastMatchResults = null;
        SuddenDeathTimerEnded = false;
        matchStartTime = Time.time + COUNTDOWN_DURATION_MS * 0.001f;

        MovePlayersToStartPositionInCurrentHole();

        UIManager ui = UIManager.Instance;
        ui.HideAll<UIPage>();
        ui.Hide<UIFooter>();
        ui.Show<UIIngame>().StartCountdown(COUNTDOWN_DURATION_MS);

        CameraPlanesManager.Instance.OnGameStarted();
        GolfAnalytics.Instance.OnNextHoleAssigned();
    }

    /// <summary>The lucky shot's hole is loaded: its one shot starts at once, alone, with no countdown.</summary>
    public void StartGameGoldenShot()
    {
        State.ChangeState(GameState.GameStateTypes.PlayingLuckyShot);
        LastMatchResults = null;
        IsInCountDown = false;
        matchStartTime = Time.time;

        UIManager.Instance.HideAll<UIPage>();
        UIManager.Instance.Hide<UIFooter>();
        Elements3DRef.OnPlayingEnter();
        CameraPlanesManager.Instance.OnGameStarted();
    }

    /// <summary>The players on the current hole go to their tees.</summary>
    public void MovePlayersToStartPositionInCurrentHole()
    {
        ThePlayer.MoveToSpawnPoint();
        foreach (GolfPlayer player in players)
        {
            if (player.CurrentHole == StageManager.Instance.CurrentHole)
            {
                player.MoveToSpawnPoint();
            }
        }
    }

    /// <summary>The player's next hole, under a fade; past the last hole the match ends with the results.</summary>
    public void GoToNextHole()
    {
        StartCoroutine(NextHoleRoutine());
    }

    private IEnumerator NextHoleRoutine()
    {
        UIManager.Instance.Fader.FadeIn(NEXT_HOLE_FADE_TIME, Color.black);
        yield return new WaitForSeconds(NEXT_HOLE_FADE_TIME);

        if (ThePlayer.HoleCounter >= StageManager.Instance.CurrentHolesCount)
        {
            EndMatch();
        }
        else
        {
            StageManager.Instance.AssignCurrentHole(ThePlayer.HoleCounter);
            MovePlayersToStartPositionInCurrentHole();
            GolfAnalytics.Instance.OnNextHoleAssigned();
        }

        UIManager.Instance.Fader.FadeOut(NEXT_HOLE_FADE_TIME);
    }

    private void EndMatch()
    {
        LastMatchResults = BuildMatchResults();
        IsStartedPlaying = false;
        ThePlayer.OnGameEnded();
        State.ChangeState(GameState.GameStateTypes.Reward);

        CameraPlanesManager.Instance.OnGameEnded();
        UIManager.Instance.Hide<UIIngame>();
        UIManager.Instance.Show<UIRewardPage>();
        GolfAnalytics.Instance.OnGameEnded();
        GolfAdjust.Instance.OnMatchPlayed();
    }

    /// <summary>The players by rank; in a rush, a player still on the course has no time yet.</summary>
    private MatchResultsData BuildMatchResults()
    {
        MatchResultsData results = new MatchResultsData();
        results.GamePlayType = SelectedGameplayType;
        results.PlayerRank = ThePlayer.CurrentRank;

        List<GolfPlayer> all = GetPlayers();
        all.Add(ThePlayer);
        all.Sort((a, b) => a.CurrentRank.CompareTo(b.CurrentRank));
        foreach (GolfPlayer player in all)
        {
            bool finished = player.HoleCounter >= StageManager.Instance.CurrentHolesCount;
            PlayerInRankData line = new PlayerInRankData();
            line.Player = player;
            line.PlayerLongUserId = player.longUserId;
            line.rank = player.CurrentRank;
            line.score = player.TotalScore;
            line.time = finished || SelectedGameplayType != GameplayTypes.rush ? Mathf.RoundToInt(player.HoleInTime) : 0;
            results.Ranks.Add(line);
        }
        return results;
    }

    /// <summary>Leaves the queue or the match: no players, no holes, back to the menus.</summary>
    public void LeaveMatch()
    {
        StopAllCoroutines();
        IsStartedPlaying = false;
        IsInCountDown = false;
        SuddenDeathTimerEnded = false;
        ClearPlayers();
        rankManager = null;
        StageManager.Instance.UnloadHolesRef();
        State.ChangeState(GameState.GameStateTypes.Menu);
    }

    /// <summary>Quits the match (the server is told, unless it isn't a server's match) and goes back to the main menu if asked.</summary>
    public void QuitGame(bool goToMenu = true, bool sendToServer = true)
    {
        if (sendToServer && IsPlaying())
        {
            OnQuitGame.Send();
            GolfAnalytics.Instance.OnGameAborted();
        }

        ThePlayer.OnQuit();
        UIManager.Instance.Hide<UIPausePopup>();
        UIManager.Instance.Hide<UIIngame>();
        UIManager.Instance.Hide<UIRewardPage>();
        CameraPlanesManager.Instance.OnGameEnded();
        LeaveMatch();

        if (goToMenu)
        {
            UIManager.Instance.HideAll<UIPage>();
            UIManager.Instance.Show<UIMain>();
        }
    }

    /// <summary>Quits at once (as from the results when a friend's room starts its next match).</summary>
    public void QuitGameInstantly(bool goToMenu)
    {
        QuitGame(goToMenu);
    }

    /// <summary>The app goes to the background and back during a match: the others are told.</summary>
    private void OnApplicationPause(bool paused)
    {
        if (IsPlaying())
        {
            OnMinimizeGame.Send(paused);
        }
    }

    #endregion
}
