// Stand-in for the game's server: match making on a tier (the players waiting together, else a bot after a wait), a room's match, the match's holes and relays, and its results.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using golf;

namespace GameServer
{
    public partial class Server
    {
        // A room's players called to its match: it starts when all of them have asked for it, or with those who have when the wait is over
        class RoomCall
        {
            public string Pid;
            public int TierId;
            public List<Session> Called = new List<Session>();
            public List<Session> Ready = new List<Session>();
        }

        readonly Dictionary<string, Match> matches = new Dictionary<string, Match>();
        readonly Dictionary<int, List<Session>> tierQueues = new Dictionary<int, List<Session>>();
        readonly Dictionary<Session, DateTime> queuedSince = new Dictionary<Session, DateTime>();
        readonly Dictionary<Session, request_match> challenges = new Dictionary<Session, request_match>();
        readonly Dictionary<string, RoomCall> roomCalls = new Dictionary<string, RoomCall>();
        readonly HashSet<Timer> matchTimers = new HashSet<Timer>();
        ulong lastMatchId;

        // Seconds a lone player waits before a bot takes the empty seat
        static double MatchWait
        {
            get { return MatchSetting("GOLF_SERVER_MATCH_WAIT", 5); }
        }

        // Seconds to wait for an answer: a challenged friend, a room's players, the players' holes being loaded
        static double CallWait
        {
            get { return MatchSetting("GOLF_SERVER_CALL_WAIT", 30); }
        }

        // Seconds between the last player holing out and the next hole
        static double NextHoleDelay
        {
            get { return MatchSetting("GOLF_SERVER_NEXT_HOLE_DELAY", 2); }
        }

        static double MatchSetting(string name, double defaultValue)
        {
            double value;
            return double.TryParse(Environment.GetEnvironmentVariable(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        // Runs the action under the server's lock after some seconds
        void After(double seconds, Action action)
        {
            Timer timer = null;
            timer = new Timer(state =>
            {
                lock (sync)
                {
                    matchTimers.Remove(timer);
                    timer.Dispose();
                    if (running)
                    {
                        action();
                    }
                }
            });
            matchTimers.Add(timer);
            timer.Change(TimeSpan.FromSeconds(Math.Max(0, seconds)), Timeout.InfiniteTimeSpan);
        }

        Match MatchOf(Session session)
        {
            Match match = null;
            return session.MatchId != null && matches.TryGetValue(session.MatchId, out match) ? match : null;
        }

        // The match player (the session's own or a bot it runs) whose messages the session may send
        Match.Player Controlled(Session session, uint playerId, out Match match)
        {
            match = MatchOf(session);
            Match.Player player = match != null ? match.Find(playerId) : null;
            return player != null && !player.Quit && !player.Finished && player.Controller == session ? player : null;
        }

        void SendAll(Match match, req message, Session except = null)
        {
            foreach (Session session in match.Sessions)
            {
                if (session != except)
                {
                    Send(session, message);
                }
            }
        }

        void Decline(Session session)
        {
            if (session.MatchId == null)
            {
                session.TierId = 0;
            }
            Send(session, new req { type = req.type_enum.match_declined });
        }

        // ---- match making ----

        [Reply(req.type_enum.REQUEST_MATCH)]
        void RequestMatch(Session session, req request)
        {
            User user = session.User;
            request_match data = request.request_match_data;
            if (user == null || data == null || session.MatchId != null)
            {
                return;
            }

            RoomCall call = roomCalls.Values.FirstOrDefault(c => c.Called.Contains(session));
            GameConfiguration.Row tier = Config.Find("playerMatchesList", "id", (call != null ? call.TierId : data.tier_id).ToString());
            if (call == null)
            {
                LeaveQueue(session);
            }
            if (tier == null || user.Level < tier.Int("levelLock") || user.Coins < (ulong)Math.Max(0, tier.Int("fee")) || MatchHoles(tier, new List<User> { user }).Count == 0)
            {
                if (call != null)
                {
                    call.Called.Remove(session);
                }
                Decline(session);
                if (call != null)
                {
                    CheckRoomCall(call, false);
                }
                return;
            }

            session.TierId = tier.Int("id");
            if (call != null)
            {
                if (!call.Ready.Contains(session))
                {
                    call.Ready.Add(session);
                }
                CheckRoomCall(call, false);
            }
            else if (!string.IsNullOrEmpty(data.opponent_id))
            {
                Challenge(session, data);
            }
            else
            {
                TierQueue(session.TierId).Add(session);
                queuedSince[session] = DateTime.UtcNow;
                Console.WriteLine("session " + session.Id + ": waits for a match on tier " + session.TierId);
                SendQueue(session.TierId);
                MatchQueue(session.TierId);
            }
        }

        List<Session> TierQueue(int tierId)
        {
            List<Session> queue;
            if (!tierQueues.TryGetValue(tierId, out queue))
            {
                queue = new List<Session>();
                tierQueues[tierId] = queue;
            }
            return queue;
        }

        // The players waiting on the tier are told who waits
        void SendQueue(int tierId)
        {
            users_joined joined = new users_joined();
            List<Session> queue = TierQueue(tierId);
            joined.users_queue.AddRange(queue.Select(s => s.User.Id));
            foreach (Session session in queue)
            {
                Send(session, new req { type = req.type_enum.users_joined_server, users_joined_data = joined });
            }
        }

        // A full table starts at once; the ones waiting start when the first of them has waited long enough, a bot in the empty seat
        void MatchQueue(int tierId)
        {
            List<Session> queue = TierQueue(tierId);
            GameConfiguration.Row tier = Config.Find("playerMatchesList", "id", tierId.ToString());
            int seats = Math.Max(2, Math.Min(4, tier != null ? tier.Int("maxPlayer", 2) : 2));
            while (queue.Count >= seats)
            {
                StartQueued(queue.GetRange(0, seats), tierId);
            }
            if (queue.Count == 0)
            {
                return;
            }

            double waited = (DateTime.UtcNow - queuedSince[queue[0]]).TotalSeconds;
            if (waited >= MatchWait - 0.01)
            {
                StartQueued(new List<Session>(queue), tierId);
            }
            else
            {
                After(MatchWait - waited, () => MatchQueue(tierId));
            }
        }

        void StartQueued(List<Session> players, int tierId)
        {
            foreach (Session session in players)
            {
                TierQueue(tierId).Remove(session);
                queuedSince.Remove(session);
            }
            SendQueue(tierId);
            StartMatch(players, tierId, string.Empty, true);
        }

        // A match against one user: it starts when both have asked for it; the challenged one is told, the challenger declined after the wait
        void Challenge(Session session, request_match data)
        {
            Session opponent = SessionOf(data.opponent_id);
            request_match theirs;
            if (opponent == null || opponent == session || opponent.MatchId != null)
            {
                Decline(session);
            }
            else if (challenges.TryGetValue(opponent, out theirs) && theirs.opponent_id == session.User.Id && theirs.tier_id == data.tier_id)
            {
                challenges.Remove(opponent);
                StartMatch(new List<Session> { opponent, session }, data.tier_id, string.Empty, false);
            }
            else
            {
                challenges[session] = data;
                Send(opponent, new req { type = req.type_enum.match_request, match_request_data = new match_request() });
                After(CallWait, () =>
                {
                    request_match waiting;
                    if (challenges.TryGetValue(session, out waiting) && waiting == data)
                    {
                        challenges.Remove(session);
                        Decline(session);
                    }
                });
            }
        }

        [Reply(req.type_enum.leave_game_queue)]
        void LeaveGameQueue(Session session, req request)
        {
            LeaveQueue(session);
            LeaveMatch(session);
            Send(session, new req { type = req.type_enum.leave_game_queue });
        }

        void LeaveQueue(Session session)
        {
            foreach (KeyValuePair<int, List<Session>> queue in tierQueues)
            {
                if (queue.Value.Remove(session))
                {
                    SendQueue(queue.Key);
                }
            }
            queuedSince.Remove(session);
            challenges.Remove(session);
            foreach (RoomCall call in roomCalls.Values.ToList())
            {
                if (call.Called.Remove(session))
                {
                    call.Ready.Remove(session);
                    CheckRoomCall(call, false);
                }
            }
            if (session.MatchId == null)
            {
                session.TierId = 0;
            }
        }

        // ---- rooms ----

        // The players who accepted a room's match are called to it on the room's tier: each one's REQUEST_MATCH answers (the room's match making page sends it)
        void CallRoomMatch(Room room, List<Session> players)
        {
            // a call with no one in it belongs to no room
            RoomCall call = new RoomCall { Pid = players.Count > 0 ? room.Pid : string.Empty, TierId = room.TierId };
            call.Called.AddRange(players);
            roomCalls[call.Pid] = call;
            After(CallWait, () => CheckRoomCall(call, true));
        }

        void CheckRoomCall(RoomCall call, bool timeUp)
        {
            RoomCall current;
            if (!roomCalls.TryGetValue(call.Pid, out current) || current != call || (!timeUp && !call.Called.All(call.Ready.Contains)))
            {
                return;
            }
            roomCalls.Remove(call.Pid);
            StartMatch(call.Ready, call.TierId, call.Pid, false);
        }

        // The room's match is over (or never started): its members are back in the room
        void EndRoomMatch(string roomPid)
        {
            Room room;
            if (!string.IsNullOrEmpty(roomPid) && rooms.TryGetValue(roomPid, out room))
            {
                room.Status = room_status_changed.status_enum.NOT_PLAYING;
                room.Playing = new List<string>();
                PushRoomStatus(room);
            }
        }

        // ---- the match ----

        // The tier's holes of its environment: those the players' level has downloaded first (holesToDownloadPerPlayerLevel), then the easiest; in order of difficulty
        List<int> MatchHoles(GameConfiguration.Row tier, List<User> players)
        {
            string environment = tier.Str("environment");
            int level = players.Count > 0 ? players.Min(u => u.Level) : 1;
            int difficulty = int.MaxValue;
            List<GameConfiguration.Row> levels = Config.List("holesToDownloadPerPlayerLevel").FindAll(row => row.Int("playerLevel") <= level);
            if (levels.Count > 0)
            {
                difficulty = levels.Max(row => row.Int("difficultyOfHolesToDownload"));
            }
            return Config.List("holesList").FindAll(h => h.Str("environmentId") == environment)
                .OrderBy(h => Math.Max(0, h.Int("difficulty") - difficulty))
                .ThenBy(h => random.Next())
                .Take(Math.Max(1, tier.Int("holesCount", 3)))
                .OrderBy(h => h.Int("difficulty")).ThenBy(h => h.Int("id"))
                .Select(h => h.Int("id")).ToList();
        }

        // The players pay the tier's fee (one who can't is declined) and get the match: its players, holes and rules
        void StartMatch(List<Session> humans, int tierId, string roomPid, bool withBots)
        {
            GameConfiguration.Row tier = Config.Find("playerMatchesList", "id", tierId.ToString());
            int fee = tier != null ? Math.Max(0, tier.Int("fee")) : 0;
            List<Session> players = humans.FindAll(s => sessions.Contains(s) && s.User != null && s.MatchId == null && s.User.Coins >= (ulong)fee);
            List<int> holes = tier != null ? MatchHoles(tier, players.ConvertAll(s => s.User)) : new List<int>();
            foreach (Session session in humans.Except(players))
            {
                Decline(session);
            }
            if (players.Count == 0 || holes.Count == 0 || (!withBots && players.Count < 2))
            {
                players.ForEach(Decline);
                EndRoomMatch(roomPid);
                return;
            }

            Match match = new Match
            {
                Id = (++lastMatchId).ToString(),
                TierId = tierId,
                RoomPid = roomPid,
                Rush = tier.Str("tierGameplay") == "rush",
                Environment = (uint)Math.Max(0, tier.Int("environment")),
                SuddenDeathMs = (long)MatchSetting("GOLF_SERVER_SUDDEN_DEATH_MS", 30000)
            };
            match.Holes.AddRange(holes);
            foreach (Session session in players)
            {
                Spend(session.User, false, fee);
                session.MatchId = match.Id;
                session.TierId = tierId;
                match.Players.Add(new Match.Player { Id = (uint)match.Players.Count + 1, StartPosition = match.Players.Count + 1, DisplayName = session.User.DisplayName, UserId = session.User.Id, Session = session });
            }
            int difficulty = holes.Max(id => { GameConfiguration.Row hole = Config.Find("holesList", "id", id.ToString()); return hole != null ? hole.Int("difficulty") : 0; });
            for (int bots = withBots ? 2 - match.Players.Count : 0; bots > 0; bots--)
            {
                match.Players.Add(new Match.Player
                {
                    Id = (uint)match.Players.Count + 1,
                    StartPosition = match.Players.Count + 1,
                    DisplayName = "Golfer " + random.Next(1000, 10000),
                    Owner = players[0],
                    BotLevel = (ownership_info.level_type)Math.Max(0, Math.Min(2, difficulty))
                });
            }
            matches[match.Id] = match;
            users.Save();
            Console.WriteLine("match " + match.Id + ": tier " + tierId + ", holes " + string.Join(",", holes) + ", players " + string.Join(", ", match.Players.Select(p => p.Id + " " + p.DisplayName + (p.IsBot ? " (bot)" : ""))));

            List<golf_player> seats = match.Players.ConvertAll(p => GolfPlayerOf(p));
            foreach (Match.Player player in match.Players.FindAll(p => !p.IsBot))
            {
                PushCurrencies(player.Session, "match_fee", -fee, 0);
                game_starting starting = new game_starting
                {
                    game_metadata = new game_metadata { tier_id = tierId, room_pid = roomPid },
                    player_match_id = player.Id,
                    match_id = match.Id,
                    sudden_death_time = match.SuddenDeathMs,
                    environment = match.Environment
                };
                starting.players.AddRange(seats);
                starting.holes_sequence.AddRange(match.Holes);
                Send(player.Session, new req { type = req.type_enum.game_starting, game_starting_data = starting });
            }
            // the bots' client gets them while it loads the holes (their agents pick a record once the holes are there)
            foreach (Match.Player bot in match.Players.FindAll(p => p.IsBot))
            {
                GiveBot(match, bot, bot.Owner);
            }
            After(CallWait, () => BeginPlay(match, true));
        }

        static golf_player GolfPlayerOf(Match.Player player)
        {
            golf_player seat = new golf_player { id = player.Id, start_position = (uint)player.StartPosition, display_name = player.DisplayName, user_id = player.UserId, equipped_items = new equipped_items() };
            if (!player.IsBot)
            {
                seat.equipped_items.ball_items.AddRange(player.Session.User.EquippedBallItems);
                seat.equipped_items.clubs.AddRange(player.Session.User.EquippedClubs);
            }
            return seat;
        }

        // A client's holes are loaded: the match starts when every player's are (or when the wait is over, for those ready)
        [Reply(req.type_enum.FIELD_READY)]
        void FieldReady(Session session, req request)
        {
            Match match = MatchOf(session);
            Match.Player player = match != null ? match.Of(session) : null;
            if (player == null || player.Quit || player.Finished)
            {
                return;
            }
            player.FieldReady = true;
            if (match.Started)
            {
                Send(session, new req { type = req.type_enum.FIELD_READY });
                foreach (Match.Player bot in match.Active.FindAll(p => p.IsBot && p.Owner == null))
                {
                    GiveBot(match, bot, session);
                }
                return;
            }
            BeginPlay(match, false);
        }

        void BeginPlay(Match match, bool timeUp)
        {
            List<Match.Player> humans = match.Active.FindAll(p => !p.IsBot);
            if (match.Started || !matches.ContainsKey(match.Id) || (!timeUp && !humans.All(p => p.FieldReady)))
            {
                return;
            }
            match.Started = true;
            match.StartTime = DateTime.UtcNow;
            foreach (Match.Player player in humans.FindAll(p => p.FieldReady))
            {
                Send(player.Session, new req { type = req.type_enum.FIELD_READY });
            }
            foreach (Match.Player bot in match.Active.FindAll(p => p.IsBot))
            {
                Match.Player owner = bot.Owner != null ? match.Of(bot.Owner) : null;
                if (owner == null || !owner.FieldReady || owner.Quit || owner.Finished)
                {
                    GiveBot(match, bot, BotOwner(match, null));
                }
            }
        }

        // The client to run a bot: a player still in the match with its holes loaded, one not paused first
        Session BotOwner(Match match, Session except)
        {
            List<Match.Player> candidates = match.Active.FindAll(p => !p.IsBot && p.Session != except && (p.FieldReady || !match.Started));
            Match.Player owner = candidates.Find(p => !p.Paused) ?? candidates.FirstOrDefault();
            return owner != null ? owner.Session : null;
        }

        // The bot's seat goes to the client (with the bot's level, hole and the record it replays: -1 until its first client picked one)
        void GiveBot(Match match, Match.Player bot, Session owner)
        {
            bot.Owner = owner;
            if (owner == null)
            {
                return;
            }
            int hole = match.HoleOf(bot);
            Send(owner, new req
            {
                type = req.type_enum.CHANGE_OWNERSHIP,
                change_ownership_data = new ownership_info
                {
                    match_id = (int)bot.Id,
                    level = bot.BotLevel,
                    hole_id = hole < match.Holes.Count ? match.Holes[hole] : -1,
                    record_id = bot.RecordId
                }
            });
        }

        void HandOverBots(Match match, Session from)
        {
            foreach (Match.Player bot in match.Players.FindAll(p => p.IsBot && p.Owner == from && !p.Finished))
            {
                GiveBot(match, bot, BotOwner(match, from));
            }
        }

        // The bot's client tells the record its bot replays (kept for the next owner)
        [Reply(req.type_enum.CHANGE_OWNERSHIP)]
        void ChangeOwnership(Session session, req request)
        {
            ownership_info data = request.change_ownership_data;
            Match match = null;
            Match.Player bot = data != null ? Controlled(session, (uint)data.match_id, out match) : null;
            if (bot != null && bot.IsBot && data.record_id >= 0)
            {
                bot.RecordId = data.record_id;
            }
        }

        [Reply(req.type_enum.SHOT_TAKEN)]
        void ShotTaken(Session session, req request)
        {
            Match match = null;
            Match.Player player = request.shot_taken_data != null ? Controlled(session, request.shot_taken_data.match_id, out match) : null;
            if (player == null)
            {
                return;
            }
            if (!player.InHole)
            {
                player.Shots++;
            }
            SendAll(match, request, session);
        }

        [Reply(req.type_enum.STOP_MOVING)]
        void StopMoving(Session session, req request)
        {
            Match match = null;
            Match.Player player = request.stop_moving_data != null ? Controlled(session, request.stop_moving_data.match_id, out match) : null;
            if (player != null)
            {
                SendAll(match, request, session);
            }
        }

        static double Elapsed(Match match)
        {
            return (DateTime.UtcNow - match.StartTime).TotalSeconds;
        }

        // A player holed out: its strokes are its shots on the hole; everybody gets the ranks. Standard: the first one starts the sudden death,
        // the next hole comes when all have holed out or the time is up. Rush: the player goes on to its own next hole.
        [Reply(req.type_enum.hole_completed)]
        void HoleCompleted(Session session, req request)
        {
            hole_completed data = request.hole_completed_data;
            Match match = null;
            Match.Player player = data != null ? Controlled(session, data.match_id, out match) : null;
            if (player == null || !match.Started || player.InHole)
            {
                return;
            }
            int hole = match.HoleOf(player);
            if (hole >= match.Holes.Count || (match.Holes.Contains((int)data.hole_id) && match.Holes[hole] != (int)data.hole_id))
            {
                return;
            }

            int strokes = Math.Max(1, player.Shots);
            player.Strokes.Add(strokes);
            player.Shots = 0;
            player.HoledAt = Elapsed(match);
            if (strokes == 1)
            {
                player.HolesInOne++;
            }
            bool first = false;
            if (!match.Rush)
            {
                player.InHole = true;
                first = match.Active.Count(p => p.InHole) == 1 && match.Active.Exists(p => !p.InHole);
            }

            hole_completed completed = new hole_completed { match_id = player.Id, hole_id = (uint)match.Holes[hole], start_sudden_death = first };
            completed.rank.AddRange(match.Ranks());
            SendAll(match, new req { type = req.type_enum.hole_completed, hole_completed_data = completed });

            if (match.Rush)
            {
                RushHoleDone(match, player);
                return;
            }
            if (first)
            {
                int index = match.HoleIndex;
                After(match.SuddenDeathMs / 1000.0 + 1, () => NextHole(match, index));
            }
            CheckHole(match);
        }

        void CheckHole(Match match)
        {
            if (!match.Rush && match.Started && match.Active.Count > 0 && match.Active.All(p => p.InHole))
            {
                int index = match.HoleIndex;
                After(NextHoleDelay, () => NextHole(match, index));
            }
        }

        // Standard: the ones not holed out score their shots plus one, at least par + 3; everybody goes on; after the last hole the match ends
        void NextHole(Match match, int index)
        {
            if (!matches.ContainsKey(match.Id) || match.HoleIndex != index)
            {
                return;
            }
            GameConfiguration.Row hole = Config.Find("holesList", "id", match.Holes[index].ToString());
            foreach (Match.Player player in match.Active)
            {
                if (!player.InHole)
                {
                    player.Strokes.Add(Math.Max(player.Shots + 1, (hole != null ? hole.Int("par", 3) : 3) + 3));
                    player.HoledAt = Elapsed(match);
                }
                player.InHole = false;
                player.Shots = 0;
            }
            match.HoleIndex++;

            List<player_rank> ranks = match.Ranks();
            foreach (Match.Player player in match.Active.FindAll(p => !p.IsBot))
            {
                next_hole next = new next_hole { match_id = player.Id };
                next.rank.AddRange(ranks);
                Send(player.Session, new req { type = req.type_enum.next_hole, next_hole_data = next });
            }
            if (match.HoleIndex >= match.Holes.Count)
            {
                List<Match.Player> ranked = match.Ranking();
                for (int i = 0; i < ranked.Count; i++)
                {
                    if (!ranked[i].IsBot && !ranked[i].Finished)
                    {
                        Award(match, ranked[i], i + 1);
                    }
                }
                CloseMatch(match);
            }
        }

        // Rush: the player's client (a bot's owner) gets its next hole; one done with the holes has its place, the first done the first place
        void RushHoleDone(Match match, Match.Player player)
        {
            After(NextHoleDelay, () =>
            {
                Session to = player.IsBot ? player.Owner : player.Session;
                if (to != null && sessions.Contains(to) && (!player.IsBot || to.MatchId == match.Id))
                {
                    next_hole next = new next_hole { match_id = player.Id };
                    next.rank.AddRange(match.Ranks());
                    Send(to, new req { type = req.type_enum.next_hole, next_hole_data = next });
                }
            });
            if (player.Strokes.Count < match.Holes.Count)
            {
                return;
            }
            if (player.IsBot)
            {
                player.Finished = true;
            }
            else
            {
                Award(match, player, match.Ranking().IndexOf(player) + 1);
            }
            if (!match.Active.Exists(p => !p.IsBot))
            {
                CloseMatch(match);
            }
        }

        // The player's prize and xp for its place (the tier's prize and xpRewardWin lists), its stats; its client is out of the match
        void Award(Match match, Match.Player player, int rank)
        {
            player.Finished = true;
            User user = player.Session.User;
            GameConfiguration.Row tier = Config.Find("playerMatchesList", "id", match.TierId.ToString());
            List<int> prizes = tier != null ? tier.IntList("prize") : new List<int>();
            List<int> xps = tier != null ? tier.IntList("xpRewardWin") : new List<int>();
            int prize = rank <= prizes.Count ? Math.Max(0, prizes[rank - 1]) : 0;
            int xp = rank <= xps.Count ? Math.Max(0, xps[rank - 1]) : 0;

            ulong coins = user.Coins;
            ulong gems = user.Gems;
            AddCurrency(user, false, prize);
            user.TotalWinnings += prize;
            user.HolesInOne += player.HolesInOne;
            CountGame(user, rank == 1);
            AddXp(user, xp);
            users.Save();
            Console.WriteLine("match " + match.Id + ": " + user.Id + " placed " + rank + ", won " + prize + " coins and " + xp + " xp");
            PushCurrencies(player.Session, "match_prize", (int)(user.Coins - coins), (int)(user.Gems - gems));
            HandOverBots(match, player.Session);
            Release(player.Session);
        }

        void CountGame(User user, bool won)
        {
            user.GamesPlayed++;
            if (won)
            {
                user.GamesWon++;
                user.WinStreak++;
                user.BestWinStreak = Math.Max(user.BestWinStreak, user.WinStreak);
                user.LossStreak = 0;
            }
            else
            {
                user.WinStreak = 0;
                user.LossStreak++;
            }
        }

        static void Release(Session session)
        {
            session.MatchId = null;
            session.TierId = 0;
        }

        void CloseMatch(Match match)
        {
            if (!matches.Remove(match.Id))
            {
                return;
            }
            foreach (Session session in match.Sessions)
            {
                Release(session);
            }
            Console.WriteLine("match " + match.Id + ": over");
            EndRoomMatch(match.RoomPid);
        }

        // ---- leaving, pausing, perks ----

        [Reply(req.type_enum.QUIT_GAME)]
        void QuitGame(Session session, req request)
        {
            LeaveQueue(session);
            LeaveMatch(session);
        }

        // The player leaves (a lost game): the others are told, its bots go to another client; the match goes on without it
        void LeaveMatch(Session session)
        {
            Match match = MatchOf(session);
            Match.Player player = match != null ? match.Of(session) : null;
            if (player == null || player.Quit || player.Finished)
            {
                return;
            }
            player.Quit = true;
            CountGame(session.User, false);
            users.Save();
            Release(session);
            Console.WriteLine("match " + match.Id + ": " + player.DisplayName + " left");
            SendAll(match, new req { type = req.type_enum.QUIT_GAME, quit_game_data = new quit_game { match_id = player.Id } });
            HandOverBots(match, session);
            if (!match.Active.Exists(p => !p.IsBot))
            {
                CloseMatch(match);
            }
            else if (!match.Started)
            {
                BeginPlay(match, false);
            }
            else
            {
                CheckHole(match);
            }
        }

        // A closed connection leaves the queue and the match
        void MatchSessionClosed(Session session)
        {
            LeaveQueue(session);
            LeaveMatch(session);
        }

        [Reply(req.type_enum.minimize_game)]
        void MinimizeGame(Session session, req request)
        {
            Match match = MatchOf(session);
            Match.Player player = match != null ? match.Of(session) : null;
            if (player == null || request.minimize_game_data == null)
            {
                return;
            }
            player.Paused = request.minimize_game_data.pause;
            SendAll(match, new req { type = req.type_enum.minimize_game, minimize_game_data = new minimize_game { pause = player.Paused, match_id = player.Id } }, session);
        }

        // A perk (perksList) the player owns is used up
        [Reply(req.type_enum.consume_perk_request)]
        void ConsumePerk(Session session, req request)
        {
            User user = session.User;
            if (user == null || request.consume_perk_request_data == null)
            {
                return;
            }
            int perk = (int)request.consume_perk_request_data.perk_id;
            if (Config.Find("perksList", "id", perk.ToString()) != null && user.Product(perk) > 0)
            {
                AddProduct(user, perk, -1);
                users.Save();
            }
            Send(session, new req { type = req.type_enum.consume_perk_response });
        }

        // The client's connection timeout on or off (in or out of a game): the stand-in drops no idle connection, so nothing follows from it
        [Reply(req.type_enum.GAME_TIMEOUT_STATE)]
        void GameTimeoutState(Session session, req request)
        {
        }
    }
}
