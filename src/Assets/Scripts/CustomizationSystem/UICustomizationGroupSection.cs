using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ball items of one menu group (skins, trails, hole effects) in the customization page's scroller, the best
/// first. Tapping an owned item equips it in place of the one of its type; the server is told.
/// </summary>
public class UICustomizationGroupSection : UIScrollableArea
{
    public UICustomizationItem ItemPrefab;

    [SerializeField]
    private Text TfTitle;

    [SerializeField]
    private RectTransform ItemsContainer;

    [SerializeField]
    private float ItemHeight = 250f;

    private List<CustomizationItemData> data = new List<CustomizationItemData>();
    private readonly List<UICustomizationItem> items = new List<UICustomizationItem>();

    public override void OnCreate(object areaData, UIRoyaleScroller royaleScrollerReference)
    {
        CharacterCustomizationModelSO.EquipmentUIGroups group = (CharacterCustomizationModelSO.EquipmentUIGroups)areaData;
        TfTitle.text = LocalizationManager.Instance.GetLocaleString("customizations_category_" + group.ToString().ToLower());
        data = Manager<CharacterCustomizationManager>.Get().GetFilteredItems(CharacterFilterFlag.Ball, group, true, true, true);
        RectTransform rect = (RectTransform)transform;
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, ItemHeight * data.Count);
    }

    public override void OnRefreshData(object areaData)
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].Setup(data[i]);
        }
    }

    public override bool OnInstantiate(int phase)
    {
        if (phase < data.Count)
        {
            UICustomizationItem item = Instantiate(ItemPrefab, ItemsContainer, false);
            item.name = data[phase].Tag;
            item.IndexInScroller = phase;
            item.OnClick = OnItemReleased;
            ((RectTransform)item.transform).anchoredPosition = new Vector2(0f, -ItemHeight * phase);
            item.gameObject.SetActive(true);
            items.Add(item);
        }
        return phase >= data.Count - 1;
    }

    public override bool OnShow(int phase = 0, bool fromAbove = true)
    {
        if (phase < items.Count)
        {
            items[phase].Setup(data[phase]);
        }
        return phase >= items.Count - 1;
    }

    public override void OnHide()
    {
    }

    public override void OnDestroying()
    {
        items.Clear();
    }

    public override void OnScroll(float from, float to)
    {
    }

    private void OnItemReleased(UICustomizationItem item)
    {
        if (!PlayerData.Instance.UserProducts.IsProductOwned(item.ItemData.ID))
        {
            return;
        }

        PlayerCustomizationDataManager customization = Manager<PlayerCustomizationDataManager>.Get();
        customization.Equip(CustomizationDataHolder.BALL_ITEMS_SLOT, item.ItemData.ID);
        customization.SynchServer();

        foreach (UICustomizationItem other in items)
        {
            other.SetupStatus();
        }
        UIManager.Instance.Get<UICustomizationTabsPage>().RequestEquippedItemsUpdate();
    }
}
