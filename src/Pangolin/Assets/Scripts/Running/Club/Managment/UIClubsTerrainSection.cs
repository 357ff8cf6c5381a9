using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The clubs of one terrain in the customization page's scroller: a card per club (level, stats, cards) made a
/// phase at a time. Tapping an owned club of an open terrain equips it, or takes it off for the one before.
/// </summary>
public class UIClubsTerrainSection : UIScrollableArea
{
    public UIClubItem ClubItemPrefab;

    [SerializeField]
    private Text TfTitle;

    [SerializeField]
    private RectTransform ItemsContainer;

    [SerializeField]
    private float ItemHeight = 300f;

    private TerrainType terrain;
    private List<Club> clubs = new List<Club>();
    private readonly List<UIClubItem> items = new List<UIClubItem>();

    public override void OnCreate(object data, UIRoyaleScroller royaleScrollerReference)
    {
        terrain = (TerrainType)data;
        TfTitle.text = LocalizationManager.Instance.GetLocaleString(terrain.ToString().ToLower() + "_terrain_type");
        clubs = Manager<ClubsManager>.Instance.GetallClubForTerrainType(terrain);
        RectTransform rect = (RectTransform)transform;
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, ItemHeight * clubs.Count);
    }

    public override void OnRefreshData(object data)
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].Setup(clubs[i]);
        }
    }

    public override bool OnInstantiate(int phase)
    {
        if (phase < clubs.Count)
        {
            UIClubItem item = Instantiate(ClubItemPrefab, ItemsContainer, false);
            item.name = clubs[phase].Config.Tag;
            item.IndexInScroller = phase;
            item.OnClick = OnClubReleased;
            item.OnUpgradeClick = OnClubUpgraded;
            ((RectTransform)item.transform).anchoredPosition = new Vector2(0f, -ItemHeight * phase);
            item.gameObject.SetActive(true);
            items.Add(item);
        }
        return phase >= clubs.Count - 1;
    }

    public override bool OnShow(int phase = 0, bool fromAbove = true)
    {
        if (phase < items.Count)
        {
            items[phase].Setup(clubs[phase]);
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

    private void OnClubReleased(UIClubItem item)
    {
        ClubsManager clubsManager = Manager<ClubsManager>.Instance;
        if (!clubsManager.IsClubTypeUnlocked(terrain))
        {
            return;
        }

        if (clubsManager.IsEquipped(item.ClubObj.ID))
        {
            clubsManager.UnequipClub(item.ClubObj.ID);
        }
        else
        {
            clubsManager.EquipClub(item.ClubObj.ID);
        }

        foreach (UIClubItem other in items)
        {
            other.UpdateEquippedStatus(other.ClubObj.IsUnLocked());
        }
        UIManager.Instance.Get<UICustomizationTabsPage>().RequestEquippedClubUpdate();
    }

    private void OnClubUpgraded(UIClubItem item)
    {
        UIManager.Instance.Get<UICustomizationTabsPage>().RequestEquippedClubUpgrade(item);
    }
}
