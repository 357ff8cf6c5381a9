/*
 * Tracks the local player's friend-challenge room: its seats, tier, match status, the users
 * already playing, one chat message per user and filtered match results. Incoming server updates
 * arrive through the Update* and On* methods. These change the Room and the cached fields and then
 * raise the public delegates. Outgoing actions go through the OnRoom* senders. Clear resets
 * everything to the no-room state and runs on construction, on a new session state and after
 * leaving a room. The match-start flow works in four steps: the host calls RequestRoomMatchStart,
 * the server timer arrives in UpdateMatchRequestTimer, RespondToRoomMatchStart records the
 * player's choice, and UpdateMatchStatus starts matchmaking if the player accepted.
 */
using System.Collections.Generic;
using System.Linq;
using MovementEffects;
using UnityEngine;

public class FriendsChallenges
{
    public struct ChallengeTierInfo
    {
        public int tierIndex;
        public GameManager.GameplayTypes gameMode;
    }

    public const int NUM_SEATS_PER_ROOM = 6;

    /// <summary>
    /// Null means the player has no challenge room; HasRoom reports exactly this.
    /// </summary>
    private Room room;
    /// <summary>
    /// Ids of room users already in a match; UpdatePlayingUsers replaces the whole list, and these
    /// users' chat messages are filtered out.
    /// </summary>
    private List<string> playingUsers;
    /// <summary>
    /// Holds at most one message per user id, because OnChatMessageReceived replaces an earlier
    /// message from the same user.
    /// </summary>
    private List<ChatManager.ChatMessageInfo> chatMessages;

    private int tierId;
    private golf.room_status_changed.status_enum matchStatus;
    /// <summary>
    /// Absolute deadline on the realtime clock, or -1 when no match-start request is pending.
    /// </summary>
    private float matchTimeOut;

    private CustomLogger logger;
    
    public delegate void UpdateTierIdDelegate(ChallengeTierInfo tierInfo);
    public delegate void UpdateUsersStatusDelegate(List<Seat> usersStatus);
    public delegate void UpdateMatchStatusDelegate(golf.room_status_changed.status_enum status);
    public delegate void UpdateHostIdDelegate(string hostId);
    public delegate void UpdatePlayingUsersDelegate(List<string> users);
    public delegate void UpdateStartMatchAbortedDelegate(bool isHost);
    public delegate void UpdateUserHasJoinedDelegate(int previousCount, int currentCount);

    public UpdateUsersStatusDelegate OnUsersStatusUpdated;
    public UpdateTierIdDelegate OnTierIdUpdated;
    public UpdateMatchStatusDelegate OnMatchStatusChanged;
    public UpdateHostIdDelegate OnHostIdUpdated;
    public UpdatePlayingUsersDelegate OnPlayingUsersUpdated;
    public UpdateStartMatchAbortedDelegate OnStartMatchAborted;
    public UpdateUserHasJoinedDelegate OnUserHasJoined;
    public System.Action OnUsersInfoUpdated;
    
    public bool HasRoom { get { return (room != null); } }
    /// <summary>
    /// RoomHostId, RoomId and RoomSeats dereference room, so read them only while HasRoom is true.
    /// </summary>
    public string RoomHostId { get { return room.HostId; } }
    public string RoomId { get { return room.RoomId; } }
    public List<Seat> RoomSeats { get { return room.GetSeatsStatus(); } }

    /// <summary>
    /// Set by RespondToRoomMatchStart and read by UpdateMatchStatus, which resets it after any
    /// status update for the current room.
    /// </summary>
    private bool choseToPlayMatch;

    /// <summary>
    /// Occupied-seat count last passed to OnUserHasJoined; it starts at 1 for the host's own seat.
    /// </summary>
    private int usersJoinedCount;

    private MatchResultsData lastMatchResults;

    /// <summary>
    /// Ids already removed from lastMatchResults; they stay excluded even if the user later sits in
    /// a seat again.
    /// </summary>
    private List<string> quittedPlayers = new List<string>();

    public FriendsChallenges()
    {
        logger = new CustomLogger(RichTextTag.AddRichTextTags("FriendsChallenges: ", RichTextTag.Bold(), RichTextTag.Color(Color.cyan)),
            Color.red);

        // On the first run the lists are still null, so Clear creates them.
        Clear();
    }

    public void OnSessionStateReceived()
    {
        Clear();
    }

    public void Clear()
    {
        if (room != null)
        {
            room.Clear();
        }
        room = null;

        // Once created, the lists are cleared in place rather than replaced, so a list returned
        // earlier by GetChatMessages comes back empty after Clear.
        if (playingUsers != null)
        {
            playingUsers.Clear();
        }
        else
        {
            playingUsers = new List<string>();
        }

        if (chatMessages != null)
        {
            chatMessages.Clear();
        }
        else
        {
            chatMessages = new List<ChatManager.ChatMessageInfo>();
        }

        ResetMatchRequestTimer();
        tierId = 1;
        matchStatus = golf.room_status_changed.status_enum.NOT_PLAYING;
        choseToPlayMatch = false;
        usersJoinedCount = 1;
        lastMatchResults = null;
        quittedPlayers.Clear();

        // Fires with NOT_PLAYING even when the status was already NOT_PLAYING; during construction
        // no listener is attached yet.
        if (OnMatchStatusChanged != null)
        {
            OnMatchStatusChanged(matchStatus);
        }
    }

    public void Challenge(string userId)
    {
        Log("Challenge - userId: " + userId + " - HasRoom: " + HasRoom);

        // Without a room, creation is asynchronous, and the invite is sent from the creation
        // callback instead.
        if (!HasRoom)
        {
            CreateRoomAndInvite(userId);
            return;
        }

        InviteUser(userId);
    }

    public void SendChangeTier(int tierId)
    {
        // Sends only when the tier actually changes. It needs a room because it reads room.RoomId.
        if (tierId != this.tierId)
        {
            this.tierId = tierId;
            Log("SendChangeTier - tierId: " + tierId);

            OnRoomStatusChanged.SendTier(room.RoomId, tierId);
        }
    }

    public int GetCurrentTierId()
    {
        return tierId;
    }

    public ChallengeTierInfo GetCurrentTierInfo()
    {
        return ConvertTierIdToInfo(tierId);
    }

    public golf.room_status_changed.status_enum GetCurrentMatchStatus()
    {
        return matchStatus;
    }

    public bool IsHostAndWaitingForMatch()
    {
         return room != null && room.HostId == PlayerData.Instance.CoreDetails.Id
                  && matchStatus == golf.room_status_changed.status_enum.WAITING_MATCH_START;
    }

    /// <summary>
    /// Treats having no room as being host, unlike IsHostAndWaitingForMatch, which needs a room to
    /// return true.
    /// </summary>
    public bool PlayerIsHost()
    {
        return room == null || room.HostId == PlayerData.Instance.CoreDetails.Id;
    }

    public float GetMatchRequestTimeOut()
    {
        // With no room the deadline is reset to -1 first, so a stale value is never returned.
        if (room == null)
        {
            ResetMatchRequestTimer();
        }

        return matchTimeOut;
    }

    public List<string> GetPlayingUsers()
    {
        return playingUsers;
    }

    public List<ChatManager.ChatMessageInfo> GetChatMessages()
    {
        return chatMessages;
    }

    public MatchResultsData GetLastMatchResults()
    {
        return lastMatchResults;
    }

    public void UpdateLastMatchResults()
    {
        lastMatchResults = GameManager.Instance.LastMatchResults;
        FilterLastMatchResults();
    }

    public void ClearLastMatchResults()
    {
        lastMatchResults = null;
        quittedPlayers.Clear();
    }

    /// <summary>
    /// Walks Ranks backwards so that RemoveAt does not skip the next entry. A rank is dropped if
    /// its Player is null, if its id has no seat (reserved or occupied), or if the id was dropped
    /// before. For example, with ranks A, B, C and seats for A and C, B is removed and recorded. A
    /// later UpdateLastMatchResults drops B again even if B has rejoined. This method needs a room,
    /// because RoomSeats dereferences it.
    /// </summary>
    private void FilterLastMatchResults()
    {
        if (lastMatchResults == null)
        {
            return;
        }

        for (int i = lastMatchResults.Ranks.Count - 1; i >= 0; i--)
        {
            PlayerInRankData rankData = lastMatchResults.Ranks[i];
            bool playerWasAlreadyFilteredOut = quittedPlayers.Contains(rankData.PlayerLongUserId);
            if (rankData.Player == null || playerWasAlreadyFilteredOut || RoomSeats.Exists(o => o.UserId == rankData.PlayerLongUserId) == false)
            {
                if (!playerWasAlreadyFilteredOut)
                {
                    quittedPlayers.Add(rankData.PlayerLongUserId);
                }

                lastMatchResults.Ranks.RemoveAt(i);
            }
        }
    }

    private void CreateRoomAndInvite(string userId)
    {
        Log("CreateRoomAndInvite - userId: " + userId);
        // The status is set before the create request completes and is not announced through
        // OnMatchStatusChanged.
        matchStatus = golf.room_status_changed.status_enum.NOTIFICATION_SENT;
        OnRoomCreate.Send(delegate (bool isSuccess, string roomId)
        {
            Log("CreateRoomAndInvite - CALLBACK - userId: " + userId + " - isSuccess: " + isSuccess + " - roomId: " + roomId);
            // On failure room stays null; if the room page is showing, the social page (with its
            // back button hidden) and the footer are shown before the error message.
            if (isSuccess == false)
            {
                if (UIManager.Instance.IsActiveInScene<UIRoomPage>())
                {
                     UIManager.Instance.Show<UISocialPage>().ToggleBackButton(false);
                     UIManager.Instance.Show<UIFooter>();
                }

                UIManager.Instance.Get<UIFeedbackMessage>().Setup(LocalizationManager.Instance.GetLocaleString("purchase_server_error"), false);
                UIManager.Instance.Show<UIFeedbackMessage>();

                return;
            }

            // The new room seats this player as the occupied host, so the InviteUser host check
            // that follows passes.
            room = new Room(roomId, PlayerData.Instance.Id);
            InviteUser(userId);
        });
    }

    private void InviteUser(string userId)
    {
        Log("InviteUser - userId: " + userId);
        // Only the host may invite; anyone else returns silently with nothing sent.
        if (room == null || room.HostId != PlayerData.Instance.Id)
        {
            return;
        }

        // The reserved seat is added locally before the server request, and listeners are notified
        // right away.
        room.OnUserInvited(userId);

        OnRoomInviteRequest.Send(room.RoomId, room.HostId, userId);

        NotifyUsersStatusUpdated();
    }

    public void UpdateHostId(string hostId)
    {
        // Seat listeners are notified before host listeners.
        room.UpdateHostId(hostId);
        NotifyUsersStatusUpdated();
        NotifyHostIdUpdated();
    }

    private void NotifyHostIdUpdated()
    {
        if (OnHostIdUpdated != null)
        {
            OnHostIdUpdated(room.HostId);
        }
    }

    public void UpdateTierId(int tierId)
    {
        // Sets the tier locally only; unlike SendChangeTier, nothing is sent to the server.
        this.tierId = tierId;

        if (OnTierIdUpdated != null)
        {
            OnTierIdUpdated(GetCurrentTierInfo());
        }
    }

    public void UpdateUsersStatus(List<string> joinedUsers, List<string> invitedUsers)
    {
        Log("UpdateUsersStatus: joined: " + joinedUsers.Count + " invited: " + invitedUsers.Count);
        // Order matters: the seats are updated first, because the results filter, the listeners
        // and the chat filter all read the new seats.
        room.UpdateUsersStatus(joinedUsers, invitedUsers);
        EvaluateMissingUsersDetails(joinedUsers, invitedUsers);
        FilterLastMatchResults();

        NotifyUsersStatusUpdated();
        FilterChatMessages();
    }

    private void EvaluateMissingUsersDetails(List<string> joinedUsers, List<string> invitedUsers)
    {
        // Joined and invited ids are combined, and details are requested only for ids that
        // StrangerUsersManager reports as missing.
        List<string> userIds = new List<string>(joinedUsers);
        userIds.AddRange(invitedUsers);
        List<string> missingUsers = StrangerUsersManager.Instance.GetUsersWithMissingDetails(userIds);
        if (missingUsers.Count > 0)
        {
            StrangerUsersManager.Instance.RequestDetailsForUsers(missingUsers, NotifyUsersInfoUpdated);
        }
    }

    private void NotifyUsersInfoUpdated()
    {
        // The details callback is asynchronous and may arrive after Clear has dropped the room; in
        // that case nothing fires.
        if (room == null)
        {
            return;
        }

        if (OnUsersInfoUpdated != null)
        {
            OnUsersInfoUpdated();
        }
    }

    private void NotifyUsersStatusUpdated()
    {
        if (room == null)
        {
            return;
        }

        if (OnUsersStatusUpdated != null)
        {
            OnUsersStatusUpdated(room.GetSeatsStatus());
        }

        // Counts only occupied seats. For example, if the count was 2 and a third user joins,
        // listeners get (2, 3), and 3 is stored for the next call.
        int usersJoinedNow = room.GetSeatsStatus().Count(o => o.CurrentState == Seat.State.Occupied);
        if (OnUserHasJoined != null)
        {
            OnUserHasJoined(usersJoinedCount, usersJoinedNow);
        }
        usersJoinedCount = usersJoinedNow;
    }

    public void UpdatePlayingUsers(List<string> users)
    {
        Log("UpdatePlayingUsers: Count: " + users.Count);
        // The given list becomes the stored list, and chat is filtered against it before listeners
        // are notified.
        playingUsers = users;
        FilterChatMessages();
        
        if (OnPlayingUsersUpdated != null)
        {
            OnPlayingUsersUpdated(playingUsers);
        }
    }

    public void UpdateMatchStatus(string roomId, golf.room_status_changed.status_enum status)
    {
        Log("UpdateMatchStatus: " + status + " , roomId: " + roomId);

        // Updates for any other room are ignored and leave choseToPlayMatch untouched.
        if (roomId != room.RoomId)
        {
            return;
        }

        // Repeating the current status raises no delegate and triggers no action.
        if (matchStatus != status)
        {
            matchStatus = status;

            if (OnMatchStatusChanged != null)
            {
                OnMatchStatusChanged(status);
            }

            if (matchStatus == golf.room_status_changed.status_enum.WAITING_MATCH_START)
            {
                // If the game is on the reward screen when a match-start wait begins, the game is
                // quit at once.
                if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.Reward)
                {
                    GameManager.Instance.QuitGameInstantly(true);
                }
            }
            else if (matchStatus == golf.room_status_changed.status_enum.STARTED_MATCH_MAKING)
            {
                // Matchmaking starts only if this player accepted through RespondToRoomMatchStart.
                if (choseToPlayMatch)
                {
                    StartMatch();
                }
            }
        }

        // Reset after any status update for this room, so an acceptance applies only to the next
        // update.
        choseToPlayMatch = false;
    }

    public void UpdateMatchRequestTimer(int timer)
    {
        Log("UpdateMatchRequestTimer - timer: " + timer + " RTT: " + GolfNetworkManager.Instance.GetRawRTT());
        // The timer minus the raw RTT is scaled by 0.001 and added to the realtime clock. For
        // example, timer 10000, RTT 200 and a clock of 50 give a deadline of 59.8.
        matchTimeOut = PluginsUtils.GetNativeRealtimeSinceStartup() + ((timer - GolfNetworkManager.Instance.GetRawRTT()) * 0.001f);

        FriendsManager.Instance.OnRoomStartMatchReceived(room.RoomId, room.HostId);
    }

    private void ResetMatchRequestTimer()
    {
        matchTimeOut = -1;
    }

    public void RespondToRoomInvite(RoomInviteData roomInviteData, bool accept, int tierId)
    {
        Log("RespondToRoomInvite - accept: " + accept);

        System.Action<OnRoomInviteResponse.Response> callback = null;
        // When declining, no callback is passed, so the response is not handled.
        if (accept)
        {
            // The input-blocking popup stays up until the callback hides it.
            UIManager.Instance.Show<UIInputBlockingPopup>();

            callback = new System.Action<OnRoomInviteResponse.Response>((response) =>
            {
                Log("RespondToRoomInvite - CALLBACK - response: " + response);

                UIManager.Instance.Hide<UIInputBlockingPopup>();

                if (response == OnRoomInviteResponse.Response.Success)
                {
                    bool isInGame = GameManager.Instance.IsOffgame == false;
                    if (isInGame)
                    {
                        GameManager.Instance.QuitGame(false);
                    }

                    // The previous room is left first, because Clear would reset tierId; the tier
                    // is therefore assigned after the new room is created.
                    if (HasRoom)
                    {
                        LeaveCurrentRoom();
                    }

                    room = new Room(roomInviteData.RoomId, roomInviteData.HostId);
                    // A tier id of 0 or below falls back to 1.
                    if (tierId > 0)
                    {
                        this.tierId = tierId;
                    }
                    else
                    {
                        this.tierId = 1;
                    }
                    NotifyHostIdUpdated();

                    // When in game, the game is quit and the room page is not shown.
                    if (!isInGame)
                    {
                        UIManager.Instance.Show<UIRoomPage>();
                    }
                }
                else if (response == OnRoomInviteResponse.Response.Fail)
                {
                    UIManager.Instance.Get<UIFeedbackMessage>().Setup(LocalizationManager.Instance.GetLocaleString("friends_challenge_room_expired"), false);
                    UIManager.Instance.Show<UIFeedbackMessage>();

                }
            });
        }

        OnRoomInviteResponse.Send(roomInviteData.RoomId, accept, callback);
    }

    public void LeaveCurrentRoom()
    {
        Log("LeaveCurrentRoom");
        if (room == null)
        {
            return;
        }

        // Sends the leave request and then runs Clear, which announces NOT_PLAYING.
        OnRoomLeave.Send(room.RoomId);
        Clear();
    }

    public bool IsUserAlreadyInRoom(string userId)
    {
        return room.IsUserInRoom(userId);
    }

    public void StartMatch()
    {
        Log("StartMatch, tierId: " + tierId);
        // The gameplay type comes from the tier config and is set before the matchmaking page
        // opens.
        GameManager.Instance.SelectedGameplayType = ConvertTierIdToInfo(tierId).gameMode;
        GameManager.Instance.CurrentSelectedTierId = tierId;
        UIManager.Instance.Show<UIMatchmaking>();
    }

    public void RequestRoomMatchStart()
    {
        Log("RequestRoomMatchStart");
        // Only the host can request a match start; anyone else returns silently.
        if (room == null || room.HostId != PlayerData.Instance.Id)
        {
            return;
        }

        OnRoomStartMatchRequest.Send(room.RoomId, tierId);
    }

    public void RespondToRoomMatchStart(bool accept)
    {
        Log("RespondToRoomMatchStart - accept: " + accept);
        OnRoomStartMatchResponse.Send(accept);
        // Clears the deadline and remembers the choice for the next UpdateMatchStatus call.
        ResetMatchRequestTimer();
        choseToPlayMatch = accept;
    }

    public void Log(string logStr, CustomLogger.MessageType messageType = CustomLogger.MessageType.Normal)
    {
    }

    private ChallengeTierInfo ConvertTierIdToInfo(int tierId)
    {
        var tierInfo = new ChallengeTierInfo();
        var allTierConfigs = ConfigurationManager.Instance.TiersConfigs.TiersConfigByID;
        TierConfig tierConfig;
        // An unknown tier id falls back to the standard mode with tier index 1.
        if (!allTierConfigs.TryGetValue(tierId, out tierConfig))
        {
            Log("Could not find tier with ID: " + tierId + "!");
            tierInfo.gameMode = GameManager.GameplayTypes.standard;
            tierInfo.tierIndex = 1;
        }
        else
        {
            tierInfo.tierIndex = tierConfig.ScrollIdx;
            tierInfo.gameMode = tierConfig.GameplayType;
        }

        return tierInfo;
    }

    public void OnRoomStartMatchAborted()
    {
        choseToPlayMatch = false;

        bool hostAbortedMatchStart = room.HostId == PlayerData.Instance.Id;

        // For the host, any ChallengeMatchStart notification still showing is removed; every
        // player then sees the declined message.
        if (hostAbortedMatchStart
                && GolfNotification.NotificationsManager.Instance.IsShowingNotificationOfType(GolfNotification.NotificationType.ChallengeMatchStart))
        {
            GolfNotification.NotificationsManager.Instance.RemoveNotificationsOfType(GolfNotification.NotificationType.ChallengeMatchStart);
        }

        UIManager.Instance.Get<UIFeedbackMessage>().Setup(LocalizationManager.Instance.GetLocaleString("friends_challenge_everybody_declined"), false);
        UIManager.Instance.Show<UIFeedbackMessage>();

        if (OnStartMatchAborted != null)
        {
            OnStartMatchAborted(hostAbortedMatchStart);
        }
    }

    public void OnChatMessageReceived(ChatManager.ChatMessageInfo messageInfo)
    {
        Manager<ChatManager>.Instance.Log("OnChatMessageReceived: playerId: " + messageInfo.userId + " messageId: " + messageInfo.messageId + " messageCategory: " + messageInfo.messageCategory);

        // A newer message from the same user replaces the old one in place instead of being
        // appended.
        for (int i = 0; i < chatMessages.Count; i++)
        {
            if (chatMessages[i].userId == messageInfo.userId)
            {
                chatMessages[i] = messageInfo;
                return;
            }
        }

        chatMessages.Add(messageInfo);
    }

    private void FilterChatMessages()
    {
        List<Seat> roomSeats = room.GetSeatsStatus();
        // Walks backwards so RemoveAt does not skip entries. Messages are dropped for users with
        // no seat, with only a reserved seat, or already playing. The method needs a room.
        for (int i = chatMessages.Count - 1; i >= 0; i--)
        {
            Seat seat = roomSeats.Find(o => chatMessages[i].userId == o.UserId);
            if (seat == null)
            {
                chatMessages.RemoveAt(i); // user no longer in room
            }
            else if (seat.CurrentState != Seat.State.Occupied)
            {
                chatMessages.RemoveAt(i); // user no longer in room
            }
            else if (playingUsers.Contains(seat.UserId))
            {
                chatMessages.RemoveAt(i); // user is already playing
            }
        }
    }

    public bool CanInteractWithFriend(string userId)
    {
        // True when there is no room or when the user holds no seat, whether reserved or occupied.
        return !HasRoom || !IsUserAlreadyInRoom(userId);
    }
}
