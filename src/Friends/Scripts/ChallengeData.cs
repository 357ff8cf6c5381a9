/// <summary>
/// Bundles a user's id and display name with a room id for a challenge.
/// </summary>
public class ChallengeData
{
	public CoreUserDetails CoreDetails { get; private set; }

	public string RoomId { get; private set; }

	public ChallengeData(string userId, string displayName, string roomId)
	{
		CoreDetails = new CoreUserDetails(userId, displayName);
		RoomId = roomId;
	}
}
