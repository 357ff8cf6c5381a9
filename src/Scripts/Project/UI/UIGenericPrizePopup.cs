using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A prize of coins or gems with its title and text. Collecting it adds it to the player's currencies
/// when the game gives it here (addCurrency), flies it to the header and calls the extra callback.
/// Set up before it is shown.
/// </summary>
public class UIGenericPrizePopup : UIPopup
{
    private static string title;
    private static string description;
    private static int amount;
    private static bool isHardCurrency;
    private static bool addCurrency;

    [SerializeField]
    private Text tfTitle;

    [SerializeField]
    private Text tfDescription;

    [SerializeField]
    private Text tfAmount;

    [SerializeField]
    private Button btCollect;

    private Action extraCallback;

    public static void Setup(string title, string description, int amount, bool isHardCurrency, GenericPrizeType prizeType = GenericPrizeType.CURRENCY, bool addCurrency = true)
    {
        UIGenericPrizePopup.title = title;
        UIGenericPrizePopup.description = description;
        UIGenericPrizePopup.amount = amount;
        UIGenericPrizePopup.isHardCurrency = isHardCurrency;
        UIGenericPrizePopup.addCurrency = addCurrency;
    }

    /// <summary>The currency pack bought: its amount of coins or gems.</summary>
    public static void Setup(string title, string description, ProductData product, bool addCurrency)
    {
        bool hard = product.ProductType == "type_hard_currency" || GolfInApps.ProductIsHardCurrency(product.ID);
        Setup(title, description, product.Amount, hard, GenericPrizeType.CURRENCY, addCurrency);
    }

    public void SetExtraCallback(Action callback)
    {
        extraCallback = callback;
    }

    protected override void Awake()
    {
        base.Awake();
        btCollect.onClick.AddListener(Signal_OnCollectRelease);
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        extraCallback = null;
        tfTitle.text = title;
        tfDescription.text = description;
        tfAmount.text = amount.FormatGroupSeparator();
    }

    public void Signal_OnCollectRelease()
    {
        if (addCurrency)
        {
            UICurrencyFeedback.CollectPrize(amount, isHardCurrency, btCollect.transform.position);
        }

        Action callback = extraCallback;
        UIManager.Instance.Hide<UIGenericPrizePopup>();
        if (callback != null)
        {
            callback();
        }
    }
}
