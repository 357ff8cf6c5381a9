// Stand-in for the Dalvitix Google Play Games services: signs in the player GOLF_GOOGLE_PLAY_USER names and keeps the achievements and scores reported.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalvitix_GooglePlayServices
{
    public class GooglePlayServicesManager
    {
        static GooglePlayServicesManager instance;

        Dictionary<string, string> achievements = new Dictionary<string, string>();
        Dictionary<string, long> scores = new Dictionary<string, long>();

        public static GooglePlayServicesManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GooglePlayServicesManager();
                }
                return instance;
            }
        }

        public bool IsLoggedIn { get; private set; }

        public void Init()
        {
            Debug.Log("[GooglePlay] init");
        }

        public void LogIn(Action<bool> callback)
        {
            string user = Environment.GetEnvironmentVariable("GOLF_GOOGLE_PLAY_USER");
            IsLoggedIn = !string.IsNullOrEmpty(user);
            Debug.Log("[GooglePlay] login " + (IsLoggedIn ? user : "failed: no player on this device (GOLF_GOOGLE_PLAY_USER)"));
            Answer(callback, IsLoggedIn);
        }

        public void ShowAchievementsUI(Action onDismissedCallback)
        {
            foreach (KeyValuePair<string, string> achievement in achievements)
            {
                Debug.Log("[GooglePlay] achievement " + achievement.Key + ": " + achievement.Value);
            }
            if (onDismissedCallback != null)
            {
                onDismissedCallback();
            }
        }

        public void ShowLeaderboardsUI(Action onDismissedCallback)
        {
            foreach (KeyValuePair<string, long> score in scores)
            {
                Debug.Log("[GooglePlay] leaderboard " + score.Key + ": " + score.Value);
            }
            if (onDismissedCallback != null)
            {
                onDismissedCallback();
            }
        }

        public void RevealAchievement(string achievementId, Action<bool> callback)
        {
            Report(achievementId, "revealed", callback);
        }

        public void UnlockAchievement(string achievementId, Action<bool> callback)
        {
            Report(achievementId, "unlocked", callback);
        }

        public void ProgressAchievement(string achievementId, int steps, Action<bool> callback)
        {
            Report(achievementId, "steps " + steps, callback);
        }

        public void ReportScore(string leaderboardId, long score, Action<bool> callback)
        {
            if (IsLoggedIn)
            {
                long best;
                if (!scores.TryGetValue(leaderboardId, out best) || score > best)
                {
                    scores[leaderboardId] = score;
                }
                Debug.Log("[GooglePlay] score " + score + " on " + leaderboardId);
            }
            Answer(callback, IsLoggedIn);
        }

        void Report(string achievementId, string state, Action<bool> callback)
        {
            if (IsLoggedIn && !(achievements.ContainsKey(achievementId) && achievements[achievementId] == "unlocked"))
            {
                achievements[achievementId] = state;
                Debug.Log("[GooglePlay] achievement " + achievementId + " " + state);
            }
            Answer(callback, IsLoggedIn);
        }

        static void Answer(Action<bool> callback, bool success)
        {
            if (callback != null)
            {
                callback(success);
            }
        }
    }
}
