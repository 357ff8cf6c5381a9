/*
 * Records one match for the client_match event: its id and, for each hole in play order, the shot
 * count and whether the hole was reached. OnGameStarting resets the record and sets the id.
 * OnNextHole opens a new hole that receives the following OnShot and OnHoleReached calls, which do
 * nothing before the first hole.
 */
using System.Collections.Generic;

namespace GolfAnalyticsUtils.EventsData
{
    public class MatchData
    {
        public MatchData()
        {
            // Holes is created once and only cleared afterwards, so the same list instance is kept
            // across matches.
            Holes = new List<Hole>();
            Clear();
        }

        /// <summary>
        /// The latest hole added by OnNextHole, or null after Clear.
        /// </summary>
        Hole currentHole;

        public string MatchId { get; private set; }
        public List<Hole> Holes { get; private set; }

        public void Clear()
        {
            MatchId = string.Empty;
            Holes.Clear();
            currentHole = null;
        }

        public void OnGameStarting(string matchId)
        {
            Clear();
            MatchId = matchId;
        }

        public void OnNextHole(string holeName)
        {
            currentHole = new Hole(holeName);
            // Each call appends, so a hole name assigned twice produces two entries.
            Holes.Add(currentHole);
        }

        public void OnShot()
        {
            if (currentHole != null)
            {
                currentHole.OnShot();
            }
        }

        public void OnHoleReached()
        {
            if (currentHole != null)
            {
                currentHole.OnReached();
            }
        }

        public class Hole
        {
            public Hole(string id)
            {
                Id = id;
                NumShots = 0;
                DidScore = false;
            }

            public string Id { get; private set; }
            public int NumShots { get; private set; }
            public bool DidScore { get; private set; }

            public void OnShot()
            {
                ++NumShots;
            }

            public void OnReached()
            {
                // Stays true once set; for example, three shots followed by reaching the hole give
                // NumShots 3 and DidScore true.
                DidScore = true;
            }
        }
    }
}
