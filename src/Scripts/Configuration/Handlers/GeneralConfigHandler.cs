using System.Collections.Generic;

// Key/value settings of the game: list "generalConfig" with columns "key" and "value".
public class GeneralConfigHandler : ConfigHandler
{
    private ConfigurationRow values;

    protected virtual string ListName
    {
        get { return "generalConfig"; }
    }

    public override void OnConfigFileProcessed()
    {
        Dictionary<string, string> cells = new Dictionary<string, string>();
        foreach (ConfigurationRow row in ConfigurationParser.GetList(ListName))
        {
            cells[row.GetString("key")] = row.GetString("value", string.Empty);
        }
        values = new ConfigurationRow(cells);
    }

    public string GetStringValue(string key, string defaultValue = "")
    {
        return values.GetString(key, defaultValue);
    }

    public int GetIntValue(string key, int defaultValue = 0)
    {
        return values.GetInt(key, defaultValue);
    }

    public float GetFloatValue(string key, float defaultValue = 0f)
    {
        return values.GetFloat(key, defaultValue);
    }

    public bool GetBoolValue(string key, bool defaultValue = false)
    {
        return values.GetBool(key, defaultValue);
    }

    public int[] GetIntArray(string key, char separator = ',')
    {
        return values.GetIntArray(key, separator);
    }

    // The value for the player's A/B test group of the test named after the key ("key_group"), else the key's own value.
    public bool GetBoolAbTestedValue(string key, bool defaultValue = false)
    {
        string group = GolfABTests.Instance != null ? GolfABTests.Instance.GetGroupForAbTest(key) : string.Empty;
        return values.GetBool(key + "_" + group, values.GetBool(key, defaultValue));
    }
}
