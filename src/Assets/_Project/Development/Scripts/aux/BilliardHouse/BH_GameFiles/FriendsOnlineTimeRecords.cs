/*
 * Tracks when each friend was last seen online as Unix-second timestamps. It keeps a persisted
 * dictionary of all records and a derived "recently online" view. UpdateRecords stamps the given
 * friends with the current time, rebuilds the view from all records and removes friends who are
 * online now or whose stamp is older than a configurable expiry (default 90 s). It then saves the
 * full records. The view feeds FriendsManager's sorting and friend picker, and the localized
 * "recently online" labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvitix_ServicesUtils;
using UnityEngine;

public class FriendsOnlineTimeRecords
{
    #region Attributes

    /// <summary>
    /// Entries are removed only by Clear; the view below is trimmed instead.
    /// </summary>
    private Dictionary<string, OnlineTimeRecord> timeRecordsByUserId = new Dictionary<string, OnlineTimeRecord>();
    private Dictionary<string, OnlineTimeRecord> recentlyOnlineByUserId = new Dictionary<string, OnlineTimeRecord>();

    #endregion


    #region Constructor

    // ---------------
    // Public
    // ---------------

    public FriendsOnlineTimeRecords()
    {
        // The loaded dictionary replaces the empty initializer. The view starts as a copy of every
        // saved record, unfiltered, so until the first refresh every saved friend counts as
        // recently online whatever the stamp's age.
        timeRecordsByUserId = OnlineTimeRecordsPersistence.Load();
        CloneTimeRecordsToRecentlyOnline();
    }

    #endregion

    #region Recents Methods

    public List<string> GetRecentlyOnlineFriends()
    {
        // Keys come in the dictionary's enumeration order, not sorted by time.
        return recentlyOnlineByUserId.Keys.ToList();
    }

    // ------------------

    public void Clear()
    {
        timeRecordsByUserId.Clear();
        recentlyOnlineByUserId.Clear();
        // The saved copy is wiped too, so cleared history does not come back on the next load.
        OnlineTimeRecordsPersistence.Clear();
    }

    // ---------------
    // Recently Online
    // ---------------

    private void CloneTimeRecordsToRecentlyOnline()
    {
        recentlyOnlineByUserId.Clear();
        foreach (var kv in timeRecordsByUserId)
        {
            recentlyOnlineByUserId.Add(kv.Key, kv.Value);
        }
    }

    /// <summary>
    /// Only trims the view; expired entries stay out until the next UpdateRecords clones the full
    /// records again.
    /// </summary>
    public void RefreshRecentlyOnline(List<FriendData> onlineFriends)
    {
        CleanUpRecentlyOnlineFriends(onlineFriends);
        OnlineTimeRecordsPersistence.Save(timeRecordsByUserId);

        Test_Log();
    }

    #endregion

    #region Record Management

    public void UpdateRecords(List<CoreUserDetails> recordsToUpdate, List<FriendData> onlineFriends)
    {
        UpdateTimeRecords(recordsToUpdate);
        // The clone comes after the stamping so newly stamped friends enter the view. The refresh
        // then removes those who are online now, which leaves friends stamped through the
        // recently-online path.
        CloneTimeRecordsToRecentlyOnline();
        RefreshRecentlyOnline(onlineFriends);
    }

    private void UpdateTimeRecords(List<CoreUserDetails> friends)
    {
        int friendsSize = friends.Count;
        for (int i = 0; i < friendsSize; i++)
        {
            UpdateTimeRecord(friends[i]);
        }
    }

    private void UpdateTimeRecord(CoreUserDetails userDetails)
    {
        string userId = userDetails.Id;
        // Details without an id are skipped, so they never create a record.
        if (string.IsNullOrEmpty(userId))
        {
            return;
        }

        if (timeRecordsByUserId.ContainsKey(userId) == false)
        {
            timeRecordsByUserId.Add(userId, new OnlineTimeRecord());
        }

        timeRecordsByUserId[userId].UserDetails = userDetails;
        timeRecordsByUserId[userId].ReceptionTimestamp = UnixTimeStampUtil.ConvertToLongSeconds(DateTime.Now);
    }

    private void CleanUpRecentlyOnlineFriends(List<FriendData> onlineFriends)
    {
        RemoveOnlineFriendsFromRecentlyOnline(onlineFriends);
        RemoveExpiredRecentlyOnlineFriends();
    }

    private void RemoveOnlineFriendsFromRecentlyOnline(List<FriendData> onlineFriends)
    {
        int onlineFriendsCount = onlineFriends.Count;
        for (int i = 0; i < onlineFriendsCount; i++)
        {
            string userId = onlineFriends[i].CoreDetails.Id;
            if (recentlyOnlineByUserId.ContainsKey(userId))
            {
                recentlyOnlineByUserId.Remove(userId);
            }
        }
    }

    private void RemoveExpiredRecentlyOnlineFriends()
    {
        long currTime = UnixTimeStampUtil.ConvertToLongSeconds(DateTime.Now);
        // Example with the default of 90: a stamp of 1000 checked at 1091 gives 91 > 90 and is
        // removed; checked at 1090 it stays.
        int expirationSeconds = ConfigurationManager.Instance.GeneralConfigs.GetIntValue("recentlyOnlineExpirationSeconds", 90);
        // Keys are gathered first and removed afterwards, because removing from a dictionary while
        // enumerating it throws.
        var toRemove = new List<string>();
        foreach (var kv in recentlyOnlineByUserId)
        {
            double elapsed = currTime - kv.Value.ReceptionTimestamp;
            if (elapsed > expirationSeconds)
            {
                toRemove.Add(kv.Key);
            }
        }

        int toRemoveCount = toRemove.Count;
        for (int i = 0; i < toRemoveCount; i++)
        {
            recentlyOnlineByUserId.Remove(toRemove[i]);
        }
    }

    #endregion

    #region Cross-Class Public

    public bool WasRecentlyOnline(string userId)
    {
        return recentlyOnlineByUserId.ContainsKey(userId);
    }

    public long GetSortingIndex(string userId)
    {
        if(!WasRecentlyOnline(userId))
        {
            return 0;
        }
        // The full records hold every key of the view, since the view is only ever copied from
        // them and trimmed, so this lookup finds the key.
        return -1 * timeRecordsByUserId[userId].ReceptionTimestamp;
    }

    public string BuildRecentlyOnlineText(string userId)
    {
        if(!recentlyOnlineByUserId.ContainsKey(userId))
        {
            return string.Empty;
        }

        long nowTimestampSeconds = UnixTimeStampUtil.ConvertToLongSeconds(DateTime.Now);
        int thresholdLimitSecondsForShortLabel = ConfigurationManager.Instance.GeneralConfigs.GetIntValue("recentlyOnlineThresholdSecondsForShortLabel", 5);
        // With the default threshold of 5, 3 elapsed seconds give the short label and 125 seconds
        // give the label with a time.
        long elapsedSeconds = Convert.ToInt32((nowTimestampSeconds - recentlyOnlineByUserId[userId].ReceptionTimestamp));

        bool thresholdLimitWasReached = elapsedSeconds < thresholdLimitSecondsForShortLabel;
        if(thresholdLimitWasReached)
        {
            return LocalizationManager.Instance.GetLocaleString("friend_recently_online");
        }

        return BuildRecentlyOnlineWithTimeText(elapsedSeconds);
    }

    private static string BuildRecentlyOnlineWithTimeText(long elapsedSeconds)
    {
        string timeStr = UIIngame.SecondsToTimeString(Convert.ToSingle(elapsedSeconds));
        string resultStr = LocalizationManager.Instance.GetLocaleString("friend_recently_online_with_time");
        // Below 600 seconds, one leading "0" is cut, so a formatted "09:59" would become "9:59".
        if(elapsedSeconds < 60 * 10 && timeStr.StartsWith("0") && timeStr.Length > 1)
        {
            timeStr = timeStr.Substring(1, timeStr.Length - 1);
        }

        // "$t" in the localized template is the placeholder for the time.
        return resultStr.Replace("$t", timeStr);
    }

    #endregion

    private void Test_Log()
    {
        List<FriendData> onlineFriends = FriendsManager.Instance.UserFriends.OnlineFriends;
        var onlineFriendsIds = new List<string>();
        foreach (var item in onlineFriends)
        {
            onlineFriendsIds.Add(item.CoreDetails.Id);
        }

        var recentlyOnlineStrs = new List<string>();
        var realOnlineStrs = new List<string>();
        var nonFriendsOnlineStrs = new List<string>();
        long currTime = UnixTimeStampUtil.ConvertToLongSeconds(DateTime.Now);

        foreach (var kv in timeRecordsByUserId)
        {
            string userId = kv.Key;
            bool isRealOnline = onlineFriendsIds.Contains(userId);
            bool isRecentlyOnline = recentlyOnlineByUserId.ContainsKey(userId);
            long timestamp = kv.Value.ReceptionTimestamp;
            long elapsed = currTime - timestamp;
            string str = $"{userId} _ {kv.Value.UserDetails.DisplayName} _ ts: {timestamp} _ elapsed: {elapsed}";
            if (isRealOnline)
            {
                realOnlineStrs.Add(str);
            }
            else if (isRecentlyOnline)
            {
                recentlyOnlineStrs.Add(str);
            }
            else
            {
                nonFriendsOnlineStrs.Add(str);
            }
        }
    }
}
