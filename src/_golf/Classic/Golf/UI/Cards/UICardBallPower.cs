using UnityEngine;

/// <summary>
/// A ball power won: shown on the card, equipped or taken off by tapping it.
/// </summary>
public class UICardBallPower : UICardContentBase
{
    [SerializeField]
    private UIBallPowerItem ballPowerItem;

    public override void Setup(BoxItem item, UICard uiCard)
    {
        base.Setup(item, uiCard);
        ballPowerItem.Setup(Manager<BallPowerManager>.Get().GetBallPower(item.id).Id, this);
        if (item.IsDuplicate)
        {
            ballPowerItem.ShowDuplicate();
        }
    }

    public override bool UseUiBtns()
    {
        return true;
    }

    public override void Refresh()
    {
        ballPowerItem.Setup(Manager<BallPowerManager>.Get().GetBallPower(boxItem.id).Id, this);
    }

    /// <summary>The power was equipped or taken off from the card: only one is on.</summary>
    public void OnItemRelease()
    {
        card.RefreshOtherCards();
    }
}
