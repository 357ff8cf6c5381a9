using UnityEngine;

/// <summary>
/// A customization item won: shown on the card, equipped by tapping it (tapped again, what was worn
/// before goes back on).
/// </summary>
public class UICardCustomizationItem : UICardContentBase
{
    [SerializeField]
    private UICustomizationItem customizationItem;

    private CustomizationItemData itemData;

    public BoxItem BoxItemRef
    {
        get { return boxItem; }
    }

    public override void Setup(BoxItem item, UICard uiCard)
    {
        base.Setup(item, uiCard);
        itemData = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(item.id);
        customizationItem.SetupForCard(this);
        customizationItem.Setup(itemData, this);
        if (item.IsDuplicate)
        {
            customizationItem.ShowDuplicate();
        }
    }

    public override bool UseUiBtns()
    {
        return true;
    }

    public override bool IsDifferentRarityLevel(CustomizationItemRarity rarity)
    {
        return itemData.Rarity != rarity;
    }

    public override void Refresh()
    {
        customizationItem.SetupStatus();
    }

    public void OnRelease()
    {
        PlayerCustomizationDataManager equipment = Manager<PlayerCustomizationDataManager>.Get();
        if (!equipment.IsEquipped((int)CustomizationSlotEnum.SPECIAL_SKIN, itemData.ID))
        {
            equipment.Equip((int)CustomizationSlotEnum.SPECIAL_SKIN, itemData.ID);
        }
        else
        {
            CustomizationItemData previous = WornOnEnter();
            if (previous != null && previous.ID != itemData.ID)
            {
                equipment.Equip((int)CustomizationSlotEnum.SPECIAL_SKIN, previous.ID);
            }
        }
        customizationItem.SetupStatus();
        card.RefreshOtherCards();
    }

    private CustomizationItemData WornOnEnter()
    {
        UIOpenBoxPage page = card.Page as UIOpenBoxPage;
        if (page == null)
        {
            return null;
        }
        if (itemData.Type.ID == (int)CustomizationTypeEnum.TRAIL)
        {
            return page.TrailOnEnter;
        }
        if (itemData.Type.ID == (int)CustomizationTypeEnum.HOLE_EFFECT)
        {
            return page.HoleEffectOnEnter;
        }
        return page.SkinOnEnter;
    }
}
