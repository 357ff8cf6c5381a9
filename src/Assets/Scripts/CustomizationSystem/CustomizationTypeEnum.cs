public enum CustomizationTypeEnum
{
    SPECIAL_SKIN = 1,
    TRAIL = 5,
    HOLE_EFFECT = 6
}
