/*
 * Holds one matchmaking attempt: where it started, how long it took, the match id and the outcome.
 * OnMatchMakingStart stamps the start time, OnMatchMakingEnd turns it into Duration, and the
 * result stays Success until the first TimeOut or Quit is set.
 */
namespace GolfAnalyticsUtils.EventsData
{
    public class MatchMakingData
    {
        public enum Result
        {
            Success,
            TimeOut,
            Quit,
        }

        public MatchMakingData()
        {
            Clear();
        }

        /// <summary>
        /// Realtime stamp from the native plugin. It stays 0 after Clear, so ending without a start
        /// measures from app startup.
        /// </summary>
        private float startTime;

        public float Duration { get; private set; }
        public string MatchId { get; private set; }
        public string Placement { get; private set; }
        public Result CurrentResult { get; private set; }

        public void Clear()
        {
            Duration = 0;
            MatchId = string.Empty;
            CurrentResult = MatchMakingData.Result.Success;
            Placement = string.Empty;

            startTime = 0;
        }

        public void OnBotMatchStart(string matchId)
        {
            MatchId = matchId;
        }

        public void OnMatchMakingStart(string placement)
        {
            startTime = PluginsUtils.GetNativeRealtimeSinceStartup();
            Duration = 0;
            Placement = placement;
        }

        public void SetMatchId(string matchId)
        {
            // The first non-empty id wins; for example, SetMatchId("a") then SetMatchId("b") keeps
            // "a" until Clear.
            if (string.IsNullOrEmpty(MatchId))
            {
                MatchId = matchId;
            }
        }

        public void OnMatchMakingEnd()
        {
            // Example: a start at 12.5 s and an end at 20.0 s give a Duration of 7.5.
            Duration = PluginsUtils.GetNativeRealtimeSinceStartup() - startTime;
        }

        public void SetResult(Result result)
        {
            // Do not override Quit with timeout
            if (CurrentResult == Result.Success)
            {
                // Only the first change away from Success sticks, so TimeOut followed by Quit also
                // stays TimeOut.
                CurrentResult = result;
            }
        }
    }
}
