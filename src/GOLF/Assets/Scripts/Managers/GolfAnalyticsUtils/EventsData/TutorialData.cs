/*
 * Holds the tutorial event fields for one tutorial state: whether the user paid, how many wrong
 * shots were taken, how the state ended, and the state type. Callbacks fill it during play; the
 * owner sets StateType just before posting and then calls Clear.
 */
using System;

namespace GolfAnalyticsUtils.EventsData
{
    public class TutorialData
    {
        public TutorialData()
        {
            Clear();
        }

        public bool UserPaid { get; private set; }
        public int WrongShots { get; private set; }
        /// <summary>
        /// None until a game end, abort or connection loss; each later call overwrites it, so Quit
        /// followed by OnGameEnded(true) becomes Win.
        /// </summary>
        public Result CurrentResult { get; private set; }
        /// <summary>
        /// Has a public setter because the owner assigns it from TutorialManager; it is null after
        /// Clear.
        /// </summary>
        public Type StateType { get; set; }

        public void Clear()
        {
            UserPaid = false;
            WrongShots = 0;
            CurrentResult = Result.None;
            StateType = null;
        }

        public void OnWrongShot()
        {
            WrongShots++;
        }

        public void OnUserPayToOpen()
        {
            UserPaid = true;
        }

        public void OnConnectionLost()
        {
            CurrentResult = Result.ConnectionLost;
        }

        public void OnGameEnded(bool wasFirstInRank)
        {
            // Only a first-place finish counts as a win.
            if (wasFirstInRank)
            {
                CurrentResult = Result.Win;
            }
            else
            {
                CurrentResult = Result.Lose;
            }
        }

        public void OnGameAborted()
        {
            CurrentResult = Result.Quit;
        }

        public void OnPayedToOpen()
        {
            UserPaid = true;
        }

        public enum Result
        {
            None,
            Win,
            Lose,
            Quit,
            ConnectionLost,
        }
    }
}
