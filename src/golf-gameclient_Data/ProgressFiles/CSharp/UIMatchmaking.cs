using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Looking for a match on the chosen tier: asks the server for one, shows the players it finds (the match then
/// loads its holes and starts), and leaves the queue on cancel.
/// </summary>
public class UIMatchmaking : UIPage
{
    public GameObject SearchingGO;
    public Text PlayersText;

    private bool playersFound;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        playersFound = false;
        SearchingGO.SetActive(true);
        PlayersText.text = string.Empty;

        GolfAnalytics.Instance.OnMatchMakingStart();
        OnRequestMatch.Send(string.Empty, GameManager.Instance.CurrentSelectedTierId);
    }

    public void OnPlayersReceived(List<golf.golf_player> players)
    {
        playersFound = true;
        SearchingGO.SetActive(false);
        GolfAnalytics.Instance.OnMatchMakingEnd();

        List<string> names = new List<string>();
        foreach (golf.golf_player player in players)
        {
            names.Add(CoreUserDetails.BuildDisplayName(player.display_name));
        }
        PlayersText.text = string.Join("\n", names.ToArray());
    }

    public override void OnBackButton()
    {
        Signal_OnCancelRelease();
    }

    /// <summary>Leaves the queue; once the players are found the match can't be left from here.</summary>
    public void Signal_OnCancelRelease()
    {
        if (playersFound)
        {
            return;
        }

        GolfAnalytics.Instance.OnMatchMakingQuit();
        GolfAnalytics.Instance.OnMatchMakingEnd();
        OnLeaveGameQueue.Send();
        GameManager.Instance.LeaveMatch();
        UIManager.Instance.Hide(this);
        UIManager.Instance.Show<UIMain>();
    }
}
