public enum GenericPrizeType
{
    CURRENCY,
    PIG_OIL_ODYSSEY
}
