public static class AntiTimeCheatService
{
    public static bool IsEnabled { get; set; }
}
