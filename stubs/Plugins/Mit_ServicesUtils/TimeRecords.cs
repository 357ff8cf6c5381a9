// Stand-in for Mit_ServicesUtils: a named table of time stamps by key, kept in PlayerPrefs.
using System.Collections.Generic;
using UnityEngine;

namespace Mit_ServicesUtils
{
    public class TimeRecords
    {
        private readonly string prefsKey;
        private readonly Dictionary<string, long> records = new Dictionary<string, long>();

        public TimeRecords(string name)
        {
            prefsKey = "time_records_" + name;
            foreach (string line in PlayerPrefs.GetString(prefsKey, "").Split('\n'))
            {
                int separator = line.LastIndexOf('=');
                long value;
                if (separator > 0 && long.TryParse(line.Substring(separator + 1), out value))
                {
                    records[line.Substring(0, separator)] = value;
                }
            }
        }

        public long GetRecordForKey(string key)
        {
            long value;
            return records.TryGetValue(key, out value) ? value : 0;
        }

        public void UpdateRecord(string key, long value)
        {
            records[key] = value;
        }

        public void UpdateRecords(List<string> keys, long value)
        {
            foreach (string key in keys)
            {
                records[key] = value;
            }
        }

        public void PersistRecords()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, long> record in records)
            {
                lines.Add(record.Key + "=" + record.Value);
            }
            PlayerPrefs.SetString(prefsKey, string.Join("\n", lines));
            PlayerPrefs.Save();
        }

        public void Clear()
        {
            records.Clear();
            PlayerPrefs.DeleteKey(prefsKey);
            PlayerPrefs.Save();
        }
    }
}
