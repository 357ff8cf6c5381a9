/// <summary>Achievement action: an item (club) upgraded (context "itemId", "itemLevel", "itemRarity", "upgradesCount").</summary>
public class item_upgrade
{
}
