using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A page that spawns cards (from a box), sends each to its place and reveals them one tap at a time.
/// The places of a setup are the children of CardsPositions' child named after it ("_2Card"...).
/// Currency cards wait in nonCollectedPrizes until collected.
/// </summary>
public abstract class UICardsSpawnPage : UIPage
{
    [SerializeField]
    protected UICard cardPrefab;

    protected Transform CardsPositions;
    protected Transform CardsRoot;

    public List<UICard> cards;
    public List<UICard> nonCollectedPrizes = new List<UICard>();

    protected bool inputsEnabled;
    protected bool equippedItemsUpdated;
    protected bool allTokenShown;
    protected int tokenShownCount;
    protected int index;

    protected List<BoxItem> m_kReceivedItems = new List<BoxItem>();
    protected CardsSpawnSetup currrentSpawnSetup = CardsSpawnSetup.Invalid;
    protected Transform[] m_kEquipTokenPositions = new Transform[0];

    public CustomizationItemRarity DefaultRarity
    {
        get { return GetDefaultRarityType(); }
    }

    protected abstract CardsSpawnSetup DefineSpawnSetup();

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        // the cards take the whole screen: a shop open under them closes (coming back opens it again)
        UIManager.Instance.Hide<UIShopPopup>();
        cards = new List<UICard>();
        nonCollectedPrizes.Clear();
    }

    protected override void InvokeHideEnd()
    {
        UpdateEquippedItems();
        base.InvokeHideEnd();
    }

    protected virtual CustomizationItemRarity GetDefaultRarityType()
    {
        return CustomizationItemRarity.common;
    }

    protected virtual void OnAllTokensShown()
    {
    }

    public virtual bool ShouldTapCardsOnBack()
    {
        return AreAllTokensReady() && !AreAllTokensShown();
    }

    public virtual bool ShouldExitOnBack()
    {
        return AreAllTokensShown();
    }

    /// <summary>Every card is there with its content.</summary>
    protected virtual bool AreAllTokensReady()
    {
        return cards != null && cards.Count > 0 && cards.Count >= GetTotalEquipTokensCount() && cards.TrueForAll(card => card.IsReady);
    }

    protected bool AreAllTokensShown()
    {
        return allTokenShown;
    }

    /// <summary>Reveals the next card.</summary>
    public void TapCards()
    {
        if (!AreAllTokensReady() || AreAllTokensShown())
        {
            return;
        }

        cards[tokenShownCount].Show();
        tokenShownCount++;

        if (tokenShownCount >= cards.Count)
        {
            allTokenShown = true;
            OnAllTokensShown();
        }
    }

    protected void RetrieveTokensSpawnPositions()
    {
        currrentSpawnSetup = DefineSpawnSetup();
        Transform positions = CardsPositions.Find(currrentSpawnSetup.ToString());
        m_kEquipTokenPositions = new Transform[positions != null ? positions.childCount : 0];
        for (int i = 0; i < m_kEquipTokenPositions.Length; i++)
        {
            m_kEquipTokenPositions[i] = positions.GetChild(i);
        }
    }

    protected int GetTotalEquipTokensCount()
    {
        return m_kEquipTokenPositions.Length;
    }

    /// <summary>A new card at the start point, on its way to the next free place; none when every place has its card.</summary>
    protected UICard SpawnCard(Transform start)
    {
        if (cards.Count >= m_kEquipTokenPositions.Length)
        {
            return null;
        }
        UICard card = Instantiate(cardPrefab, CardsRoot, false);
        index++;
        card.name = "Card" + index;
        card.gameObject.SetActive(true);
        card.transform.position = start.position;
        card.Page = this;
        card.ChangeDest(m_kEquipTokenPositions[cards.Count]);
        cards.Add(card);
        return card;
    }

    /// <summary>The equipment changed on the cards goes to the server once.</summary>
    protected void UpdateEquippedItems()
    {
        if (!equippedItemsUpdated)
        {
            Manager<PlayerCustomizationDataManager>.Get().SynchServer();
            equippedItemsUpdated = true;
        }
    }

    protected void ClearEquipTokens()
    {
        if (cards != null)
        {
            foreach (UICard card in cards)
            {
                Destroy(card.gameObject);
            }
            cards.Clear();
        }
        tokenShownCount = 0;
        index = 0;
    }
}
