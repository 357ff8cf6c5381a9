/// <summary>
/// A customization item of the catalogue: id, name tag, rarity, type and its models.
/// </summary>
public class CustomizationItemData
{
    public class ItemType
    {
        public int ID;
    }

    public int ID;
    public string Tag;
    public CustomizationItemRarity Rarity;
    public ItemType Type;
    public CharacterCustomizationModelSO Model;
    public CharacterCustomizationModelSO OtherModel;
}
