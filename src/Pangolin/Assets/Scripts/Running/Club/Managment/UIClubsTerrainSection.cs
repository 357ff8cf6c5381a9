using UnityEngine;

/// <summary>
/// The clubs of one terrain in the customization page's scroller: a card per club (level, stats, cards) made a
/// phase at a time. Tapping an owned club of an open terrain equips it, or takes it off for the one before.
/// </summary>
public class UIClubsTerrainSection : UIItemsSection<Club, UIClubItem>
{
    public UIClubItem ClubItemPrefab;

    private TerrainType terrain;

    public UIClubsTerrainSection() : base(300f)
    {
    }

    public override void OnCreate(object data, UIRoyaleScroller royaleScrollerReference)
    {
        terrain = (TerrainType)data;
        TfTitle.text = LocalizationManager.Instance.GetLocaleString(terrain.ToString().ToLower() + "_terrain_type");
        SetItems(Manager<ClubsManager>.Instance.GetallClubForTerrainType(terrain));
    }

    protected override UIClubItem MakeItem(Club club, int index)
    {
        UIClubItem item = Instantiate(ClubItemPrefab, ItemsContainer, false);
        item.name = club.Config.Tag;
        item.IndexInScroller = index;
        item.OnClick = OnClubReleased;
        item.OnUpgradeClick = OnClubUpgraded;
        return item;
    }

    protected override void SetupItem(UIClubItem item, Club club)
    {
        item.Setup(club);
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
