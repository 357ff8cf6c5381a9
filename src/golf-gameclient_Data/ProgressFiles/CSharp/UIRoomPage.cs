using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// A private challenge room: who holds each seat, the tier, starting the match, the room's quick chat.
public class UIRoomPage : UIPage, IChatPage
{
    public Text TfTier;
    public Text TfStatus;
    public Text TfChat;
    public Text[] TfSeats = new Text[0];
    public Button BtChangeTier;
    public Button BtStart;
    public Button BtAccept;
    public Button BtDecline;
    public Button BtLeave;
    public GameObject ChatRoot;

    private bool hostAnswerPending;

    protected override void Awake()
    {
        base.Awake();

        if (TfSeats.Length == 0)
        {
            TfSeats = new Text[FriendsChallenges.NUM_SEATS_PER_ROOM];
            for (int i = 0; i < TfSeats.Length; i++)
            {
                GameObject seat = new GameObject("TfSeat" + (i + 1));
                seat.transform.SetParent(transform, false);
                TfSeats[i] = seat.AddComponent<Text>();
            }
        }

        BtChangeTier.onClick.AddListener(Signal_OnChangeTierRelease);
        BtStart.onClick.AddListener(() => FriendsManager.Instance.Challenges.RequestRoomMatchStart());
        BtAccept.onClick.AddListener(() => FriendsManager.Instance.Challenges.RespondToRoomMatchStart(true));
        BtDecline.onClick.AddListener(() => FriendsManager.Instance.Challenges.RespondToRoomMatchStart(false));
        BtLeave.onClick.AddListener(OnBackButton);
    }

    protected override void InvokeShowStart()
    {
        FriendsChallenges challenges = FriendsManager.Instance.Challenges;
        challenges.OnUsersStatusUpdated += OnUsersStatusUpdated;
        challenges.OnTierIdUpdated += OnTierIdUpdated;
        challenges.OnMatchStatusChanged += OnMatchStatusChanged;
        challenges.OnHostIdUpdated += OnHostIdUpdated;
        challenges.OnPlayingUsersUpdated += OnPlayingUsersUpdated;
        challenges.OnUsersInfoUpdated += Refresh;
        Manager<ChatManager>.Instance.OnRoomChatMessageReceived += OnChatMessageReceived;

        BuildChatButtons();
        ChatRoot.SetActive(true);
        TfChat.text = string.Empty;
        Refresh();
        base.InvokeShowStart();
    }

    protected override void InvokeHideStart()
    {
        FriendsChallenges challenges = FriendsManager.Instance.Challenges;
        challenges.OnUsersStatusUpdated -= OnUsersStatusUpdated;
        challenges.OnTierIdUpdated -= OnTierIdUpdated;
        challenges.OnMatchStatusChanged -= OnMatchStatusChanged;
        challenges.OnHostIdUpdated -= OnHostIdUpdated;
        challenges.OnPlayingUsersUpdated -= OnPlayingUsersUpdated;
        challenges.OnUsersInfoUpdated -= Refresh;
        Manager<ChatManager>.Instance.OnRoomChatMessageReceived -= OnChatMessageReceived;
        base.InvokeHideStart();
    }

    // Leaving the page leaves the room.
    public override void OnBackButton()
    {
        FriendsManager.Instance.Challenges.LeaveCurrentRoom();
        UIManager.Instance.Hide(this);
        UIManager.Instance.Show<UISocialPage>().ToggleBackButton(true);
    }

    private void OnUsersStatusUpdated(List<Seat> seats)
    {
        Refresh();
    }

    private void OnTierIdUpdated(FriendsChallenges.ChallengeTierInfo tierInfo)
    {
        Refresh();
    }

    private void OnMatchStatusChanged(golf.room_status_changed.status_enum status)
    {
        hostAnswerPending = status == golf.room_status_changed.status_enum.WAITING_MATCH_START && FriendsManager.Instance.Challenges.PlayerIsHost();
        Refresh();
    }

    // The host who asked to start plays: once the room's status is in, it answers the start as the others do.
    protected override void Update()
    {
        base.Update();
        if (hostAnswerPending)
        {
            hostAnswerPending = false;
            FriendsManager.Instance.Challenges.RespondToRoomMatchStart(true);
        }
    }

    private void OnHostIdUpdated(string hostId)
    {
        BuildChatButtons();
        Refresh();
    }

    private void OnPlayingUsersUpdated(List<string> users)
    {
        Refresh();
    }

    private void Refresh()
    {
        FriendsChallenges challenges = FriendsManager.Instance.Challenges;
        LocalizationManager localization = LocalizationManager.Instance;
        bool hasRoom = challenges.HasRoom;
        bool isHost = challenges.PlayerIsHost();
        golf.room_status_changed.status_enum status = challenges.GetCurrentMatchStatus();

        int tierId = challenges.GetCurrentTierId();
        TierConfig tier = ConfigurationManager.Instance.TiersConfigs.GetTierConfig(tierId);
        TfTier.text = localization.GetLocaleString("friends_challenge_tier") + ": " + (tier == null ? tierId.ToString() : localization.GetLocaleString(tier.DisplayName));
        TfStatus.text = localization.GetLocaleString("friends_challenge_status_" + status.ToString().ToLower());

        List<Seat> seats = hasRoom ? challenges.RoomSeats : new List<Seat>();
        List<string> playing = challenges.GetPlayingUsers();
        for (int i = 0; i < TfSeats.Length; i++)
        {
            if (i >= seats.Count)
            {
                TfSeats[i].text = localization.GetLocaleString("friends_challenge_seat_free");
                continue;
            }

            Seat seat = seats[i];
            string text = FindUserName(seat.UserId);
            if (hasRoom && seat.UserId == challenges.RoomHostId)
            {
                text += " (" + localization.GetLocaleString("friends_challenge_host") + ")";
            }
            text += " - " + localization.GetLocaleString(seat.CurrentState == Seat.State.Occupied ? "friends_challenge_seat_joined" : "friends_challenge_seat_invited");
            if (playing.Contains(seat.UserId))
            {
                text += " - " + localization.GetLocaleString("friends_challenge_seat_playing");
            }
            TfSeats[i].text = text;
        }

        bool isWaitingForStart = status == golf.room_status_changed.status_enum.WAITING_MATCH_START;
        BtChangeTier.gameObject.SetActive(hasRoom && isHost && !isWaitingForStart);
        BtStart.gameObject.SetActive(hasRoom && isHost && !isWaitingForStart && seats.Count > 1);
        BtAccept.gameObject.SetActive(hasRoom && !isHost && isWaitingForStart);
        BtDecline.gameObject.SetActive(hasRoom && !isHost && isWaitingForStart);
    }

    // The host moves the room to the next tier open to challenges and to the host's level.
    public void Signal_OnChangeTierRelease()
    {
        FriendsChallenges challenges = FriendsManager.Instance.Challenges;
        List<int> tierIds = new List<int>();
        foreach (KeyValuePair<int, TierConfig> tier in ConfigurationManager.Instance.TiersConfigs.TiersConfigByID)
        {
            if (tier.Value.AvailableForChallenge && tier.Value.LevelLock <= PlayerData.Instance.ActivityDetails.Level)
            {
                tierIds.Add(tier.Key);
            }
        }
        if (tierIds.Count == 0)
        {
            return;
        }

        tierIds.Sort();
        int next = tierIds[(tierIds.IndexOf(challenges.GetCurrentTierId()) + 1) % tierIds.Count];
        challenges.SendChangeTier(next);
        Refresh();
    }

    // A player's name: the player's own, a friend's or a stranger's the game knows, else the id
    public static string FindUserName(string userId)
    {
        if (userId == PlayerData.Instance.Id)
        {
            return PlayerData.Instance.CoreDetails.DisplayName;
        }

        FriendData friend = FriendsManager.Instance.GetFriend(userId);
        if (friend != null)
        {
            return friend.CoreDetails.DisplayName;
        }

        UserData stranger = StrangerUsersManager.Instance.GetDataForUser(userId);
        return stranger != null ? stranger.CoreDetails.DisplayName : userId;
    }

    // ---- Chat ----

    private void BuildChatButtons()
    {
        UIGameChat.BuildChatButtons(ChatRoot.transform, this, GetDefaultChatCategory());
    }

    private void OnChatMessageReceived(ChatManager.ChatMessageInfo messageInfo)
    {
        TfChat.text = FindUserName(messageInfo.userId) + ": " + LocalizationManager.Instance.GetLocaleString(messageInfo.messageId.ToString());
    }

    public void SendChat(ChatManager.ChatIDs messageId, ChatManager.ChatCategories messageCategory)
    {
        Manager<ChatManager>.Instance.SendRoomChat(messageId, messageCategory);
    }

    public ChatManager.ChatCategories GetDefaultChatCategory()
    {
        return FriendsManager.Instance.Challenges.PlayerIsHost() ? ChatManager.ChatCategories.chat_host_room : ChatManager.ChatCategories.chat_room;
    }

    public void OnChatPanelClosed()
    {
        ChatRoot.SetActive(false);
    }
}
