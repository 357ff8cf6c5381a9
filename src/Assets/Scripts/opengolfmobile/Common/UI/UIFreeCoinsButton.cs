using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's free coins button: the time to the next free coins, or that they are ready; opens the free items popup.
/// </summary>
public class UIFreeCoinsButton : MonoBehaviour
{
    [SerializeField]
    private Text tfTimer;

    [SerializeField]
    private GameObject readyGo;

    [SerializeField]
    private Button btFreeCoins;

    private void Awake()
    {
        btFreeCoins.onClick.AddListener(Signal_OnFreeCoinsRelease);
    }

    public void SetupFreeCoins()
    {
        UpdateInterface();
    }

    private void Update()
    {
        UpdateInterface();
    }

    private void UpdateInterface()
    {
        FreeCoinsDataHandler freeCoins = FreeCoinsDataHandler.Instance;
        bool ready = freeCoins.IsFreeCoinsBonusReady();
        readyGo.SetActive(ready);
        tfTimer.text = ready ? LocalizationManager.Instance.GetLocaleString("freecoins_collect") : UIUtils.SecondsToTimeString(freeCoins.TimeToNextFreeCoinsBonus(), string.Empty);
    }

    public void Signal_OnFreeCoinsRelease()
    {
        UIManager.Instance.Show<UIFreeCoinsPopup>();
    }
}
