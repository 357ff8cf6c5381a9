using System.Collections.Generic;
using UnityEngine.UI;

// The Facebook rewards a session brought (PlayerData holds them back from the shown currencies): the first login's gems and
// the coins for friends who joined through an invite; collecting shows them in the currencies.
public class UIFacebookRewardPopup : UIPopup
{
    public Text TfTitle;
    public Text TfLoginPrize;
    public Text TfReferralPrize;
    public Button BtCollect;

    protected override void Awake()
    {
        base.Awake();
        BtCollect.onClick.AddListener(Signal_OnCollectRelease);
    }

    protected override void InvokeShowStart()
    {
        LocalizationManager localization = LocalizationManager.Instance;
        PlayerData player = PlayerData.Instance;
        TfTitle.text = localization.GetLocaleString("facebook_reward_title");
        TfLoginPrize.text = player.FacebookLoginPrize.IsAvailable
            ? localization.GetLocaleString("facebook_login_prize").Replace("$n", player.FacebookLoginPrize.Amount.ToString())
            : string.Empty;

        List<string> referrals = new List<string>();
        foreach (PlayerData.ReferralPrize.RewardInfo reward in player.FacebookReferralPrize.RewardInfos)
        {
            referrals.Add(localization.GetLocaleString("facebook_referral_prize").Replace("$n", reward.UserDetails.DisplayName).Replace("$c", reward.Amount.ToString()));
        }
        TfReferralPrize.text = string.Join("\n", referrals.ToArray());

        GolfAnalytics.Instance.OnFacebookRewardPopupShown();
        base.InvokeShowStart();
    }

    public override void OnBackButton()
    {
        Signal_OnCollectRelease();
    }

    public void Signal_OnCollectRelease()
    {
        PlayerData player = PlayerData.Instance;
        if (player.FacebookLoginPrize.IsAvailable)
        {
            player.CurrenciesData.AddHardCurrency(player.FacebookLoginPrize.Amount);
        }
        if (player.FacebookReferralPrize.IsAvailable)
        {
            player.CurrenciesData.AddSoftCurrency(player.FacebookReferralPrize.TotalReward);
        }
        player.FacebookLoginPrize = new PlayerData.LoginPrize();
        player.FacebookReferralPrize = new PlayerData.ReferralPrize();
        UIManager.Instance.Get<UIHeader>().UpdateCurrency();
        UIManager.Instance.Hide(this);
    }
}
