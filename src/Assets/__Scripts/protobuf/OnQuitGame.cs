/*
 * Tells the server the local player is quitting, and reacts to incoming quit notices by removing
 * the quitting player from the game.
 */
using UnityEngine;
using PB = global::golf;

public class OnQuitGame : BaseCallbackHandler
{
    public OnQuitGame()
    {
        RegisterEvent(PB.req.type_enum.QUIT_GAME, Receive);
    }

    public static void Send()
    {
        PB.req req = new PB.req();
        req.type = PB.req.type_enum.QUIT_GAME;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        PB.quit_game data = e.response.quit_game_data;
        // The quitting player's id is read from the match_id field.
        uint playerId = data.match_id;

        // A quit notice about the local player is ignored, so only other players get destroyed.
        if (playerId == GameManager.Instance.ThePlayer.ID)
        {
            return;
        }

        // Unknown ids return early rather than asking GameManager to destroy a player it does not
        // hold.
        GolfPlayer player = GameManager.Instance.GetPlayerById(playerId);
        if (player == null)
        {
            return;
        }

        GameManager.Instance.DestroyPlayer(playerId);
    }
}
