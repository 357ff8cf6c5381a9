/*
 * Builds and maintains the in-game leaderboard. InitializeLeaderboard destroys the old rows and
 * creates one UIIngameRankItem per player: the opponents from GameManager first, then the local
 * player. Each row goes into the slot with the same index and is stored by player ID.
 * UpdateLeaderboard re-sorts the players and moves each row into the slot for its new rank.
 * OnPlayerQuit parks the quitting player's row last and re-sorts the rest. The button toggles the
 * panel and dismisses the tap prompt the first time it is pressed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class UIIngameRank : MonoBehaviour {

    public GameObject LeaderboardButton;
    public GameObject LeaderboardContainer;
    public GameObject RankItemPrefab;
    public GameObject TapObject;

    /// <summary>
    /// There must be at least as many slots as players, or indexing a slot throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public List<Transform> LeaderboardContainers = new List<Transform>();
    /// <summary>
    /// Rows are keyed by player ID, so a repeated ID makes Add throw.
    /// </summary>
    public Dictionary<uint, UIIngameRankItem> RankItems = new Dictionary<uint, UIIngameRankItem>();

    public Image arrowImage;

    private bool promptOn = true;
    private bool isLeaderboardOpen;
    private bool isInitialized;

    public bool IsLeaderboardOpen
    {
        get
        {
            return isLeaderboardOpen;
        }
    }

    List<GolfPlayer> players = new List<GolfPlayer>();

    public void Signal_OnLeaderBoardButtonClick()
    {
        UpdateShowTapPrompt();

        isLeaderboardOpen = !isLeaderboardOpen;

        TapObject.SetActive(!isLeaderboardOpen);
        LeaderboardContainer.SetActive(isLeaderboardOpen);
        // The arrow is mirrored horizontally: x is 1 when the panel is open and -1 when closed,
        // while y stays -1.
        arrowImage.transform.localScale = new Vector3(isLeaderboardOpen ? 1 : -1, -1, 1);
    }

    public void InitializeLeaderboard()
    {
        LeaderboardContainer.SetActive(false);
        isLeaderboardOpen = false;
        TapObject.SetActive(!isLeaderboardOpen);

        for (int i = 0; i < LeaderboardContainers.Count; i++)
        {
            LeaderboardContainers[i].gameObject.SetActive(false);
        }

        // Rows from a previous initialization are destroyed first, so calling this again doesn't
        // leave stale rows behind.
        foreach (var item in RankItems.Values)
        {
            Destroy(item.gameObject);
        }
        RankItems.Clear();
        players.Clear();

        // Setup rank items
        players.AddRange(GameManager.Instance.GetPlayers());
        // The local player is appended last, so it occupies the final slot until the first update.
        players.Add(GameManager.Instance.ThePlayer);

        for (int i = 0; i < players.Count; i++)
        {
            GameObject go = Instantiate(RankItemPrefab, LeaderboardContainers[i], false);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            LeaderboardContainers[i].gameObject.SetActive(true);

            UIIngameRankItem item = go.GetComponent<UIIngameRankItem>();
            if (players[i].IsPlayer())
            {
                // For the local player, the display name is used whenever the nickname is null or
                // empty.
                if(string.IsNullOrEmpty(players[i].Nickname))
                {
                    item.Setup(players[i].PlayerDisplayName, true);
                }
                else
                {
                    item.Setup(players[i].Nickname, true);
                }
            }
            else
            {
                item.Setup(players[i].Nickname, false);
            }
            item.UpdatePosition(players[i].TotalScore, players[i].GetCurrentRank(), false);

            RankItems.Add(players[i].ID, item);
        }

        isInitialized = true;
    }

    public void UpdateLeaderboard()
    {
        // Players who completed the last hole come first, then lower TotalScore, with 0 treated as
        // 100, then lower HoleInTime. For two players on the same hole with scores 0 and 72, the
        // 72 ranks first.
        players = players.OrderByDescending(c => c.LastHoleCompleted).ThenBy(c => c.TotalScore == 0 ? 100 : c.TotalScore).ThenBy(c => c.HoleInTime).ToList();

        for (int i = 0; i < players.Count; i++)
        {
            // This throws KeyNotFoundException for any player who wasn't present at
            // initialization.
            UIIngameRankItem item = RankItems[players[i].ID];
            item.UpdatePosition(players[i].TotalScore, i + 1, players[i].LastHoleCompleted);
            item.GetComponent<RectTransform>().SetParent(LeaderboardContainers[i], false);
        }
    }

    public void OnPlayerQuit(GolfPlayer player)
    {
        UIIngameRankItem rankItem = RankItems[player.ID];
        // The quitting row is moved into the last occupied slot before removal; the re-sort then
        // fills slots 0 to n-2 with the remaining players, so this row stays at the bottom.
        rankItem.GetComponent<RectTransform>().SetParent(LeaderboardContainers[players.Count - 1], false);

        players.Remove(player);

        rankItem.SetAsQuitted();

        UpdateLeaderboard();
    }

    private void UpdateShowTapPrompt()
    {
        if (promptOn)
        {
            // The key is the user id joined with the prompt constant; promptOn keeps this write to
            // once per component.
            PlayerPrefs.SetInt(PlayerData.Instance.CoreDetails.Id + UIIngame.TAP_PROMPT_PP, 1);
            UIManager.Instance.Get<UIIngame>().DisableTapPrompt();
            promptOn = false;
        }
    }
}
