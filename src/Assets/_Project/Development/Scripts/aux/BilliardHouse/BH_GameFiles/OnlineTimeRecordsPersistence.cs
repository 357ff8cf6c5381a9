using System.Collections.Generic;
using System.Text;
using UnityEngine;

// Keeps the friends' last-online times in PlayerPrefs: one "id\tname\ttimestamp" line per friend.
public static class OnlineTimeRecordsPersistence
{
    private const string pprefsKey = "friends_online_time_records";

    public static Dictionary<string, OnlineTimeRecord> Load()
    {
        var records = new Dictionary<string, OnlineTimeRecord>();
        string saved = PlayerPrefs.GetString(pprefsKey, string.Empty);
        string[] lines = saved.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string[] fields = lines[i].Split('\t');
            long timestamp;
            if (fields.Length != 3 || string.IsNullOrEmpty(fields[0]) || !long.TryParse(fields[2], out timestamp))
            {
                continue;
            }

            records[fields[0]] = new OnlineTimeRecord
            {
                UserDetails = new CoreUserDetails(fields[0], fields[1]),
                ReceptionTimestamp = timestamp
            };
        }
        return records;
    }

    public static void Save(Dictionary<string, OnlineTimeRecord> records)
    {
        var saved = new StringBuilder();
        foreach (var kv in records)
        {
            string name = kv.Value.UserDetails == null ? string.Empty : kv.Value.UserDetails.DisplayNameRaw;
            name = (name ?? string.Empty).Replace('\t', ' ').Replace('\n', ' ');
            saved.Append(kv.Key).Append('\t').Append(name).Append('\t').Append(kv.Value.ReceptionTimestamp).Append('\n');
        }
        PlayerPrefs.SetString(pprefsKey, saved.ToString());
        PlayerPrefs.Save();
    }

    public static void Clear()
    {
        PlayerPrefs.DeleteKey(pprefsKey);
        PlayerPrefs.Save();
    }
}
