/*
 * Keeps the local challenge room in step with status changes from the server, and lets a caller
 * change a room's tier. Receive ignores notices for any room other than the current challenge
 * room. It then applies status, host, tier, countdown and user lists, in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using GolfNotification;
using PB = global::golf;

public class OnRoomStatusChanged : BaseCallbackHandler
{
    public OnRoomStatusChanged()
    {
        RegisterEvent(PB.req.type_enum.ROOM_STATUS_CHANGED, Receive);
    }

    public static void SendTier(string roomId, int tierId)
    {
        // Only the room id and tier are filled in; the other status fields keep their defaults.
        PB.room_status_changed data = new PB.room_status_changed()
        {
            room_pid = roomId,
            tier_id = tierId,
        };

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.ROOM_STATUS_CHANGED;
        req.room_status_changed_data = data;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        PB.room_status_changed roomStatusChangedData = e.response.room_status_changed_data;
        string roomPid = roomStatusChangedData.room_pid;

        // don't update status at this point if you're not receiving the notification for the current challenge room
        if (!FriendsManager.Instance.Challenges.HasRoom)
            return;

        if (FriendsManager.Instance.Challenges.RoomId != roomPid)
            return;

        // MATCH_WAITING_FOR_START is not pushed as a match status, but the rest of the notice is
        // still applied.
        if (roomStatusChangedData.room_status != PB.room_status_changed.status_enum.MATCH_WAITING_FOR_START)
        {
            UpdateRoomStatus(roomPid, roomStatusChangedData.room_status);
        }

        // An empty host id means no host change. A different id updates the host and queues a
        // notification naming the previous host.
        if (!string.IsNullOrEmpty(roomStatusChangedData.host_id))
        {
            if (FriendsManager.Instance.Challenges.RoomHostId != roomStatusChangedData.host_id)
            {
                // The old host is read before UpdateHostId overwrites it.
                string oldHost = FriendsManager.Instance.Challenges.RoomHostId;
                FriendsManager.Instance.Challenges.UpdateHostId(roomStatusChangedData.host_id);

                FriendChallengeHostChangedNotifData hostChangedNotifData = new FriendChallengeHostChangedNotifData(oldHost, 5, 2f);

                NotificationsManager.Instance.EnqueueNotification(hostChangedNotifData);
            }
        }

        // Negative tier ids count as absent, so tier 0 still updates.
        if (roomStatusChangedData.tier_id >= 0)
        {
            FriendsManager.Instance.Challenges.UpdateTierId(roomStatusChangedData.tier_id);
        }

        // A countdown of zero or less leaves the match request timer unchanged.
        if (roomStatusChangedData.countdown > 0)
        {
            FriendsManager.Instance.Challenges.UpdateMatchRequestTimer(roomStatusChangedData.countdown);
        }

        UpdateUsersStatus(roomStatusChangedData);
        UpdatePlayingUsers(roomStatusChangedData);
    }

    private void UpdateRoomStatus(string roomId, PB.room_status_changed.status_enum status_enum)
    {
        FriendsManager.Instance.Challenges.UpdateMatchStatus(roomId, status_enum);
    }

    /// <summary>
    /// Null lists become empty lists. The update is skipped only when both the joined and invited
    /// lists are empty, so a notice carrying neither list does not reach UpdateUsersStatus.
    /// </summary>
    private static void UpdateUsersStatus(PB.room_status_changed data)
    {
        List<string> joinedUsers = new List<string> ();
        if ( data.joined_users != null)
            joinedUsers = data.joined_users;

        List<string> invitedUsers = new List<string>();
        if ( data.invited_users != null)
            invitedUsers = data.invited_users;

        if (joinedUsers.Count > 0 || invitedUsers.Count > 0)
        {
            FriendsManager.Instance.Challenges.UpdateUsersStatus(joinedUsers, invitedUsers);
        }
    }

    /// <summary>
    /// Unlike the user status update, this always runs, so a notice without playing users passes an
    /// empty list.
    /// </summary>
    private static void UpdatePlayingUsers(PB.room_status_changed data)
    {
        List<string> playingUsers = new List<string>();
        if (data.playing_users != null)
            playingUsers = data.playing_users;

        FriendsManager.Instance.Challenges.UpdatePlayingUsers(playingUsers);
    }
}
