using System.Collections.Generic;
using UnityEngine;

// Reads the game's configuration text: lists of rows, each list headed by a "[listName]" line,
// then a line of column names, then one line per row; cells are separated by '|'.
// Blank lines and lines starting with '#' are skipped.
public static class ConfigurationParser
{
    private const char CELL_SEPARATOR = '|';

    private static Dictionary<string, List<ConfigurationRow>> lists = new Dictionary<string, List<ConfigurationRow>>();

    public static void Parse(string text)
    {
        lists = new Dictionary<string, List<ConfigurationRow>>();

        List<ConfigurationRow> currentList = null;
        string[] columns = null;

        foreach (string rawLine in text.Split('\n'))
        {
            string line = rawLine.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }

            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                currentList = new List<ConfigurationRow>();
                lists[line.Substring(1, line.Length - 2).Trim()] = currentList;
                columns = null;
                continue;
            }

            if (currentList == null)
            {
                Debug.LogWarning("ConfigurationParser: row outside of a list: " + line);
                continue;
            }

            string[] cells = line.Split(CELL_SEPARATOR);
            if (columns == null)
            {
                columns = new string[cells.Length];
                for (int i = 0; i < cells.Length; i++)
                {
                    columns[i] = cells[i].Trim();
                }
                continue;
            }

            Dictionary<string, string> rowCells = new Dictionary<string, string>();
            for (int i = 0; i < columns.Length; i++)
            {
                rowCells[columns[i]] = i < cells.Length ? cells[i].Trim() : string.Empty;
            }
            currentList.Add(new ConfigurationRow(rowCells));
        }
    }

    public static List<ConfigurationRow> GetList(string listName, bool warnIfMissing = true)
    {
        List<ConfigurationRow> list;
        if (lists.TryGetValue(listName, out list))
        {
            return list;
        }

        if (warnIfMissing && lists.Count > 0)
        {
            Debug.LogWarning("ConfigurationParser: list not found: " + listName);
        }
        return new List<ConfigurationRow>();
    }
}
