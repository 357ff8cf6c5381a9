/*
 * Wraps a server user_data record as core identity plus activity stats, filled through
 * GameActivityUserDetails' response handler.
 */
using golf;

public class UserData
{
	public CoreUserDetails CoreDetails = null;
	public GameActivityUserDetails ActivityDetails = null;

	public UserData(user_data userData)
	{
		CoreDetails = new CoreUserDetails(userData.user_id, userData.display_name);
		ActivityDetails = new GameActivityUserDetails();
		ActivityDetails.OnUserInfoResponse(userData);
	}
}
