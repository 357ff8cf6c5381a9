using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class IngameRankManager
{
    public List<int> Rank;
    List<GolfPlayer> PlayersList = new List<GolfPlayer>();
    public Dictionary<int, int> PlayerRankById;

    /// <summary>
    /// The list holds the other players with the local player appended last.
    /// </summary>
    public void Initialize()
    {
        PlayersList.Clear();
        PlayersList.AddRange(GameManager.Instance.GetPlayers());
        PlayersList.Add(GameManager.Instance.ThePlayer);
    }

    public void RemovePlayer(GolfPlayer golfPlayerRef)
    {
        if (PlayersList != null && PlayersList.Contains(golfPlayerRef))
            PlayersList.Remove(golfPlayerRef);
    }

    public void UpdateUsersRank()
    {
        // Rush mode ranks by most holes, then nearest to the goal, then lowest HoleInTime.
        if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush)
        {
            PlayersList =
            PlayersList
            .OrderByDescending(x => (x.HoleCounter))
            .ThenBy(x => (x.DistanceFromGoal))
            .ThenBy(x => (x.HoleInTime))
            .ToList();
        }
        else
        {
            for (int i = 0; i < PlayersList.Count; i++)
            {
                // If any player has the flag set, the whole update is skipped and ranks are
                // unchanged.
                if (PlayersList[i].shouldntUpdateRank)
                {
                    return;
                }
            }

            // A TotalScore of 0 sorts as 100, so players with no score follow those with low
            // scores.
            PlayersList =
     PlayersList
     .OrderByDescending(x => (x.LastHoleCompleted))         //Per mettere sopra i player che hanno terminato tutti gli holes
     .ThenBy(x => (x.TotalScore == 0 ? 100 : x.TotalScore)) //Ordine crescente degli score
     .ThenBy(x => (x.HoleInTime))               //Se ce ne sono due con lo stesso score -> passa quello con i punti più bassi di tempo
     .ToList();
        }


        // Ranks are 1-based positions in the sorted list.
        for (int i = 0; i < PlayersList.Count; i++)
        {
            GolfPlayer player = PlayersList[i];
            player.SetRank(i + 1);
        }
    }

}
