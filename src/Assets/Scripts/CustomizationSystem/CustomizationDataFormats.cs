using System.Collections.Generic;

/// <summary>
/// The items equipped in one slot (1: ball items, 2: clubs).
/// </summary>
public class CustomizationDataFormats
{
    public int SlotId;
    public List<int> List;

    public CustomizationDataFormats(int slotId, List<int> list)
    {
        SlotId = slotId;
        List = list;
    }

    public List<int> GetEquippedItems()
    {
        return List;
    }

    public List<CustomizationItemData> GetEquippedItemsOfType(int typeId)
    {
        List<CustomizationItemData> items = new List<CustomizationItemData>();
        foreach (int id in List)
        {
            CustomizationItemData item = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(id);
            if (item != null && item.Type.ID == typeId)
            {
                items.Add(item);
            }
        }
        return items;
    }
}
