public enum CustomizationSlotEnum
{
    SPECIAL_SKIN = 1,
    CLUBS = 2
}
