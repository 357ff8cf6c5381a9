using System.Collections.Generic;

/// <summary>
/// Equips the player's items: one club per terrain (slot 2), one ball item per type (slot 1);
/// SynchServer sends the equipment to the server.
/// </summary>
public class PlayerCustomizationDataManager : Manager<PlayerCustomizationDataManager>
{
    public CustomizationDataFormats GetCustomizationHandlerForSlot(int slotId)
    {
        return Manager<CustomizationDataHolder>.Get().GetPlayerDataForSlot(slotId);
    }

    public CustomizationDataFormats GetCustomizationHandlerForSlot(CustomizationSlotEnum slot)
    {
        return GetCustomizationHandlerForSlot((int)slot);
    }

    public bool IsEquipped(int slotId, int itemId)
    {
        return GetCustomizationHandlerForSlot(slotId).List.Contains(itemId);
    }

    /// <summary>Puts the item on, taking off the one of its terrain (clubs) or of its type (ball items).</summary>
    public void Equip(int slotId, int itemId)
    {
        List<int> equipped = GetCustomizationHandlerForSlot(slotId).List;
        if (equipped.Contains(itemId))
        {
            return;
        }

        object group = GroupOf(slotId, itemId);
        if (group != null)
        {
            equipped.RemoveAll(other => group.Equals(GroupOf(slotId, other)));
        }
        equipped.Add(itemId);
    }

    public void SynchServer()
    {
        golf.equipped_items items = new golf.equipped_items();
        items.ball_items.AddRange(GetCustomizationHandlerForSlot(CustomizationSlotEnum.SPECIAL_SKIN).List);
        items.clubs.AddRange(GetCustomizationHandlerForSlot(CustomizationSlotEnum.CLUBS).List);

        golf.req req = new golf.req();
        req.type = golf.req.type_enum.EQUIP_ITEMS;
        req.equip_items_request_data = items;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private static object GroupOf(int slotId, int itemId)
    {
        if (slotId == (int)CustomizationSlotEnum.CLUBS)
        {
            ClubConfig club;
            return ConfigurationManager.Instance.ClubConfigs.ClubConfigsById.TryGetValue(itemId, out club) ? (object)club.Terrain : null;
        }
        CustomizationItemData item = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(itemId);
        return item != null ? (object)item.Type.ID : null;
    }
}
