/*
 * Two implementations of GameSocialPlatformImplementation, one for Android and one fake. The
 * Android one forwards each call to the GooglePlayServicesManager singleton. The fake reports a
 * logged-in user and calls each callback at once with true, or at once with no argument for the
 * UI-dismissed callbacks. This lets flows finish without any service. GolfSocialPlatformManager
 * adds the fake in the editor and the Android one in Android builds.
 */
using UnityEngine;
using System;
using Dalvitix_GooglePlayServices;

namespace LorreLio.Implementations
{
    public class AndroidGameSocialPlatformImplementation : MonoBehaviour, GameSocialPlatformImplementation
    {
        const bool LOGS_ARE_ENABLED = false;

        public bool IsLoggedIn
        {
            get { return GooglePlayServicesManager.Instance.IsLoggedIn; }
        }

        public void Init()
        {
            GooglePlayServicesManager.Instance.Init();
        }

        public void LogIn(Action<bool> callback)
        {
            GooglePlayServicesManager.Instance.LogIn(callback);
        }

        /// <summary>
        /// Resuming the application needs no action here.
        /// </summary>
        public void OnApplicationResumed() { }

        public void ShowAchievementsUI(Action onDismissedCallback)
        {
            GooglePlayServicesManager.Instance.ShowAchievementsUI(onDismissedCallback);
        }

        public void RevealAchievement(string achievementId, Action<bool> callback)
        {
            GooglePlayServicesManager.Instance.RevealAchievement(achievementId, callback);
        }

        public void UnlockAchievement(string achievementId, Action<bool> callback)
        {
            GooglePlayServicesManager.Instance.UnlockAchievement(achievementId, callback);
        }

        public void ProgressAchievement(string achievementId, float value, Action<bool> callback)
        {
            // The float progress is floored to an int before forwarding, so 2.9 becomes 2 and -0.5
            // becomes -1.
            GooglePlayServicesManager.Instance.ProgressAchievement(achievementId, Mathf.FloorToInt(value), callback);
        }

        public void ShowLeaderboardsUI(Action onDismissedCallback)
        {
            GooglePlayServicesManager.Instance.ShowLeaderboardsUI(onDismissedCallback);
        }

        public void ReportScore(string leaderboardId, long score, Action<bool> callback)
        {
            GooglePlayServicesManager.Instance.ReportScore(leaderboardId, score, callback);
        }

        /// <summary>
        /// Calls are removed unless UNITY_EDITOR or DALVITIX_DEBUG is defined, and the body is
        /// empty.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        [System.Diagnostics.Conditional("DALVITIX_DEBUG")]
        static void Log(string logStr)
        {
        }
    }


    public class FakeGameSocialPlatformImplementation : MonoBehaviour, GameSocialPlatformImplementation
    {
        public bool IsLoggedIn
        {
            // Always true, so callers that require a login never take their logged-out path with
            // this implementation.
            get { return true; }
        }

        public void Init()
        {
        }

        public void LogIn(Action<bool> callback)
        {
            // The callback runs before LogIn returns, and a null callback is skipped.
            if(callback != null)
            {
                callback(true);
            }
        }

        public void OnApplicationResumed() { }

        public void ShowAchievementsUI(Action onDismissedCallback)
        {
            // No UI is shown; the dismissed callback fires immediately.
            if(onDismissedCallback != null)
            {
                onDismissedCallback();
            }
        }

        public void RevealAchievement(string achievementId, Action<bool> callback)
        {
            if(callback != null)
            {
                callback(true);
            }
        }

        public void UnlockAchievement(string achievementId, Action<bool> callback)
        {
            if(callback != null)
            {
                callback(true);
            }
        }

        public void ProgressAchievement(string achievementId, float value, Action<bool> callback)
        {
            if(callback != null)
            {
                callback(true);
            }
        }

        public void ShowLeaderboardsUI(Action onDismissedCallback)
        {
            if(onDismissedCallback != null)
            {
                onDismissedCallback();
            }
        }

        public void ReportScore(string leaderboardId, long score, Action<bool> callback)
        {
            if(callback != null)
            {
                callback(true);
            }
        }
    }
}
