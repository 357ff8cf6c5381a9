using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A card out of a box: flies to its place face down, holds what was won (its content) and turns over
/// when revealed. Tapping a hidden card reveals the next one; tapping a revealed card acts on its content.
/// </summary>
public class UICard : MonoBehaviour
{
    private const float RotationTime = 0.3f;
    private const float Speed = 12f;

    [SerializeField]
    private Transform contentRoot;

    [SerializeField]
    private GameObject back;

    [SerializeField]
    private Button btCard;

    public bool FromTimedBox;

    public ICardContent cardContent;

    private Transform dest;
    private bool destroying;

    public UICardsSpawnPage Page { get; set; }

    public bool IsShown { get; private set; }

    public bool IsReady
    {
        get { return cardContent != null && !destroying; }
    }

    private void Awake()
    {
        btCard.onClick.AddListener(Signal_OnCardRelease);
        contentRoot.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (dest != null)
        {
            transform.position = Vector3.Lerp(transform.position, dest.position, Mathf.Clamp01(Speed * Time.deltaTime));
        }
    }

    public void ChangeDest(Transform dest)
    {
        this.dest = dest;
    }

    public void Setup(BoxItem item)
    {
        if (cardContent != null)
        {
            cardContent.Destroy();
        }

        GameObject go = new GameObject(item.type.ToString());
        go.transform.SetParent(contentRoot, false);
        switch (item.type)
        {
            case BoxItem.BoxItemType.softCurr:
            case BoxItem.BoxItemType.hardCurr:
                cardContent = go.AddComponent<UICardCurrency>();
                break;
            case BoxItem.BoxItemType.clubQuantity:
                cardContent = go.AddComponent<UICardClubItem>();
                break;
            case BoxItem.BoxItemType.ballPower:
                cardContent = go.AddComponent<UICardBallPower>();
                break;
            default:
                cardContent = go.AddComponent<UICardCustomizationItem>();
                break;
        }
        cardContent.Setup(item, this);
        cardContent.SetInputEnabled(false);
    }

    public void Show()
    {
        if (!IsShown)
        {
            IsShown = true;
            StartCoroutine(Reveal());
        }
    }

    /// <summary>Goes away; a currency not yet collected is collected first.</summary>
    public void DestroyWithEffect()
    {
        if (destroying)
        {
            return;
        }
        destroying = true;

        UICardCurrency currency = cardContent as UICardCurrency;
        if (currency != null)
        {
            currency.OnClick();
        }
        Page.cards.Remove(this);
        Page.nonCollectedPrizes.Remove(this);
        Destroy(gameObject, RotationTime);
    }

    public void Signal_OnCardRelease()
    {
        if (!IsShown)
        {
            Page.TapCards();
        }
        else if (cardContent != null && !cardContent.UseUiBtns())
        {
            cardContent.OnClick();
        }
    }

    /// <summary>The other cards' contents show the equipment as it is now.</summary>
    public void RefreshOtherCards()
    {
        foreach (UICard card in Page.cards)
        {
            if (card != this && card.cardContent != null)
            {
                card.cardContent.Refresh();
            }
        }
    }

    private IEnumerator Reveal()
    {
        cardContent.OnStartRotation();
        cardContent.CheckRevealEffectBefore(cardContent.IsDifferentRarityLevel(Page.DefaultRarity), false, false);
        yield return new WaitForSeconds(RotationTime);

        back.SetActive(false);
        contentRoot.gameObject.SetActive(true);
        cardContent.OnEndRotation();
        cardContent.OnShown();
        cardContent.SetInputEnabled(true);
    }
}
