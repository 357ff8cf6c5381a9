/*
 * The contract that a platform-specific social service implements: login state, sign-in,
 * achievements and leaderboards. Operations report their outcome through a callback rather than a
 * return value, and the UI methods call back when the native screen is dismissed.
 */
using System;

namespace LorreLio.Implementations
{
    public interface GameSocialPlatformImplementation
    {
        bool IsLoggedIn { get; }

        void Init();

        void LogIn(Action<bool> callback);

        void OnApplicationResumed();

        void ShowAchievementsUI(Action onDismissedCallback);

        void RevealAchievement(string achievementId, Action<bool> callback);

        void UnlockAchievement(string achievementId, Action<bool> callback);

        /// <summary>
        /// The value is passed through unchanged; its range depends on the implementation.
        /// </summary>
        void ProgressAchievement(string achievementId, float value, Action<bool> callback);

        void ShowLeaderboardsUI(Action onDismissedCallback);

        void ReportScore(string leaderboardId, long score, Action<bool> callback);
    }
}
