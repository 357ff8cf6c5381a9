using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Free items: the free coins (collected when their timer is over), the free box, and the progressive
/// rewards for watching video ads.
/// </summary>
public class UIFreeCoinsPopup : UIPopup
{
    [SerializeField]
    private Text tfCoinsAmount;

    [SerializeField]
    private Text tfCoinsTimer;

    [SerializeField]
    private Button btCollectCoins;

    [SerializeField]
    private Text tfChestTimer;

    [SerializeField]
    private Button btCollectChest;

    [SerializeField]
    private Button btClose;

    [SerializeField]
    private List<ProgressiveRewardAdContent> progressives;

    public bool IsCollectingReward { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        btCollectCoins.onClick.AddListener(Signal_OnCollectCoinsRelease);
        btCollectChest.onClick.AddListener(Signal_OnCollectChestRelease);
        btClose.onClick.AddListener(Signal_OnCloseRelease);
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        IsCollectingReward = false;
        SetupProgressives();
        GolfAnalytics.Instance.OnFreeItemsPopupEnter();
        UpdateInterface();
    }

    protected override void InvokeHideEnd()
    {
        GolfAnalytics.Instance.OnFreeItemsPopupExit();
        base.InvokeHideEnd();
    }

    protected override void Update()
    {
        base.Update();
        UpdateInterface();
    }

    public List<ProgressiveRewardAdContent> GetAllProgressives()
    {
        return progressives;
    }

    public void Signal_OnCollectCoinsRelease()
    {
        FreeCoinsDataHandler freeCoins = FreeCoinsDataHandler.Instance;
        if (!freeCoins.IsFreeCoinsBonusReady())
        {
            return;
        }
        GolfAnalytics.Instance.OnFreeCoinsCollected(freeCoins.FreeCoinsBonusAmount());
        UIManager.Instance.Hide<UIFreeCoinsPopup>();
        OnGetFreeCoins.Send(golf.collect_free_bonus_request.game_type_enum.coins);
    }

    public void Signal_OnCollectChestRelease()
    {
        if (!FreeCoinsDataHandler.Instance.IsFreeChestBonusReady())
        {
            return;
        }
        UIManager.Instance.Hide<UIFreeCoinsPopup>();
        Manager<BoxesManager>.Get().OpenBox(BoxCategory.free);
    }

    public void Signal_OnCloseRelease()
    {
        if (!IsCollectingReward)
        {
            UIManager.Instance.Hide<UIFreeCoinsPopup>();
        }
    }

    /// <summary>The progressive reward is earned by watching a video ad; with no ad to show, nothing is collected.</summary>
    public void CollectProgressiveReward()
    {
        if (IsCollectingReward)
        {
            return;
        }
        if (!GolfVideoAds.Instance.VideoAdsAreEnabled)
        {
            UIManager.Instance.Show<UITargetAdsNegativePopup>();
            OnAdCannotBeTriggeredPopupShown();
            return;
        }
        // The ad plays; its reward comes back from the server and ends with OnProgressiveRewardCollectAnimationEnded.
        IsCollectingReward = GolfGDPR.Instance.RequestVideoAd();
    }

    public void OnProgressiveRewardCollectAnimationEnded()
    {
        IsCollectingReward = false;
    }

    /// <summary>No ad could be shown: nothing is collected.</summary>
    public void OnAdCannotBeTriggeredPopupShown()
    {
        IsCollectingReward = false;
    }

    // The video-ad ladder's prizes (general config videoAdsProgressivePrizeIds/Amounts): the next one to watch for is the idle one
    private void SetupProgressives()
    {
        GeneralConfigHandler config = ConfigurationManager.Instance.GeneralConfigs;
        int[] ids = config.GetIntArray("videoAdsProgressivePrizeIds");
        int[] amounts = config.GetIntArray("videoAdsProgressivePrizeAmounts");
        for (int i = 0; i < progressives.Count; i++)
        {
            progressives[i].gameObject.SetActive(i < ids.Length && i < amounts.Length);
            if (!progressives[i].gameObject.activeSelf)
            {
                continue;
            }
            int occurrence = 0;
            for (int j = 0; j < i; j++)
            {
                occurrence += ids[j] == ids[i] ? 1 : 0;
            }
            progressives[i].Setup(GolfVideoAds.Instance.ProgressiveVideoAdsProgress + 1, i, new golf.item_won { items_id = ids[i], quantity = amounts[i] }, occurrence);
        }
    }

    private void UpdateInterface()
    {
        FreeCoinsDataHandler freeCoins = FreeCoinsDataHandler.Instance;
        bool coinsReady = freeCoins.IsFreeCoinsBonusReady();
        tfCoinsAmount.text = freeCoins.FreeCoinsBonusAmount().FormatGroupSeparator();
        tfCoinsTimer.text = coinsReady ? string.Empty : UIUtils.SecondsToTimeString(freeCoins.TimeToNextFreeCoinsBonus(), string.Empty);
        btCollectCoins.interactable = coinsReady;

        bool chestReady = freeCoins.IsFreeChestBonusReady();
        btCollectChest.gameObject.SetActive(freeCoins.IsFreeChestActive);
        tfChestTimer.text = chestReady ? string.Empty : UIUtils.SecondsToTimeString(freeCoins.TimeToNextFreeChestBonus(), string.Empty);
        btCollectChest.interactable = chestReady;
    }
}
