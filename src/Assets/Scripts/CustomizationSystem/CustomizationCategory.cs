public enum CustomizationCategory
{
    Club = 2
}
