// Stand-in for the in-game page prefab's editor wiring: the live rank's places and its item prefab, built in code.
using UnityEngine;

/// <summary>
/// Wires the in-game page's live rank as its prefab did: one place for each of the match's players (four at most)
/// in the leaderboard, and the rank item prefab (kept out of the screen).
/// </summary>
public static class UIIngamePlaceholder
{
    private const int Places = 4;

    public static void Build(UIIngame page)
    {
        UIIngameRank rank = page.IngameRank;
        for (int i = 0; i < Places; i++)
        {
            rank.LeaderboardContainers.Add(UIPrefabsPlaceholder.Part(rank.LeaderboardContainer.transform, "Place" + (i + 1)).transform);
        }

        rank.RankItemPrefab.transform.SetParent(UIPrefabsPlaceholder.PrefabsHolder(page.transform), false);
        rank.RankItemPrefab.AddComponent<UIIngameRankItem>();
    }
}
