/*
 * Tracks whether the in-game connection timeout is enabled and tells the server when it is
 * switched on or off. The local flag changes even when the message cannot be sent.
 */
using UnityEngine;
using PB = global::golf;

public class OnTimeOutState : BaseCallbackHandler
{
    public static bool ConnectionTimeoutIsEnabled
    {
        get
        {
            return connectionTimeoutIsEnabled;
        }
    }

    /// <summary>
    /// Starts enabled and stays so until DisableConnectionTimeout runs.
    /// </summary>
    static bool connectionTimeoutIsEnabled = true;

    public OnTimeOutState()
    {
        
    }

    public static void EnableConnectionTimeout()
    {
        connectionTimeoutIsEnabled = true;
        Send(new PB.game_timeout_state { timer_state = PB.game_timeout_state.time_enum.TIMER_ON, game_state = PB.game_timeout_state.game_state_enum.INGAME_STATE });
    }

    public static void DisableConnectionTimeout()
    {
        connectionTimeoutIsEnabled = false;
        Send(new PB.game_timeout_state { timer_state = PB.game_timeout_state.time_enum.TIMER_OFF, game_state = PB.game_timeout_state.game_state_enum.OUTGAME_STATE });
    }

    static void Send(PB.game_timeout_state state)
    {
        // Nothing is sent before the session has started, so early toggles only change the local
        // flag.
        if (LoginManager.Instance.GetState() != LoginManager.State.SessionStarted) return;
        PB.req req = new PB.req()
        {
            type = PB.req.type_enum.GAME_TIMEOUT_STATE,
            game_timeout_data = state
        };
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }
}
