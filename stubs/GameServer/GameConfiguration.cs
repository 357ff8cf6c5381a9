// Stand-in for the game's server: reads the game's configuration data ("[list]" lines, a header line, '|'-separated rows) for prices, boxes, prizes and levels.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    public class GameConfiguration
    {
        public class Row
        {
            readonly Dictionary<string, string> cells;

            public Row(Dictionary<string, string> cells)
            {
                this.cells = cells;
            }

            // The cell's text; empty for a missing cell or "none"
            public string Str(string key)
            {
                string value;
                if (!cells.TryGetValue(key, out value) || value == "none")
                {
                    return string.Empty;
                }
                return value;
            }

            public int Int(string key, int defaultValue = 0)
            {
                int value;
                return int.TryParse(Str(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
            }

            public bool Bool(string key)
            {
                string value = Str(key).ToLowerInvariant();
                return value == "true" || value == "yes" || value == "1";
            }

            public List<string> List(string key)
            {
                List<string> values = new List<string>();
                foreach (string part in Str(key).Split(','))
                {
                    if (part.Trim().Length > 0)
                    {
                        values.Add(part.Trim());
                    }
                }
                return values;
            }

            public List<int> IntList(string key)
            {
                return List(key).ConvertAll(part => { int value; int.TryParse(part, out value); return value; });
            }

            // "a-b" (or one number) as its lowest and highest values
            public void Range(string key, out int min, out int max)
            {
                string[] parts = Str(key).Split('-');
                int.TryParse(parts[0], out min);
                if (parts.Length < 2 || !int.TryParse(parts[1], out max))
                {
                    max = min;
                }
            }
        }

        readonly Dictionary<string, List<Row>> lists = new Dictionary<string, List<Row>>();

        public string Text { get; private set; }

        public GameConfiguration(string text)
        {
            Text = text ?? string.Empty;
            List<Row> current = null;
            string[] columns = null;
            foreach (string rawLine in Text.Split('\n'))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = new List<Row>();
                    lists[line.Substring(1, line.Length - 2).Trim()] = current;
                    columns = null;
                    continue;
                }
                if (current == null)
                {
                    continue;
                }
                string[] cells = line.Split('|');
                if (columns == null)
                {
                    columns = Array.ConvertAll(cells, cell => cell.Trim());
                    continue;
                }
                Dictionary<string, string> row = new Dictionary<string, string>();
                for (int i = 0; i < columns.Length; i++)
                {
                    row[columns[i]] = i < cells.Length ? cells[i].Trim() : string.Empty;
                }
                current.Add(new Row(row));
            }
        }

        public List<Row> List(string name)
        {
            List<Row> rows;
            return lists.TryGetValue(name, out rows) ? rows : new List<Row>();
        }

        // The first row of a list whose column holds the value
        public Row Find(string name, string column, string value)
        {
            return List(name).Find(row => row.Str(column) == value);
        }

        public int General(string key, int defaultValue)
        {
            Row row = Find("generalConfig", "key", key);
            return row != null ? row.Int("value", defaultValue) : defaultValue;
        }

        public bool GeneralBool(string key, bool defaultValue)
        {
            Row row = Find("generalConfig", "key", key);
            return row != null && row.Str("value").Length > 0 ? row.Bool("value") : defaultValue;
        }
    }
}
