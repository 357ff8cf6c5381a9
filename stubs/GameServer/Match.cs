// Stand-in for the game's server: one match, its players (the clients' players and the bots a client runs) and their strokes on each hole.
using System;
using System.Collections.Generic;
using System.Linq;
using golf;

namespace GameServer
{
    public class Match
    {
        public class Player
        {
            public uint Id;
            public int StartPosition;
            public string DisplayName;
            public string UserId = string.Empty;
            // The player's client; null for a bot
            public Session Session;
            // The client that runs a bot, the bot's level and the record it replays (reported by its client)
            public Session Owner;
            public ownership_info.level_type BotLevel;
            public int RecordId = -1;
            public bool FieldReady;
            public bool Paused;
            public bool Quit;
            // Done with the match: its results are given
            public bool Finished;
            public int Shots;
            public bool InHole;
            // Strokes of each hole played
            public List<int> Strokes = new List<int>();
            // Seconds from the match's start when it last holed out
            public double HoledAt;
            public int HolesInOne;

            public bool IsBot
            {
                get { return Session == null; }
            }

            // The client whose messages move this player
            public Session Controller
            {
                get { return IsBot ? Owner : Session; }
            }
        }

        public string Id;
        public int TierId;
        public string RoomPid = string.Empty;
        public bool Rush;
        public uint Environment;
        public List<int> Holes = new List<int>();
        public long SuddenDeathMs;
        public List<Player> Players = new List<Player>();
        // Standard: the hole everybody plays (rush: each player's own count of holes played)
        public int HoleIndex;
        public bool Started;
        public DateTime StartTime;

        // Players still in the match
        public List<Player> Active
        {
            get { return Players.FindAll(p => !p.Quit && !p.Finished); }
        }

        // The clients still in the match
        public List<Session> Sessions
        {
            get { return Active.FindAll(p => !p.IsBot).ConvertAll(p => p.Session); }
        }

        public Player Find(uint id)
        {
            return Players.Find(p => p.Id == id);
        }

        public Player Of(Session session)
        {
            return Players.Find(p => p.Session == session);
        }

        // The hole a player is on: its own in a rush, the match's otherwise
        public int HoleOf(Player player)
        {
            return Rush ? player.Strokes.Count : HoleIndex;
        }

        // Standard: the strokes so far (fewer is better); rush: the holes played
        public int Points(Player player)
        {
            return Rush ? player.Strokes.Count : player.Strokes.Sum();
        }

        // Players by rank: more holes played first, then fewer strokes (standard), then who holed out first
        public List<Player> Ranking()
        {
            List<Player> ranked = Players.FindAll(p => !p.Quit);
            ranked.Sort((a, b) =>
            {
                int order = b.Strokes.Count.CompareTo(a.Strokes.Count);
                if (order == 0 && !Rush)
                {
                    order = Points(a).CompareTo(Points(b));
                }
                if (order == 0)
                {
                    order = a.HoledAt.CompareTo(b.HoledAt);
                }
                return order != 0 ? order : a.Id.CompareTo(b.Id);
            });
            return ranked;
        }

        public List<player_rank> Ranks()
        {
            List<Player> ranked = Ranking();
            List<player_rank> ranks = new List<player_rank>();
            for (int i = 0; i < ranked.Count; i++)
            {
                ranks.Add(new player_rank { match_id = ranked[i].Id, points = Points(ranked[i]), position = i + 1 });
            }
            return ranks;
        }
    }
}
