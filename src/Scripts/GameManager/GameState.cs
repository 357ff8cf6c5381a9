using System;

/// <summary>
/// Where the game is: logging in, in the menus, playing a match (by mode) or on the reward screen.
/// </summary>
public class GameState
{
    public enum GameStateTypes
    {
        Login,
        Menu,
        Playing,
        PlayingStandard,
        PlayingRush,
        PlayingLuckyShot,
        PlayingTutorial,
        Reward
    }

    public GameStateTypes CurrentGameStateType { get; private set; }

    /// <summary>Raised with the new state each time it changes.</summary>
    public event Action<GameStateTypes> StateChanged;

    public void ChangeState(GameStateTypes state)
    {
        CurrentGameStateType = state;
        if (StateChanged != null)
        {
            StateChanged(state);
        }
    }
}
