/*
 * Holds the seat list of one challenge room, seeded with the host as an occupied seat.
 * UpdateUsersStatus reconciles the seats with a server snapshot in three passes. First, joined ids
 * become occupied; then invited ids become reserved; finally, every seat whose id is in neither
 * list is removed. Seats are found by a linear scan on UserId, and GetUserSeat returns the first
 * match.
 */
using System.Collections.Generic;

public class Room
{
    private int numSeats;
    private List<Seat> seats;

    public Room(string roomId, string hostId)
    {
        RoomId = roomId;
        // Changing the host id never changes the seats.
        UpdateHostId(hostId);

        seats = new List<Seat> { Seat.NewOccupied(hostId) };
    }

    public string RoomId { get; private set; }

    public string HostId { get; private set; }

    public List<Seat> GetSeatsStatus()
    {
        // Returns the live list, so later updates show through to anyone holding it.
        return seats;
    }

    public void OnUserInvited(string userId)
    {
        seats.Add(Seat.NewReserved(userId));
    }

    public void UpdateHostId(string hostId)
    {
        HostId = hostId;
    }

    public void UpdateUsersStatus(List<string> joinedUsers, List<string> invitedUsers)
    {
        UpdateOccupiedSeats(joinedUsers);
        UpdateReservedSeats(invitedUsers);
        FreeSeatsOfLeftUsers(joinedUsers, invitedUsers);
    }

    private void UpdateOccupiedSeats(List<string> joinedUsers)
    {
        int numJoinedUsers = joinedUsers.Count;
        for (int i = 0; i < numJoinedUsers; i++)
        {
            Seat s = GetUserSeat(joinedUsers[i]);
            if (s != null)
            {
                s.SetOccupiedState();
                continue;
            }

            seats.Add(Seat.NewOccupied(joinedUsers[i]));
        }
    }

    private void UpdateReservedSeats(List<string> invitedUsers)
    {
        int numInvitedUsers = invitedUsers.Count;
        for (int i = 0; i < numInvitedUsers; i++)
        {
            Seat s = GetUserSeat(invitedUsers[i]);
            if (s != null)
            {
                s.SetReservedState();
                continue;
            }

            seats.Add(Seat.NewReserved(invitedUsers[i]));
        }
    }

    private void FreeSeatsOfLeftUsers(List<string> joinedUsers, List<string> invitedUsers)
    {
        // Seats to remove are collected first, so the indexed loop never sees the list shrink
        // under it.
        List<Seat> seatsToClear = new List<Seat>();
        int numCurrentSeats = seats.Count;
        for (int i = 0; i < numCurrentSeats; i++)
        {
            string userId = seats[i].UserId;
            if (!joinedUsers.Contains(userId) && !invitedUsers.Contains(userId))
            {
                seatsToClear.Add(seats[i]);
            }
        }

        int numSeatsToClear = seatsToClear.Count;
        for (int i = 0; i < numSeatsToClear; i++)
        {
            seats.Remove(seatsToClear[i]);
        }
    }

    private void PromoteOccupiedSeats(List<string> joinedUsers)
    {
        int numJoinedUsers = joinedUsers.Count;
        for (int i = 0; i < numJoinedUsers; i++)
        {
            Seat s = GetUserSeat(joinedUsers[i]);
            if (s != null)
            {
                s.SetOccupiedState();
            }
        }
    }

    public bool IsUserInRoom(string userId)
    {
        return GetUserSeat(userId) != null;
    }

    private Seat GetUserSeat(string userId)
    {
        int numSeatsOccupied = seats.Count;
        for (int i = 0; i < numSeatsOccupied; i++)
        {
            if (seats[i].UserId.Equals(userId))
            {
                return seats[i];
            }
        }

        return null;
    }

    public void Clear()
    {
        // Removes the seats only; RoomId and HostId are kept.
        seats.Clear();
    }
}
