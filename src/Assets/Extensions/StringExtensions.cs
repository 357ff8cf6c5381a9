using System;
using System.Collections.Generic;

public static class StringExtensions
{
    public static string Capitalize(this string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return str;
        }

        // Only the first character is upper-cased and the rest is kept, so "hELLO" becomes
        // "HELLO".
        return str.Substring(0,1).ToUpper() + str.Substring(1);
    }
	
    /// <summary>
    /// Counts the number of characters that given in given params.
    /// </summary>
    /// <param name="str"></param>
    /// <param name="chars"></param>
    /// <returns></returns>
    public static int CountChars(this string str, params char[] chars)
	{
        // A null or empty string counts zero. The break counts each character once even if chars
        // lists it twice, so "aab" with 'a','a' gives 2.
        if (string.IsNullOrEmpty(str)) { return 0; }

        int cnt = 0;
        for (int i = 0; i < str.Length; i++)
		{
			for (int j = 0; j < chars.Length; j++)
			{
				if(str[i] == chars[j])
				{
					cnt++;
					break;
				}
			}
		}

		return cnt;
	}

    /// <summary>
    /// Finds the index of 'n'th occurrence in a string
    /// </summary>
    /// <param name="str"></param>
    /// <param name="character"></param>
    /// <param name="n">index of occurence of character</param>
    /// <returns>index of 'n'th occurrence of character</returns>
    public static int N_IndexOf(this string str, char character, int n)
    {
        // An n below 1 is treated as 1. The result is -1 when there are fewer than n matches;
        // "a,b,c" with ',' and n = 2 gives 3.
        if (n < 1)
        {
            n = 1;
        }

        int count = 0;
        for(int i = 0; i < str.Length; i++)
        {
            if(str[i] == character)
            {
                count++;
                if(count >= n)
                {
                    return i;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the CSV list of numbers in given string as integer List
    /// <para>ex: str = " 42,56, 68, 1" => returns: List<int>{ 42, 56, 68, 1 }</para>
    /// </summary>
    /// <param name="str"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public static List<int> GetIntsFromCSV(this string str, char separator = ',')
    {
        List<int> resultList = new List<int>();
        if (str == null || str.Length == 0) { return resultList; }

        int num;
        // Entries that do not parse, including empty ones, are skipped silently, so "1,,x,2" gives
        // {1, 2}.
        string[] numbers = str.Split(separator);
        for(int i = 0; i < numbers.Length; i++)
        {
            if (int.TryParse(numbers[i].Trim(), out num))
            {
                resultList.Add(num);
            }
        }

        return resultList;
    }

    /// <summary>
    /// Returns the CSV list of floats in given string as float List
    /// <para>ex: str = " 42.13,56.87, 68, 17.635" => returns: List<float>{ 42.13, 56.87, 68, 17.635 }</para>
    /// </summary>
    /// <param name="str"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public static List<float> GetFloatsFromCSV(this string str, char separator = ',')
    {
        List<float> resultList = new List<float>();
        if (str == null || str.Length == 0) { return resultList; }

        float num;
        string[] numbers = str.Split(separator);
        for(int i = 0; i < numbers.Length; i++)
        {
            // InvariantCulture keeps '.' as the decimal mark on any device locale. AllowThousands
            // only has an effect when the separator is not ','.
            if (float.TryParse(numbers[i].Trim(), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out num))
            {
                resultList.Add(num);
            }
        }

        return resultList;
    }

    /// <summary>
    /// Adds a value to given string at the end.
    /// <para>ex: str = "statement1", value = 5 => returns: statement1, 5</para>
    /// </summary>
    /// <typeparam name="T">type of the value</typeparam>
    /// <param name="str"></param>
    /// <param name="value">generic value</param>
    /// <param name="separator">character that will be added before value</param>
    /// <returns></returns>
    public static string AddCSVValue<T>(this string str, T value, char separator = ',')
    {
        // Null stays null, and an empty string gets no leading separator: "" with 5 gives "5", "a"
        // with 5 gives "a,5".
        if (str == null) {  return null; }
        if (str.Length == 0) { return value.ToString(); }

        System.Text.StringBuilder builder = new System.Text.StringBuilder(str);
        builder.Append(separator);
        builder.Append(value.ToString());

        return builder.ToString();
    }
}
