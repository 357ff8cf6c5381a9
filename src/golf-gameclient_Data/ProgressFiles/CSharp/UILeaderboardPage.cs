using golf;
using UnityEngine;
using UnityEngine.UI;

// The world leaderboard the server sent (place, name, total winnings), each place with the prize of its bracket
// (the "world" row of leaderboardsPrizesBonus); a place's profile button shows that player's profile.
public class UILeaderboardPage : UIPage
{
    private const int PrizeSteps = 4;

    public Text TfTitle;
    public GameObject ListRoot;

    protected override void InvokeShowStart()
    {
        TfTitle.text = LocalizationManager.Instance.GetLocaleString("menu_leaderboard");
        UIManager.Instance.Show<UIFooter>().SelectButton(FooterButtonIds.Leaderboard);
        LeaderboardsManager leaderboards = Manager<LeaderboardsManager>.Instance;
        leaderboards.LeaderboardReceived += Fill;
        Fill(leaderboards.CurrentLeaderboard);
        OnLeaderboard.Send();
        base.InvokeShowStart();
    }

    protected override void InvokeHideEnd()
    {
        Manager<LeaderboardsManager>.Instance.LeaderboardReceived -= Fill;
        base.InvokeHideEnd();
    }

    private void Fill(leaderboard board)
    {
        UIUtils.ClearChildren(ListRoot.transform);
        if (board == null)
        {
            return;
        }

        foreach (leaderboard_entry entry in board.entries)
        {
            GameObject row = UIUtils.AddRow(ListRoot.transform, "Place_" + entry.position, "#" + entry.position + " " + entry.display_name + " " + StringUtils.FormatGroupSeparator(entry.score) + Prize(entry.position));
            string userId = entry.user_id;
            UIUtils.AddButton(row.transform, "BtProfile_" + userId, LocalizationManager.Instance.GetLocaleString("profile_title"), () => ShowProfile(userId));
        }
    }

    // the prize of the bracket the place falls in, if any
    private static string Prize(int position)
    {
        LeaderboardsConfigurationHandler prizes = ConfigurationManager.Instance.LeaderboardsConfigs;
        for (int step = 1; step <= PrizeSteps; step++)
        {
            if (position >= prizes.GetLeaderboardWorldPrizePlacementMin(step) && position <= prizes.GetLeaderboardWorldPrizePlacementMax(step))
            {
                bool hard = prizes.GetLeaderboardWorldPrizeType(step) == CostData.CurrencyTypes.HardCurrency;
                return " - " + LocalizationManager.Instance.GetLocaleString("tier_prize") + ": " + prizes.GetLeaderboardWorldPrizeAmount(step) + " "
                    + LocalizationManager.Instance.GetLocaleString(hard ? "currency_gems" : "currency_coins");
            }
        }
        return string.Empty;
    }

    private static void ShowProfile(string userId)
    {
        if (userId == PlayerData.Instance.Id)
        {
            UIManager.Instance.Show<UIUserProfilePage>();
            return;
        }
        OnGetUserInfo.SendUserInfoRequest(userId, userData => UIManager.Instance.Show<UIUserProfilePopup>().Fill(userData));
    }
}
