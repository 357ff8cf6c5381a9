using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ConfigurationRow
{
    public const string DEFAULT_STRING_VALUE = "none";

    private Dictionary<string, string> cells;

    public ConfigurationRow(Dictionary<string, string> cells)
    {
        this.cells = cells;
    }

    // A missing or empty cell counts as absent.
    private bool TryGetCell(string key, out string value)
    {
        return cells.TryGetValue(key, out value) && !string.IsNullOrEmpty(value);
    }

    public string GetString(string key, string defaultValue = DEFAULT_STRING_VALUE)
    {
        string value;
        return TryGetCell(key, out value) ? value : defaultValue;
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        string value;
        int result;
        if (TryGetCell(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
        {
            return result;
        }
        return defaultValue;
    }

    public float GetFloat(string key, float defaultValue = 0f)
    {
        string value;
        float result;
        if (TryGetCell(key, out value) && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
        {
            return result;
        }
        return defaultValue;
    }

    public bool GetBool(string key, bool defaultValue = false)
    {
        string value;
        bool result;
        if (TryGetCell(key, out value) && bool.TryParse(value, out result))
        {
            return result;
        }
        return defaultValue;
    }

    public string[] GetStringArray(string key, char separator = ',')
    {
        string value;
        if (!TryGetCell(key, out value))
        {
            return new string[0];
        }
        string[] items = value.Split(separator);
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = items[i].Trim();
        }
        return items;
    }

    public int[] GetIntArray(string key, char separator = ',')
    {
        string[] items = GetStringArray(key, separator);
        int[] result = new int[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            int.TryParse(items[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out result[i]);
        }
        return result;
    }

    public float[] GetFloatArray(string key, char separator = ',')
    {
        string[] items = GetStringArray(key, separator);
        float[] result = new float[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            float.TryParse(items[i], NumberStyles.Float, CultureInfo.InvariantCulture, out result[i]);
        }
        return result;
    }

    public T GetEnum<T>(string key) where T : struct
    {
        string value;
        T result;
        if (TryGetCell(key, out value) && Enum.TryParse(value, true, out result))
        {
            return result;
        }
        return default(T);
    }

    // Colours are written as hex: RRGGBB or RRGGBBAA, with or without a leading '#'.
    public Color GetColor(string key)
    {
        string value;
        uint rgba;
        if (TryGetCell(key, out value))
        {
            string hex = value.TrimStart('#');
            if (hex.Length == 6)
            {
                hex += "FF";
            }
            if (hex.Length == 8 && uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgba))
            {
                return new Color32((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
            }
        }
        return Color.white;
    }

    public Dictionary<string, string> GetAllData()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        foreach (KeyValuePair<string, string> cell in cells)
        {
            if (!string.IsNullOrEmpty(cell.Value))
            {
                data.Add(cell.Key, cell.Value);
            }
        }
        return data;
    }
}
