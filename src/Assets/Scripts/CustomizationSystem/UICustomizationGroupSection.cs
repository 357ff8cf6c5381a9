using UnityEngine;

/// <summary>
/// The ball items of one menu group (skins, trails, hole effects) in the customization page's scroller, the best
/// first. Tapping an owned item equips it in place of the one of its type; the server is told.
/// </summary>
public class UICustomizationGroupSection : UIItemsSection<CustomizationItemData, UICustomizationItem>
{
    public UICustomizationItem ItemPrefab;

    public UICustomizationGroupSection() : base(250f)
    {
    }

    public override void OnCreate(object areaData, UIRoyaleScroller royaleScrollerReference)
    {
        CharacterCustomizationModelSO.EquipmentUIGroups group = (CharacterCustomizationModelSO.EquipmentUIGroups)areaData;
        TfTitle.text = LocalizationManager.Instance.GetLocaleString("customizations_category_" + group.ToString().ToLower());
        SetItems(Manager<CharacterCustomizationManager>.Get().GetFilteredItems(CharacterFilterFlag.Ball, group, true, true, true));
    }

    protected override UICustomizationItem MakeItem(CustomizationItemData itemData, int index)
    {
        UICustomizationItem item = Instantiate(ItemPrefab, ItemsContainer, false);
        item.name = itemData.Tag;
        item.IndexInScroller = index;
        item.OnClick = OnItemReleased;
        return item;
    }

    protected override void SetupItem(UICustomizationItem item, CustomizationItemData itemData)
    {
        item.Setup(itemData);
    }

    private void OnItemReleased(UICustomizationItem item)
    {
        if (!PlayerData.Instance.UserProducts.IsProductOwned(item.ItemData.ID))
        {
            return;
        }

        PlayerCustomizationDataManager customization = Manager<PlayerCustomizationDataManager>.Get();
        customization.Equip((int)CustomizationSlotEnum.SPECIAL_SKIN, item.ItemData.ID);
        customization.SynchServer();

        foreach (UICustomizationItem other in items)
        {
            other.SetupStatus();
        }
        UIManager.Instance.Get<UICustomizationTabsPage>().RequestEquippedItemsUpdate();
    }
}
