using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lucky shot's screen before each shot: the prize of the hole and of each ring from the inner one out (those
/// already won ticked), the golden shots owned and the wait for the next free shot. Play takes the shot, free or with
/// a golden shot; with neither the player can buy a golden shot. Exit goes back to the menu.
/// </summary>
public class UILuckyShotInGamePage : UIPage
{
    private const int PrizesCount = 4;

    [SerializeField]
    private List<UIPrizeLuckyShot> prizes;

    [SerializeField]
    private Text tfGoldenShots;

    [SerializeField]
    private Text tfNextFreeShot;

    [SerializeField]
    private Button btPlay;

    [SerializeField]
    private Button btBuyGoldenShot;

    [SerializeField]
    private Button btExit;

    private bool isPurchasing;
    private int pendingPrizeId;
    private List<int> pendingAlreadyWon;

    protected override void Awake()
    {
        base.Awake();
        for (int i = prizes.Count; i < PrizesCount; i++)
        {
            prizes.Add(UIPrizeLuckyShotPlaceholder.Build(transform, "Prize" + i));
        }
        btPlay.onClick.AddListener(OnPlay);
        btBuyGoldenShot.onClick.AddListener(OnBuyGoldenShot);
        btExit.onClick.AddListener(OnExit);
    }

    /// <summary>The prizes of that set: the hole's first, then the rings'; alreadyWon holds 1 for each one won. Set up while the page is shown.</summary>
    public void SetupPrizes(int prizeId, List<int> alreadyWon)
    {
        pendingPrizeId = prizeId;
        pendingAlreadyWon = alreadyWon;
        if (gameObject.activeInHierarchy)
        {
            ApplyPrizes();
        }
    }

    private void ApplyPrizes()
    {
        if (pendingAlreadyWon == null)
        {
            return;
        }
        int prizeId = pendingPrizeId;
        List<int> alreadyWon = pendingAlreadyWon;
        pendingAlreadyWon = null;
        LuckyShotConfigHandler.LuckyShotPrizeConfig config = ConfigurationManager.Instance.LuckyShotConfigs.GetGoldenShotPrizesConfig(prizeId);
        for (int i = 0; i < prizes.Count && i < config.PrizesList.Count; i++)
        {
            KeyValuePair<string, int> prize = config.PrizesList[i];
            BoxCategory box;
            if (Enum.TryParse(prize.Key, out box))
            {
                prizes[i].SetChest(box, i);
            }
            else
            {
                prizes[i].SetCurrency(prize.Value, prize.Key != "cash", config.IconIDs[i], i);
            }

            if (i < alreadyWon.Count && alreadyWon[i] == 1)
            {
                prizes[i].SetAchieved();
            }
        }
    }

    /// <summary>Ticks the prize just won (0 the hole's, then the rings'); -1 is none.</summary>
    public void SetPrizeAchieved(int areaIndex)
    {
        if (areaIndex >= 0 && areaIndex < prizes.Count)
        {
            prizes[areaIndex].SetAchieved();
        }
    }

    public void OnPurchaseFail()
    {
        isPurchasing = false;
        Refresh();
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        ApplyPrizes();
        Refresh();
    }

    protected override void Update()
    {
        base.Update();
        Refresh();
    }

    private void Refresh()
    {
        bool free = LuckyShotManager.Instance.IsFreeShotAvailable;
        int goldenShots = PlayerData.Instance.UserProducts.GetLuckyShotsOwned();
        float wait = UIManager.Instance.Get<UIMain>().LuckyShotButton.SecondsToNextFreeShot;
        string freeText = LocalizationManager.Instance.GetLocaleString("lucky_shot_free");

        tfGoldenShots.text = goldenShots.ToString();
        tfNextFreeShot.text = free ? freeText : UIUtils.SecondsToTimeString(wait, freeText);
        btPlay.gameObject.SetActive(free || goldenShots > 0);
        btBuyGoldenShot.gameObject.SetActive(!free && goldenShots == 0);
        btBuyGoldenShot.interactable = !isPurchasing;
    }

    private void OnPlay()
    {
        if (!LuckyShotManager.Instance.IsFreeShotAvailable)
        {
            PlayerData.Instance.UserProducts.UpdateLuckyShotOwned(-1);
        }
        LuckyShotManager.Instance.RestartGoldenShot();
    }

    private void OnBuyGoldenShot()
    {
        isPurchasing = true;
        Refresh();
        GolfInApps.Instance.PurchaseProduct(GolfInApps.Instance.GetGoldenShotProductId());
    }

    private void OnExit()
    {
        GameManager.Instance.QuitGame(true, false);
        LuckyShotManager.Instance.EndGameLuckyShot();
        UIManager.Instance.Hide(this);
    }

    public override void OnBackButton()
    {
        OnExit();
    }
}
