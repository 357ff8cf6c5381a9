/*
 * Reports to the server the tutorial step the player reached, optionally with the completed
 * states.
 */
using System.Collections.Generic;
using UnityEngine;
using PB = global::golf;

public class OnTutorialShown : BaseCallbackHandler
{
    public OnTutorialShown()
    {
    }

    public static void Send(int index, List<int> completedStates = null)
    {
        PB.tutorial_shown tutorial = new PB.tutorial_shown();
        tutorial.index = index;
        // A null list sends only the index; otherwise every state is appended to the message's
        // list in order.
        if (completedStates != null)
        {
            tutorial.completed_states.AddRange(completedStates);
        }
        PB.req req = new PB.req();
        req.type = PB.req.type_enum.TUTORIAL_SHOWN;
        req.tutorial_shown_data = tutorial;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }
}
