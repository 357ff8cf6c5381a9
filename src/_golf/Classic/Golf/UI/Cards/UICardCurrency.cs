using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coins or gems on a card: added to the player's currencies when collected (tap, or when the page closes).
/// </summary>
public class UICardCurrency : UICardContentBase
{
    [SerializeField]
    private Text tfAmount;

    private bool collected;

    public override void Setup(BoxItem item, UICard uiCard)
    {
        base.Setup(item, uiCard);
        string currency = item.type == BoxItem.BoxItemType.hardCurr ? "shop_hardcurrency" : "shop_softcurrency";
        tfAmount.text = "x" + item.quantity.FormatGroupSeparator() + " " + LocalizationManager.Instance.GetLocaleString(currency);
        uiCard.Page.nonCollectedPrizes.Add(uiCard);
    }

    public BoxItem GetPrize()
    {
        return boxItem;
    }

    public override void OnClick()
    {
        if (collected)
        {
            return;
        }
        collected = true;
        card.Page.nonCollectedPrizes.Remove(card);

        UICurrencyFeedback.CollectPrize(boxItem.quantity, boxItem.type == BoxItem.BoxItemType.hardCurr, transform.position);
    }
}
