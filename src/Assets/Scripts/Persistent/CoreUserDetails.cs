public class CoreUserDetails
{
    public string Id { get; private set; }

    // The name as the server or Facebook gave it.
    public string DisplayNameRaw { get; private set; }

    public string DisplayName
    {
        get { return BuildDisplayName(DisplayNameRaw); }
    }

    public CoreUserDetails(string id, string displayName)
    {
        Id = id;
        DisplayNameRaw = displayName;
    }

    public CoreUserDetails Clone()
    {
        return new CoreUserDetails(Id, DisplayNameRaw);
    }

    public static string BuildDisplayName(string name)
    {
        return string.IsNullOrEmpty(name) ? string.Empty : name.Trim();
    }

    // "John Smith" -> "John S."
    public static string BuildDisplayNameFromFacebookName(string name)
    {
        string displayName = BuildDisplayName(name);
        string[] parts = displayName.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length < 2)
        {
            return displayName;
        }

        return parts[0] + " " + parts[parts.Length - 1][0] + ".";
    }
}
