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
        classic,
        normal,
        luckyshot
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

    private void Awake()
    {
        Instance = this;
        State = new GameState();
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
}
