/// <summary>
/// One thing won in a box, its kind read from the product id. A duplicate (the server's duplicate_id)
/// is shown as the item it repeats, marked duplicate.
/// </summary>
public class BoxItem
{
    public enum BoxItemType
    {
        customization,
        softCurr,
        hardCurr,
        ballPower,
        clubQuantity
    }

    public BoxItemType type;
    public int id;
    public int quantity;
    public bool IsNew;
    public BoxItem duplicateItem;

    public bool IsDuplicate { get; private set; }

    public BoxItem(int id, int quantity, int duplicateId)
    {
        this.id = id;
        this.quantity = quantity;
        type = TypeOf(id);

        if (duplicateId > 0)
        {
            duplicateItem = new BoxItem(duplicateId, quantity, 0);
            duplicateItem.IsDuplicate = true;
        }
    }

    private static BoxItemType TypeOf(int id)
    {
        if (ProductIdsMapper.ProductIsSoftCurrency(id))
        {
            return BoxItemType.softCurr;
        }
        if (ProductIdsMapper.ProductIsHardCurrency(id))
        {
            return BoxItemType.hardCurr;
        }
        if (ProductIdsMapper.ProductIsBallPower(id))
        {
            return BoxItemType.ballPower;
        }
        if (ProductIdsMapper.ProductIsClubQuantity(id))
        {
            return BoxItemType.clubQuantity;
        }
        return BoxItemType.customization;
    }
}
