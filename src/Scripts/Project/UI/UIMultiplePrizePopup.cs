using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The list of what a pack gave (the server's product updates); its items were granted with the purchase.
/// </summary>
public class UIMultiplePrizePopup : UIPopup
{
    [SerializeField]
    private Text tfPrizes;

    [SerializeField]
    private Button btCollect;

    private Action collectCallback;

    protected override void Awake()
    {
        base.Awake();
        btCollect.onClick.AddListener(Signal_OnCollectRelease);
    }

    public void Setup(List<golf.user_info_update> products, Action callback)
    {
        collectCallback = callback;
        List<string> lines = new List<string>();
        if (products != null)
        {
            foreach (golf.user_info_update product in products)
            {
                lines.Add("x" + product.delta_amount + " " + PrizeName(product));
            }
        }
        tfPrizes.text = string.Join("\n", lines);
    }

    public void Signal_OnCollectRelease()
    {
        Action callback = collectCallback;
        collectCallback = null;
        UIManager.Instance.Hide<UIMultiplePrizePopup>();
        if (callback != null)
        {
            callback();
        }
    }

    private static string PrizeName(golf.user_info_update product)
    {
        LocalizationManager localization = LocalizationManager.Instance;
        if (product.type == golf.user_info_update.type_enum.HARD_CURRENCY || product.type == golf.user_info_update.type_enum.hard_currency)
        {
            return localization.GetLocaleString("shop_hardcurrency");
        }
        if (product.type == golf.user_info_update.type_enum.SOFT_CURRENCY || product.type == golf.user_info_update.type_enum.soft_currency)
        {
            return localization.GetLocaleString("shop_softcurrency");
        }
        CustomizationItemData item = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(product.product_id);
        return item != null ? localization.GetLocaleString(item.Tag) : product.product_id.ToString();
    }
}
