/*
 * Works out how many whole days have passed since the current player's first recorded login on
 * this device, saving today's date when none is stored.
 */
using UnityEngine;
using System;

public static class LoginDates
{
    private const string key_first_login_date = "ppk_first_login_date";
    
    private static string FirstLoginDateKey
    {
        get
        {
            // The player Id is appended, so each player id gets its own date.
            return key_first_login_date + PlayerData.Instance.Id;
        }
    }

    public static int DaysSinceFirstLogin { get; private set; }

    public static void OnSessionState()
    {
        DaysSinceFirstLogin = 0;
        bool isFirstLogin = false;
        DateTime firstLoginDate = DateTime.Now;
        string firstLoginDateStr = PlayerPrefs.GetString(FirstLoginDateKey, string.Empty);

        if(string.IsNullOrEmpty(firstLoginDateStr))
        {
            isFirstLogin = true;
        }
        else
        {
            firstLoginDate = DateTimeUtil.DateStrToDateTime(firstLoginDateStr);
            // A stored date in the future is treated as missing and overwritten with now.
            if(firstLoginDate > DateTime.Now)
                isFirstLogin = true;
        }

        if(isFirstLogin)
        {
            firstLoginDate = DateTime.Now;
            PlayerPrefs.SetString(FirstLoginDateKey, DateTimeUtil.DateTimeToDateStr(firstLoginDate));
            PlayerPrefs.Save();
        }

        // Floors, so 1 day 23 hours gives 1.
        DaysSinceFirstLogin = Convert.ToInt32(Math.Floor((DateTime.Now - firstLoginDate).TotalDays));
    }
}
