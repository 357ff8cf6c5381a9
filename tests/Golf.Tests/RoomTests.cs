using System.Collections.Generic;
using System.Linq;
using Xunit;

public class RoomTests
{
    [Fact]
    public void SeatsFollowInvitesJoinsAndLeaves()
    {
        var room = new Room("r1", "host");
        room.OnUserInvited("friend");
        Assert.Equal(Seat.State.Reserved, room.GetSeatsStatus().Single(s => s.UserId == "friend").CurrentState);

        room.UpdateUsersStatus(new List<string> { "host", "friend" }, new List<string> { "other" });
        Assert.Equal(new[] { "host", "friend", "other" }, room.GetSeatsStatus().Select(s => s.UserId));
        Assert.Equal(Seat.State.Occupied, room.GetSeatsStatus()[1].CurrentState);
        Assert.Equal(Seat.State.Reserved, room.GetSeatsStatus()[2].CurrentState);

        room.UpdateUsersStatus(new List<string> { "host" }, new List<string>());
        Assert.False(room.IsUserInRoom("friend"));
        Assert.True(room.IsUserInRoom("host"));
    }
}
