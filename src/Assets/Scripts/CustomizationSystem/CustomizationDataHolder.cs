using System.Collections.Generic;

/// <summary>
/// What the player and the opponents of the current match have equipped, slot by slot, as the server sent it.
/// </summary>
public class CustomizationDataHolder : Manager<CustomizationDataHolder>
{
    private Dictionary<int, CustomizationDataFormats> playerData = Read(null);
    private readonly Dictionary<int, Dictionary<int, CustomizationDataFormats>> opponentsData = new Dictionary<int, Dictionary<int, CustomizationDataFormats>>();

    /// <summary>The player's equipment from the session state; the clubs are equipped for play.</summary>
    public void ReadPlayerDataFromServer(golf.session_state data)
    {
        playerData = Read(data.equipped_items);

        List<int> clubs = new List<int>(playerData[(int)CustomizationSlotEnum.CLUBS].List);
        if (clubs.Count > 0 && Manager<ClubsManager>.Instance != null && Manager<ClubsManager>.Instance.IsInitialized())
        {
            Manager<ClubsManager>.Instance.EquipClubs(clubs);
        }
    }

    public Dictionary<int, CustomizationDataFormats> GetAllDataBySlot()
    {
        return playerData;
    }

    public CustomizationDataFormats GetPlayerDataForSlot(int slotId)
    {
        CustomizationDataFormats data;
        if (!playerData.TryGetValue(slotId, out data))
        {
            data = new CustomizationDataFormats(slotId, new List<int>());
            playerData.Add(slotId, data);
        }
        return data;
    }

    public void ClearOpponentsData()
    {
        opponentsData.Clear();
    }

    public void ReadOpponentDataFromServer(int playerId, golf.equipped_items items)
    {
        opponentsData[playerId] = Read(items);
    }

    // nothing waits for the opponents' data: it is read as it comes
    public void SetOpponentDataReady()
    {
    }

    public Dictionary<int, Dictionary<int, CustomizationDataFormats>> GetOpponentsData()
    {
        return opponentsData;
    }

    private static Dictionary<int, CustomizationDataFormats> Read(golf.equipped_items items)
    {
        Dictionary<int, CustomizationDataFormats> slots = new Dictionary<int, CustomizationDataFormats>();
        int ballItemsSlot = (int)CustomizationSlotEnum.SPECIAL_SKIN;
        int clubsSlot = (int)CustomizationSlotEnum.CLUBS;
        slots.Add(ballItemsSlot, new CustomizationDataFormats(ballItemsSlot, items != null ? new List<int>(items.ball_items) : new List<int>()));
        slots.Add(clubsSlot, new CustomizationDataFormats(clubsSlot, items != null ? new List<int>(items.clubs) : new List<int>()));
        return slots;
    }
}
