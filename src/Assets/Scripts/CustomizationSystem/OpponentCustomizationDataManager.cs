using System.Collections.Generic;

/// <summary>
/// One opponent's equipment, slot by slot.
/// </summary>
public class OpponentCustomizationDataManager
{
    private readonly Dictionary<int, CustomizationDataFormats> slots;

    public OpponentCustomizationDataManager(Dictionary<int, CustomizationDataFormats> slots)
    {
        this.slots = slots;
    }

    public CustomizationDataFormats GetCustomizationHandlerForSlot(int slotId)
    {
        CustomizationDataFormats data;
        return slots.TryGetValue(slotId, out data) ? data : new CustomizationDataFormats(slotId, new List<int>());
    }
}
