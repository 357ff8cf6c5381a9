// Stand-in for the game's server: Facebook logins, friends and their presence, the friends-status settings, chat relays and the private challenge rooms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using golf;

namespace GameServer
{
    public partial class Server
    {
        const string FacebookTokenStart = "fb|";
        const int RoomSeats = 6;

        // A private challenge room: its members (the host first to join), the friends invited, and a match start being answered
        public class Room
        {
            public string Pid;
            public string HostId;
            public int TierId = 1;
            public room_status_changed.status_enum Status = room_status_changed.status_enum.NOT_PLAYING;
            public List<string> Joined = new List<string>();
            public List<string> Invited = new List<string>();
            public List<string> Playing = new List<string>();
            public Dictionary<string, bool> StartAnswers = new Dictionary<string, bool>();
            public Timer StartTimer;
        }

        readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        ulong lastRoomId;

        static bool IsFacebookToken(string token)
        {
            return token.StartsWith(FacebookTokenStart, StringComparison.Ordinal);
        }

        // The Facebook token "fb|<user id>|<friend ids>": the user id (null when it names none), and the friends' ids
        static string ParseFacebookToken(string token, out List<string> friends)
        {
            string[] parts = token.Split('|');
            friends = parts.Length > 2 ? parts[2].Split(',').Where(id => id.Length > 0).ToList() : new List<string>();
            return parts.Length > 1 && parts[1].Length > 0 ? parts[1] : null;
        }

        // The user linked to the Facebook token's id (new on its first login), with its friends' ids
        User FacebookUser(string token)
        {
            List<string> friends;
            string facebookId = ParseFacebookToken(token, out friends);
            if (facebookId == null)
            {
                return null;
            }
            User user = users.FindByFacebookId(facebookId);
            if (user == null)
            {
                user = users.CreateGuest(create_session.realm_enum.Fb.ToString());
                LinkFacebook(user, facebookId);
            }
            user.FacebookFriends = friends;
            return user;
        }

        // The first link of a Facebook id to a user brings the login bonus (gems), shown in the next session state
        void LinkFacebook(User user, string facebookId)
        {
            user.FacebookId = facebookId;
            user.Realm = create_session.realm_enum.Fb.ToString();
            user.DisplayName = facebookId;
            int bonus = Config.General("facebookLoginBonus", 20);
            AddCurrency(user, true, bonus);
            user.FacebookBonusToShow = bonus;
        }

        Session SessionOf(User user)
        {
            return user == null ? null : SessionOf(user.Id);
        }

        Session SessionOf(string userId)
        {
            return sessions.LastOrDefault(s => s.User != null && s.User.Id == userId);
        }

        // Friends: the users linked to the Facebook ids the user's token named, or whose tokens named the user's
        List<User> FriendsOf(User user)
        {
            if (string.IsNullOrEmpty(user.FacebookId))
            {
                return new List<User>();
            }
            return users.All().FindAll(u => u.Id != user.Id && !string.IsNullOrEmpty(u.FacebookId)
                && (user.FacebookFriends.Contains(u.FacebookId) || u.FacebookFriends.Contains(user.FacebookId)));
        }

        // Online when the friend has a live session and shows it, and the viewer wants to see it
        List<friend_info> FriendInfos(User viewer)
        {
            List<friend_info> infos = new List<friend_info>();
            foreach (User friend in FriendsOf(viewer))
            {
                Session session = SessionOf(friend);
                bool online = session != null && !friend.HideMyStatus && !viewer.HideFriendsStatus;
                infos.Add(new friend_info
                {
                    user_id = friend.Id,
                    display_name = friend.DisplayName,
                    facebook_id = friend.FacebookId,
                    is_online = online,
                    is_in_same_data_center = true,
                    is_challengable = online && session.MatchId == null
                });
            }
            return infos;
        }

        // The friends list, then the friends who went offline within recentlyOnlineExpirationSeconds
        [Reply(req.type_enum.get_friend_request)]
        void GetFriends(Session session, req request)
        {
            User user = session.User;
            if (user == null)
            {
                return;
            }
            SendFriends(session);
            req recent = new req { type = req.type_enum.RECENTLY_ONLINE_FRIENDS };
            long since = Now() - Config.General("recentlyOnlineExpirationSeconds", 90);
            foreach (User friend in FriendsOf(user))
            {
                if (!user.HideFriendsStatus && !friend.HideMyStatus && SessionOf(friend) == null && friend.LastOnline >= since)
                {
                    recent.recently_online_friends_data.Add(new friend_info { user_id = friend.Id, display_name = friend.DisplayName, facebook_id = friend.FacebookId });
                }
            }
            Send(session, recent);
        }

        void SendFriends(Session session)
        {
            req reply = new req { type = req.type_enum.get_friend_response };
            reply.get_friend_response_data.AddRange(FriendInfos(session.User));
            Send(session, reply);
        }

        // Presence: the user's online friends who receive friends' status get their list again, and are told when it came online
        void NotifyFriends(User user, bool cameOnline)
        {
            foreach (User friend in FriendsOf(user))
            {
                Session session = SessionOf(friend);
                if (session == null || friend.HideFriendsStatus)
                {
                    continue;
                }
                SendFriends(session);
                if (cameOnline)
                {
                    Send(session, new req { type = req.type_enum.FRIEND_ONLINE, friend_online_data = new friend_info { user_id = user.Id, display_name = user.DisplayName, facebook_id = user.FacebookId } });
                }
            }
        }

        void OnUserOnline(Session session)
        {
            if (!session.User.HideMyStatus)
            {
                NotifyFriends(session.User, true);
            }
        }

        // A closed connection: the user (unless still online elsewhere) leaves its room and goes offline for its friends
        void SessionClosed(Session session)
        {
            User user = session.User;
            if (user == null || SessionOf(user) != null)
            {
                return;
            }
            foreach (Room room in rooms.Values.ToList())
            {
                if (room.Joined.Contains(user.Id) || room.Invited.Contains(user.Id))
                {
                    LeaveRoom(room, user.Id);
                }
            }
            user.LastOnline = Now();
            users.Save();
            if (!user.HideMyStatus)
            {
                NotifyFriends(user, false);
            }
        }

        [Reply(req.type_enum.UPDATE_SETTINGS)]
        void UpdateSettings(Session session, req request)
        {
            User user = session.User;
            if (user == null)
            {
                return;
            }
            bool wasHidden = user.HideMyStatus;
            bool wasBlind = user.HideFriendsStatus;
            foreach (setting item in request.update_settings_data)
            {
                bool value = item.value != null && item.value.bool_value;
                if (item.name == setting.setting_enum.SHOULD_NOT_SEND_MY_STATUS)
                {
                    user.HideMyStatus = value;
                }
                else if (item.name == setting.setting_enum.SHOULD_NOT_RECEIVE_FRIENDS_STATUS)
                {
                    user.HideFriendsStatus = value;
                }
            }
            users.Save();
            if (wasHidden != user.HideMyStatus)
            {
                NotifyFriends(user, !user.HideMyStatus);
            }
            if (wasBlind != user.HideFriendsStatus)
            {
                SendFriends(session);
            }
        }

        // Match chat goes to the other players of the sender's match
        [Reply(req.type_enum.CHAT_MESSAGE)]
        void ChatMessage(Session session, req request)
        {
            if (session.MatchId == null || request.chat_message_notification_data == null)
            {
                return;
            }
            foreach (Session other in sessions)
            {
                if (other != session && other.MatchId == session.MatchId)
                {
                    Send(other, request);
                }
            }
        }

        // ---- rooms ----

        Room RoomOf(string userId)
        {
            return rooms.Values.FirstOrDefault(room => room.Joined.Contains(userId));
        }

        void SendRoomResponse(Session session, room_response.response_to_enum type, room_response.result_enum result, string roomPid)
        {
            Send(session, RoomResponse(type, result, roomPid));
        }

        static req RoomResponse(room_response.response_to_enum type, room_response.result_enum result, string roomPid)
        {
            return new req { type = req.type_enum.ROOM_GENERIC_RESPONSE, room_response_data = new room_response { type = type, result = result, room_pid = roomPid } };
        }

        // To each member of the room online, but the one excepted
        void SendRoom(Room room, req message, Session except = null)
        {
            foreach (string userId in room.Joined)
            {
                Session member = SessionOf(userId);
                if (member != null && member != except)
                {
                    Send(member, message);
                }
            }
        }

        // Every member gets the room as it is now; a countdown (milliseconds) asks them to answer a match start
        void PushRoomStatus(Room room, int countdown = 0)
        {
            room_status_changed status = new room_status_changed
            {
                room_pid = room.Pid,
                tier_id = room.TierId,
                room_status = room.Status,
                host_id = room.HostId,
                countdown = countdown
            };
            status.joined_users.AddRange(room.Joined);
            status.invited_users.AddRange(room.Invited);
            status.playing_users.AddRange(room.Playing);
            SendRoom(room, new req { type = req.type_enum.ROOM_STATUS_CHANGED, room_status_changed_data = status });
        }

        [Reply(req.type_enum.ROOM_CREATE_REQUEST)]
        void RoomCreate(Session session, req request)
        {
            if (session.User == null)
            {
                return;
            }
            Room old = RoomOf(session.User.Id);
            if (old != null)
            {
                LeaveRoom(old, session.User.Id);
            }
            Room room = new Room { Pid = "room-" + (++lastRoomId) + "-" + session.User.Id, HostId = session.User.Id };
            room.Joined.Add(session.User.Id);
            rooms[room.Pid] = room;
            SendRoomResponse(session, room_response.response_to_enum.REQUEST_CREATE_ROOM, room_response.result_enum.SUCCESS, room.Pid);
        }

        // The host invites a friend: the invite goes to the friend's session; a friend offline cannot be invited
        [Reply(req.type_enum.ROOM_SEND_REQUEST_INVITE_USER)]
        void RoomInvite(Session session, req request)
        {
            room_invite_request data = request.room_invite_request_data;
            Room room;
            if (session.User == null || data == null || !rooms.TryGetValue(data.room_pid, out room) || room.HostId != session.User.Id)
            {
                return;
            }
            Session friend = SessionOf(data.friend_id);
            if (friend != null && !room.Joined.Contains(data.friend_id) && !room.Invited.Contains(data.friend_id)
                && room.Joined.Count + room.Invited.Count < RoomSeats)
            {
                room.Invited.Add(data.friend_id);
                Send(friend, new req
                {
                    type = req.type_enum.ROOM_SEND_REQUEST_INVITE_USER,
                    room_invite_request_data = new room_invite_request { room_pid = room.Pid, host_id = room.HostId, friend_id = data.friend_id }
                });
            }
            PushRoomStatus(room);
        }

        [Reply(req.type_enum.ROOM_RESPONSE_REQUEST_INVITE_USER)]
        void RoomInviteResponse(Session session, req request)
        {
            room_invite_response data = request.room_invite_response_data;
            if (session.User == null || data == null)
            {
                return;
            }
            string userId = session.User.Id;
            Room room;
            if (!rooms.TryGetValue(data.room_pid, out room) || !room.Invited.Contains(userId))
            {
                SendRoomResponse(session, room_response.response_to_enum.REQUEST_INVITE_RESPONSE, room_response.result_enum.FAIL_CONNECTION, data.room_pid);
                return;
            }
            room.Invited.Remove(userId);
            if (data.accept)
            {
                Room old = RoomOf(userId);
                if (old != null)
                {
                    LeaveRoom(old, userId);
                }
                room.Joined.Add(userId);
            }
            SendRoomResponse(session, room_response.response_to_enum.REQUEST_INVITE_RESPONSE, room_response.result_enum.SUCCESS, room.Pid);
            PushRoomStatus(room);
        }

        // The host changes the room's tier
        [Reply(req.type_enum.ROOM_STATUS_CHANGED)]
        void RoomTier(Session session, req request)
        {
            room_status_changed data = request.room_status_changed_data;
            Room room;
            if (session.User == null || data == null || !rooms.TryGetValue(data.room_pid, out room) || room.HostId != session.User.Id)
            {
                return;
            }
            if (Config.Find("playerMatchesList", "id", data.tier_id.ToString()) != null)
            {
                room.TierId = data.tier_id;
            }
            PushRoomStatus(room);
        }

        [Reply(req.type_enum.ROOM_LEAVE_ROOM_REQUEST)]
        void RoomLeave(Session session, req request)
        {
            Room room;
            if (session.User == null || request.room_leave_data == null || !rooms.TryGetValue(request.room_leave_data.room_pid, out room))
            {
                return;
            }
            LeaveRoom(room, session.User.Id);
            SendRoomResponse(session, room_response.response_to_enum.REQUEST_LEAVE_ROOM, room_response.result_enum.SUCCESS, room.Pid);
        }

        // The host's leaving hands the room to the next member; the last one's leaving closes it
        void LeaveRoom(Room room, string userId)
        {
            room.Joined.Remove(userId);
            room.Invited.Remove(userId);
            room.Playing.Remove(userId);
            room.StartAnswers.Remove(userId);
            if (room.Joined.Count == 0)
            {
                CloseRoom(room);
                return;
            }
            if (room.HostId == userId)
            {
                room.HostId = room.Joined[0];
            }
            if (room.Status == room_status_changed.status_enum.WAITING_MATCH_START && room.Joined.All(room.StartAnswers.ContainsKey))
            {
                ResolveMatchStart(room);
                return;
            }
            PushRoomStatus(room);
        }

        void CloseRoom(Room room)
        {
            if (room.StartTimer != null)
            {
                room.StartTimer.Dispose();
                room.StartTimer = null;
            }
            rooms.Remove(room.Pid);
        }

        // The host asks to start: every member is asked (the countdown), the answers decide when all are in or the time is up
        [Reply(req.type_enum.ROOM_START_MATCH_REQUEST)]
        void RoomStartMatch(Session session, req request)
        {
            room_start_match_request data = request.room_start_match_request_data;
            Room room;
            if (session.User == null || data == null || !rooms.TryGetValue(data.room_pid, out room) || room.HostId != session.User.Id)
            {
                return;
            }
            if (room.Joined.Count < 2 || room.Status == room_status_changed.status_enum.WAITING_MATCH_START)
            {
                SendRoomResponse(session, room_response.response_to_enum.REQUEST_START_MATCH, room_response.result_enum.FAIL_CONNECTION, room.Pid);
                return;
            }
            int seconds = Config.General("roomStartMatchCountdownSeconds", 15);
            room.Status = room_status_changed.status_enum.WAITING_MATCH_START;
            room.StartAnswers.Clear();
            room.StartTimer = new Timer(OnRoomStartTimeUp, room, TimeSpan.FromSeconds(seconds), Timeout.InfiniteTimeSpan);
            SendRoomResponse(session, room_response.response_to_enum.REQUEST_START_MATCH, room_response.result_enum.SUCCESS, room.Pid);
            PushRoomStatus(room, seconds * 1000);
        }

        [Reply(req.type_enum.ROOM_START_MATCH_RESPONSE)]
        void RoomStartMatchResponse(Session session, req request)
        {
            if (session.User == null || request.room_start_match_response_data == null)
            {
                return;
            }
            Room room = RoomOf(session.User.Id);
            if (room == null || room.Status != room_status_changed.status_enum.WAITING_MATCH_START)
            {
                return;
            }
            room.StartAnswers[session.User.Id] = request.room_start_match_response_data.accept;
            if (room.Joined.All(room.StartAnswers.ContainsKey))
            {
                ResolveMatchStart(room);
            }
        }

        void OnRoomStartTimeUp(object state)
        {
            lock (sync)
            {
                Room room = (Room)state;
                if (running && rooms.ContainsKey(room.Pid) && room.Status == room_status_changed.status_enum.WAITING_MATCH_START)
                {
                    ResolveMatchStart(room);
                }
            }
        }

        // Two or more accepted: they start match making together; else the start is called off for everyone
        void ResolveMatchStart(Room room)
        {
            if (room.StartTimer != null)
            {
                room.StartTimer.Dispose();
                room.StartTimer = null;
            }
            List<string> accepted = room.Joined.FindAll(id => room.StartAnswers.ContainsKey(id) && room.StartAnswers[id]);
            room.StartAnswers.Clear();
            if (accepted.Count < 2)
            {
                room.Status = room_status_changed.status_enum.NOT_PLAYING;
                SendRoom(room, RoomResponse(room_response.response_to_enum.REQUEST_START_MATCH_RESPONSE, room_response.result_enum.FAIL_CONNECTION, room.Pid));
                PushRoomStatus(room);
                return;
            }

            room.Status = room_status_changed.status_enum.STARTED_MATCH_MAKING;
            room.Playing = accepted;
            PushRoomStatus(room);
            CallRoomMatch(room, accepted.Select(SessionOf).Where(s => s != null).ToList());
        }

        // Room chat goes to the room's other members
        [Reply(req.type_enum.ROOM_SEND_CHAT_MESSAGE)]
        void RoomChat(Session session, req request)
        {
            Room room = session.User != null ? RoomOf(session.User.Id) : null;
            if (room == null || request.room_chat_message_data == null)
            {
                return;
            }
            request.room_chat_message_data.user_id = session.User.Id;
            SendRoom(room, request, session);
        }
    }
}
