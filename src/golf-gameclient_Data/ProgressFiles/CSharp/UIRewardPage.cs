using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The match's results: the players by rank with their score (classic) or time (rush), and the tier's prize
/// and XP for the player's rank, which the server credits and the player's level takes in; continue goes back to the main menu.
/// </summary>
public class UIRewardPage : UIPage
{
    public Text RanksText;
    public Text PrizeText;
    public UIRewardInfo RewardInfo;
    public UIPrizeItem PrizeItem;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        MatchResultsData results = GameManager.Instance.LastMatchResults;
        List<string> lines = new List<string>();
        foreach (PlayerInRankData line in results.Ranks)
        {
            string value;
            if (results.GamePlayType == GameManager.GameplayTypes.rush)
            {
                value = line.time > 0 ? UIUtils.SecondsToTimeStringOnlySeconds(line.time) : "-";
            }
            else
            {
                value = line.score.ToString();
            }
            lines.Add(line.rank + ". " + line.Player.PlayerDisplayName + "  " + value);
        }
        RanksText.text = string.Join("\n", lines.ToArray());

        // the player's own line
        PlayerInRankData mine = results.Ranks.Find(r => r.Player == GameManager.Instance.ThePlayer);
        if (mine != null)
        {
            RewardInfo.Setup(mine.rank, mine.Player.PlayerDisplayName, mine, null, true);
        }

        int coins = 0;
        int xp = 0;
        TierConfig tier = ConfigurationManager.Instance.TiersConfigs.GetTierConfig(GameManager.Instance.CurrentSelectedTierId);
        int index = results.PlayerRank - 1;
        if (tier != null && index >= 0)
        {
            coins = index < tier.Prizes.Length ? tier.Prizes[index] : 0;
            xp = index < tier.RewardXpWin.Length ? tier.RewardXpWin[index] : 0;
        }
        PrizeItem.gameObject.SetActive(coins > 0);
        if (coins > 0)
        {
            PrizeItem.Setup(new golf.user_info_update { type = golf.user_info_update.type_enum.soft_currency, delta_amount = coins });
        }
        PrizeText.text = LocalizationManager.Instance.GetLocaleString("tier_prize") + " " + coins + "  " + LocalizationManager.Instance.GetLocaleString("tier_xp") + " " + xp;

        // the XP goes to the player's level as the server counts it
        GameActivityUserDetails activity = PlayerData.Instance.ActivityDetails;
        XpProgressionConfig progress;
        if (ConfigurationManager.Instance.XpProgressionConfigs.progressDictionary.TryGetValue(activity.Level, out progress))
        {
            PlayerData.Instance.UpdateXp(activity.Xp + xp >= progress.XpNeededForNextLevel, xp);
        }

        OnGetUserInfo.SendPlayerInfoRequest();
    }

    public override void OnBackButton()
    {
        Signal_OnContinueRelease();
    }

    public void Signal_OnContinueRelease()
    {
        // a won match may ask a guest to connect Facebook, at the configured levels
        if (GameManager.Instance.LastMatchResults.PlayerRank == 1)
        {
            FacebookInviteLogin.Instance.OnMatchWon(PlayerData.Instance.ActivityDetails.Level);
        }
        GameManager.Instance.QuitGame(true, false);
    }
}
