using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GolfNotification;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Friends, challenges, chat and toasts: the game logged in with Facebook as "alice"; the other players are raw clients of the same server.
public class SocialTests
{
    [Fact]
    public void FriendsListOnlineFirstThenByRecencyAndAToastWhenOneComesOnline()
    {
        using (GameRun run = FacebookRun.StartAlice("dave", "carol:30", "bob"))
        using (RawPlayer bob = RawPlayer.Join(run, "token-bob"))
        {
            Assert.True(run.Until(() => ShownToasts().SequenceEqual(new[] { "bob is online" })));

            UIManager.Instance.Get<UIFooter>().GetComponentsInChildren<Button>().Single(b => b.name == "BtFriends").Press();
            List<string> rows = UIManager.Instance.Get<UISocialPage>().ListRoot.GetComponentsInChildren<Text>().Where(t => t.name.StartsWith("Friend_")).Select(t => t.text).ToList();
            Assert.Equal(new[] { "bob - Online", "carol - Online just now", "dave" }, rows);
        }
    }

    [Fact]
    public void SwitchesOffStopTheServerSendingOrReceivingTheStatus()
    {
        using (GameRun run = FacebookRun.StartAlice("bob"))
        {
            UIOptionsPage options = UIManager.Instance.Show<UIOptionsPage>();
            options.Signal_OnReceiveFriendsStatusRelease();
            options.Signal_OnSendMyStatusRelease();
            using (RawPlayer bob = RawPlayer.Join(run, "token-bob"))
            {
                bob.Send(new golf.req { type = golf.req.type_enum.get_friend_request });
                Assert.True(run.Until(() => bob.Received.Any(r => r.type == golf.req.type_enum.get_friend_response)));
                Assert.False(bob.Received.Last(r => r.type == golf.req.type_enum.get_friend_response).get_friend_response_data.Single().is_online);

                OnGetFriends.Send();
                Assert.True(run.Until(() => !OnGetFriends.IsWaitingForResponse));
                Assert.False(FriendsManager.Instance.UserFriends.IsOnline("2001"));
                Assert.Empty(ShownToasts());
            }
        }
    }

    [Fact]
    public void SeatsFollowTheFriendJoiningAndLeavingTheRoom()
    {
        using (GameRun run = FacebookRun.StartAlice("bob"))
        using (RawPlayer bob = RawPlayer.Join(run, "token-bob"))
        {
            string room = InviteIntoRoom(run, bob);
            UIRoomPage page = UIManager.Instance.Get<UIRoomPage>();
            Assert.Equal("bob - invited", page.TfSeats[1].text);

            bob.Send(new golf.req { type = golf.req.type_enum.ROOM_RESPONSE_REQUEST_INVITE_USER, room_invite_response_data = new golf.room_invite_response { room_pid = room, accept = true } });
            Assert.True(run.Until(() => page.TfSeats[1].text == "bob - joined"));
            Assert.Equal("alice (host) - joined", page.TfSeats[0].text);

            bob.Send(new golf.req { type = golf.req.type_enum.ROOM_LEAVE_ROOM_REQUEST, room_leave_data = new golf.room_leave { room_pid = room } });
            Assert.True(run.Until(() => FriendsManager.Instance.Challenges.RoomSeats.Count == 1));
            Assert.Equal("Free seat", page.TfSeats[1].text);
        }
    }

    [Fact]
    public void RoomChatLinesGoBothWays()
    {
        using (GameRun run = FacebookRun.StartAlice("bob"))
        using (RawPlayer bob = RawPlayer.Join(run, "token-bob"))
        {
            string room = InviteIntoRoom(run, bob);
            bob.Send(new golf.req { type = golf.req.type_enum.ROOM_RESPONSE_REQUEST_INVITE_USER, room_invite_response_data = new golf.room_invite_response { room_pid = room, accept = true } });
            Assert.True(run.Until(() => FriendsManager.Instance.Challenges.RoomSeats.Count(seat => seat.CurrentState == Seat.State.Occupied) == 2));

            bob.Send(new golf.req { type = golf.req.type_enum.ROOM_SEND_CHAT_MESSAGE, room_chat_message_data = new golf.room_chat_message { message_type = (int)ChatManager.ChatIDs.chat_room_4, message_category = (int)ChatManager.ChatCategories.chat_room } });
            UIRoomPage page = UIManager.Instance.Get<UIRoomPage>();
            Assert.True(run.Until(() => page.TfChat.text == "bob: Let's play!"));

            page.ChatRoot.transform.Find("BtChat_chat_host_room_1").GetComponent<Button>().Press();
            Assert.True(run.Until(() => bob.Received.Any(r => r.type == golf.req.type_enum.ROOM_SEND_CHAT_MESSAGE)));
            golf.room_chat_message line = bob.Received.Last().room_chat_message_data;
            Assert.Equal(PlayerData.Instance.Id, line.user_id);
            Assert.Equal((int)ChatManager.ChatIDs.chat_host_room_1, line.message_type);
        }
    }

    [Fact]
    public void AnAcceptedInviteThatTheServerNeverAnswersTimesOut()
    {
        string config = Path.Combine(Path.GetTempPath(), "golf-social-config-" + Guid.NewGuid().ToString("N") + ".txt");
        File.WriteAllText(config, File.ReadAllText(ConfigurationFile()).Replace("roomInviteResponseTimeOutSeconds            | 30", "roomInviteResponseTimeOutSeconds            | 1"));
        Environment.SetEnvironmentVariable("GOLF_CONFIG_FILE", config);
        try
        {
            using (GameRun run = FacebookRun.StartAlice("bob"))
            using (RawPlayer bob = RawPlayer.Join(run, "token-bob"))
            {
                bob.Send(new golf.req { type = golf.req.type_enum.ROOM_CREATE_REQUEST, room_create_data = new golf.room_create() });
                Assert.True(run.Until(() => bob.Received.Any(r => r.type == golf.req.type_enum.ROOM_GENERIC_RESPONSE)));
                string room = bob.Received.Last().room_response_data.room_pid;
                bob.Send(new golf.req { type = golf.req.type_enum.ROOM_SEND_REQUEST_INVITE_USER, room_invite_request_data = new golf.room_invite_request { room_pid = room, friend_id = PlayerData.Instance.Id } });
                Assert.True(run.Until(() => ShownToasts().Contains("bob challenges you!")));

                run.Server.Stop();
                Toast(NotificationType.FriendChallange).BtAccept.Press();
                Assert.True(UIManager.Instance.IsActiveInScene<UIInputBlockingPopup>());
                Assert.True(run.Until(() => !UIManager.Instance.IsActiveInScene<UIInputBlockingPopup>(), 3f));
                Assert.False(FriendsManager.Instance.Challenges.HasRoom);
                Assert.False(UIManager.Instance.IsActiveInScene<UIRoomPage>());
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GOLF_CONFIG_FILE", null);
        }
    }

    [Fact]
    public void ADeclinedInviteFreesTheSeatAndOnceAcceptedBothStartTheRoomsMatch()
    {
        using (GameRun run = FacebookRun.StartAlice("bob"))
        using (RawPlayer bob = RawPlayer.Join(run, "token-bob"))
        {
            bob.Send(new golf.req { type = golf.req.type_enum.ROOM_CREATE_REQUEST, room_create_data = new golf.room_create() });
            Assert.True(run.Until(() => bob.Received.Any(r => r.type == golf.req.type_enum.ROOM_GENERIC_RESPONSE)));
            string room = bob.Received.Last().room_response_data.room_pid;
            golf.req invite = new golf.req { type = golf.req.type_enum.ROOM_SEND_REQUEST_INVITE_USER, room_invite_request_data = new golf.room_invite_request { room_pid = room, friend_id = PlayerData.Instance.Id } };
            bob.Send(invite);
            Assert.True(run.Until(() => ShownToasts().Contains("bob challenges you!")));
            Toast(NotificationType.FriendChallange).BtDecline.Press();
            Assert.True(run.Until(() => bob.Received.Count(r => r.type == golf.req.type_enum.ROOM_STATUS_CHANGED) == 2));
            Assert.Empty(bob.Received.Last(r => r.type == golf.req.type_enum.ROOM_STATUS_CHANGED).room_status_changed_data.invited_users);

            bob.Send(invite);
            Assert.True(run.Until(() => ShownToasts().Contains("bob challenges you!")));
            Toast(NotificationType.FriendChallange).BtAccept.Press();
            UIRoomPage page = UIManager.Instance.Get<UIRoomPage>();
            Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UIRoomPage>() && page.TfSeats[1].text == "alice - joined"));
            bob.Send(new golf.req { type = golf.req.type_enum.ROOM_START_MATCH_REQUEST, room_start_match_request_data = new golf.room_start_match_request { room_pid = room } });
            Assert.True(run.Until(() => page.BtAccept.gameObject.activeInHierarchy));
            page.BtAccept.Press();
            bob.Send(new golf.req { type = golf.req.type_enum.ROOM_START_MATCH_RESPONSE, room_start_match_response_data = new golf.room_start_match_response { accept = true } });
            Assert.True(run.Until(() => bob.Received.Any(r => r.type == golf.req.type_enum.ROOM_STATUS_CHANGED && r.room_status_changed_data.room_status == golf.room_status_changed.status_enum.STARTED_MATCH_MAKING)));
            bob.Send(new golf.req { type = golf.req.type_enum.REQUEST_MATCH, request_match_data = new golf.request_match { tier_id = 1, opponent_id = string.Empty } });
            Assert.True(run.Until(() => bob.Received.Any(r => r.type == golf.req.type_enum.game_starting) && GameManager.Instance.IsStartedPlaying));
            Assert.Equal(room, bob.Received.Last(r => r.type == golf.req.type_enum.game_starting).game_starting_data.game_metadata.room_pid);
            Assert.True(GameManager.Instance.IsFriendMatch);
        }
    }

    [Fact]
    public void ToastsShowOneAtATimeTheHighestPriorityFirst()
    {
        using (GameRun run = new GameRun())
        {
            Assert.True(run.Until(() => run.InMenu));
            NotificationsManager toasts = NotificationsManager.Instance;
            toasts.EnqueueNotification(new FriendOnlineNotifData("u1", false, 0, 0.5f));
            toasts.EnqueueNotification(new ChallengeSentNotifData("u2", 0, 0.5f));
            Assert.Equal(new[] { "u1 is online" }, ShownToasts());

            toasts.EnqueueNotification(new FriendChallengeNotifData(new FriendsChallengesRequestData { RoomId = "r", HostId = "u3", SenderId = "u3" }, false, 5));
            Assert.Equal(new[] { "u3 challenges you!" }, ShownToasts());

            Toast(NotificationType.FriendChallange).BtDecline.Press();
            Assert.Equal(new[] { "Challenge sent to u2" }, ShownToasts());
            Assert.True(run.Until(() => ShownToasts().Count == 0, 2f));
            Assert.Null(toasts.CurrentNotification);
        }
    }

    [Fact]
    public void ALaunchFromAFriendOnlineNotificationShowsThatFriend()
    {
        PluginsUtils.SetRemoteNotification("friend_online", "2001", "bob", string.Empty);
        using (GameRun run = FacebookRun.StartAlice("bob"))
        {
            Assert.True(run.Until(() => ShownToasts().Contains("bob is online")));
            Assert.False(PluginsUtils.GetRemoteNotificationDataIsAvailable());
        }
    }

    // Alice challenges bob from the friends page: the room page opens and bob gets the invite
    static string InviteIntoRoom(GameRun run, RawPlayer bob)
    {
        UIManager.Instance.Get<UIFooter>().GetComponentsInChildren<Button>().Single(b => b.name == "BtFriends").Press();
        Assert.True(run.Until(() => UIManager.Instance.Get<UISocialPage>().ListRoot.transform.Find("Friend_2001/BtChallenge_2001") != null));
        UIManager.Instance.Get<UISocialPage>().ListRoot.transform.Find("Friend_2001/BtChallenge_2001").GetComponent<Button>().Press();
        Assert.True(run.Until(() => bob.Received.Any(r => r.type == golf.req.type_enum.ROOM_SEND_REQUEST_INVITE_USER) && UIManager.Instance.IsActiveInScene<UIRoomPage>()));
        return bob.Received.Last(r => r.type == golf.req.type_enum.ROOM_SEND_REQUEST_INVITE_USER).room_invite_request_data.room_pid;
    }

    static UINotificationToast Toast(NotificationType type)
    {
        return NotificationsManager.Instance.NotificationGameObjectsList.Single(t => t.type == type).notificationGameObject as UINotificationToast;
    }

    static string ConfigurationFile()
    {
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string file = Path.Combine(dir.FullName, "src", "Data", "GameConfiguration.txt");
            if (File.Exists(file))
            {
                return file;
            }
        }
        throw new FileNotFoundException("src/Data/GameConfiguration.txt");
    }

    static List<string> ShownToasts()
    {
        return NotificationsManager.Instance.GetComponentsInChildren<UINotificationToast>().Select(t => t.TfMessage.text).ToList();
    }
}
