using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coins or gems a lucky shot won, with its title and text. Collecting adds them to the player's currencies
/// (the server has added them on its side), flies them to the header and closes. Set up before it is shown.
/// </summary>
public class UILuckyShotPrizePopup : UIPopup
{
    private static string title;
    private static string description;
    private static int amount;
    private static bool isHardCurrency;
    private static int iconId;

    [SerializeField]
    private Text tfTitle;

    [SerializeField]
    private Text tfDescription;

    [SerializeField]
    private Text tfAmount;

    [SerializeField]
    private Image icon;

    [SerializeField]
    private Button btCollect;

    public static void Setup(string title, string description, int amount, bool isHardCurrency, int iconId)
    {
        UILuckyShotPrizePopup.title = title;
        UILuckyShotPrizePopup.description = description;
        UILuckyShotPrizePopup.amount = amount;
        UILuckyShotPrizePopup.isHardCurrency = isHardCurrency;
        UILuckyShotPrizePopup.iconId = iconId;
    }

    protected override void Awake()
    {
        base.Awake();
        btCollect.onClick.AddListener(OnCollect);
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        tfTitle.text = title;
        tfDescription.text = description;
        tfAmount.text = amount.FormatGroupSeparator();
        icon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>((isHardCurrency ? "sp_HardCurrency_" : "sp_SoftCurrency_") + iconId);
    }

    private void OnCollect()
    {
        UICurrencyFeedback.CollectPrize(amount, isHardCurrency, btCollect.transform.position);
        UIManager.Instance.Hide(this);
    }

    public override void OnBackButton()
    {
        OnCollect();
    }
}
