using UnityEngine;

/// <summary>
/// Club cards won: the club's card, its experience rising to the new count, equip from the card.
/// </summary>
public class UICardClubItem : UICardContentBase
{
    private UIClubItem clubItem;

    private Club club;

    public override void Setup(BoxItem item, UICard uiCard)
    {
        base.Setup(item, uiCard);
        club = Manager<ClubsManager>.Instance.GetClubByQuantityId(item.id);
        if (clubItem == null)
        {
            clubItem = UIClubItemPlaceholder.Build(transform, "ClubItem");
        }
        clubItem.SetupForCard(this);
        clubItem.Setup(club, true, true);
    }

    public override void OnShown()
    {
        clubItem.AnimateExpFromPrevToCurrent();
    }

    public override bool UseUiBtns()
    {
        return true;
    }

    public override bool IsDifferentRarityLevel(CustomizationItemRarity rarity)
    {
        return club.Config.Rarity != rarity;
    }

    public override void Refresh()
    {
        clubItem.UpdateEquippedStatus();
    }

    /// <summary>The club was equipped or taken off from the card.</summary>
    public void OnEquipRelease()
    {
        card.RefreshOtherCards();
    }
}
